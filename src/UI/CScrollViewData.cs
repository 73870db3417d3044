/*
 * Serializable inspector data for the scroll viewer: render settings for its offscreen camera, and
 * each content type's prefab and layout size.
 */
using UnityEngine;

using System;

namespace UI {
	[System.Serializable]
	public class CScrollViewCameraData {
		public RenderTexture m_ScrollViewTexture;
		public int m_CameraLayerID = 25;
		public float m_OrthoSize = 512.0f;
	}
	
	[System.Serializable]
	public class CScrollViewContentType {
		public _ScrollViewContentType m_Type;
		
		public GameObject m_Object;
		
		public Vector3 m_Size = Vector3.zero;
	}
}
