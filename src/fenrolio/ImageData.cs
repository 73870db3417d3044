/*
 * Serializable records for images on an atlas sheet. Each image names its file, refers to a
 * sheet's material and texture, and carries metadata for rotation, position, size, trim and UV
 * values.
 */
using System;
using UnityEngine;

namespace fenrolio
{
	[Serializable]
	public class CAtlasSheetData {
		public Material m_Material 		= null;
		public Texture2D m_Texture 		= null;
	}
	
	[Serializable]
	public class CImageMetaData {
		public int 		 m_Rotated		= 0;
		public Vector2	 m_Position		= Vector2.zero;
		public Vector2 	 m_Size			= Vector2.zero;
		public Vector2	 m_TrimSize		= Vector2.zero;
		public Vector4	 m_TrimPosition	= Vector4.zero;
		public Vector4	 m_UV			= Vector4.zero;
	}
	
	[Serializable]
	public class CImageData {
		public CAtlasSheetData m_SheetData 	= null;
		public string m_Filename 		= string.Empty;
		public CImageMetaData m_MetaData = new CImageMetaData();
	}
}
