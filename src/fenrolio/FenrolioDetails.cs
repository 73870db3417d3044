/*
 * Serializable settings that pair a location string with a list of XML data file entries, each
 * entry having an enable flag and a working folder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace fenrolio
{
	[Serializable]
	public class CFenrolioDataFile {
		public bool m_Enabled					= true;
		public string m_WorkingFolder 			= string.Empty;
		public string m_XMLDataFile 			= string.Empty;
	}
	
	[Serializable]
	public class CFenrolioDetails
	{
		public string m_Location 			= string.Empty;
		public List<CFenrolioDataFile> m_XMLFiles 	= new List<CFenrolioDataFile>();
	}
}
