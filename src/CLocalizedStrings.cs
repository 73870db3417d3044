using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Singleton set in Start; strings are only loaded on the first FixedUpdate, so Get returns "NONE"
/// until DataLoaded is true.
/// </summary>
public class CLocalizedStrings : MonoBehaviour
{
	#region Private Member Variables	
	/// <summary>
	/// Instance of this object.
	/// </summary>
	private static  CLocalizedStrings  m_Instance		= null;
	
	[System.Serializable]
	public class CLocalisedText
	{
		/// <summary>
		/// The default text.
		/// </summary>
		public string			m_DefaultText			= string.Empty;	
		/// <summary>
		/// The language.
		/// </summary>
		public SystemLanguage 	m_Language				= SystemLanguage.Unknown;
	}
	
	[System.Serializable]
	public class CTextString
	{
		/// <summary>
		/// Name of the string.
		/// </summary>
		public string					m_StringName			= string.Empty;	
		/// <summary>
		/// Default text.
		/// </summary>
		public string					m_DefaultText			= string.Empty;	
		/// <summary>
		/// List of Different Translations.
		/// </summary>
		public List<CLocalisedText> 	m_Strings				= new List<CLocalisedText>();
	}

	/// <summary>
	/// The localization data.
	/// </summary>
	public TextAsset						m_LocalizationData		= null;
	/// <summary>
	/// Data has been loaded.
	/// </summary>
	private bool							m_DataLoaded			= false;
	/// <summary>
	/// List of localized strings.
	/// </summary>
	public List<CTextString> 				m_Strings				= new List<CTextString>();
#endregion
#region Public Member Properties
	/// <summary>
	/// Get the instance
	/// </summary>		
	public static CLocalizedStrings Instance 
	{ 
		get 
		{ 
			return m_Instance; 
		} 
	}
	/// <summary>
	/// Gets the data loaded.
	/// </summary>
	/// <value><c>true</c> if data loaded; otherwise, <c>false</c>.</value>
	public bool DataLoaded 
	{ 
		get 
		{ 
			return m_DataLoaded; 
		} 
	}
#endregion
#region Unity SetUp/Shutdown
	/// <summary>Start this instance.</summary>
	void Start ()
	{
		m_Instance		= this;
	}
	
	/// <summary>Loads the strings once, on the first fixed update.</summary>
	void FixedUpdate ()
	{
		// Loads once; the flag is set even with no TextAsset so loading is never retried.
		if( !m_DataLoaded )
		{
			if( m_LocalizationData != null )
			{
				// Clearing drops any strings set in the Inspector, so the XML replaces them rather
				// than adding to them.
				m_Strings.Clear();
				LoadXMLData();
			}
			m_DataLoaded = true;
		}
	}
#endregion
#region Functions
	/// <summary>Loads the XML data.</summary>
	void LoadXMLData()
	{
		XmlDocument xmlDoc	= new XmlDocument();
		// No resolver, so external entities and DTDs in the text are not fetched.
		xmlDoc.XmlResolver	= null;
		xmlDoc.LoadXml( m_LocalizationData.text );
		
		XmlNode baseNode		= null;
		XmlNode localisedNode	= null;

		// Expects a root element named "localization"; any other root yields an empty table
		// without error.
		XmlNode xmlNode			= xmlDoc.SelectSingleNode( "localization" );			
						
		if( xmlNode != null )
		{
			for( int i = 0; i < xmlNode.ChildNodes.Count ; i++)
			{
				baseNode				= xmlNode.ChildNodes[i];
				CTextString strings		= new CTextString();
				// Every child must carry "name" and "default" attributes, and every grandchild
				// "text" and "language"; a missing one throws here, as does a comment or text
				// node.
				strings.m_StringName	= baseNode.Attributes[ "name" ].InnerText;
				strings.m_DefaultText	= baseNode.Attributes[ "default" ].InnerText;
				
				for( int j = 0 ; j < baseNode.ChildNodes.Count ; j++ )
				{				
					localisedNode	= baseNode.ChildNodes[j];
					CLocalisedText local = new CLocalisedText();
					local.m_DefaultText 	= localisedNode.Attributes[ "text" ].InnerText;
					// The language attribute must be an exact SystemLanguage name, such as
					// "French"; Enum.Parse throws otherwise.
					local.m_Language		= (SystemLanguage)System.Enum.Parse( typeof (SystemLanguage) ,localisedNode.Attributes[ "language" ].InnerText ); 
					strings.m_Strings.Add( local );
				}
				
				m_Strings.Add( strings );
			}					
		}
	}
	
	/// <summary>
	/// Get the specified text.
	/// </summary>
	/// <returns>The text in the current language, or "NONE" for an unknown name.</returns>
	/// <param name="_stringname">String name.</param>
	public string Get( string _stringname )
	{
		int iStrings = m_Strings.Count;
		for( int i = 0; i < iStrings; ++i )
		{
			// Substring test plus the length check below is a case-insensitive exact match on the
			// name.
			if( m_Strings[i].m_StringName.IndexOf( _stringname, StringComparison.OrdinalIgnoreCase ) != -1 )
			{
				if( m_Strings[i].m_StringName.Length == _stringname.Length )
				{
					return GetCorrectStringFromLanguage( m_Strings[i] );
				}
			}
		}
		// "NONE" is returned for unknown names rather than null or empty.
		return "NONE";
	}
	
	/// <summary>
	/// Gets the correct string from current language.
	/// </summary>
	/// <returns>The correct string from language.</returns>
	/// <param name="_textstring">Text string.</param>
	public string GetCorrectStringFromLanguage( CTextString _textstring )
	{
		// Only French, German, Italian and Spanish are looked up; any other language always falls
		// back to the default text.
		string sCurrentLanguage = CLocalization.Instance.GetCurrentLanguage();
		
		string sReturn = string.Empty;
		
		int iStringsCount = _textstring.m_Strings.Count;
		for( int i = 0; i < iStringsCount; ++i )
		{			
			switch( sCurrentLanguage )
			{
				case "French":
				{
					if( _textstring.m_Strings[i].m_Language == SystemLanguage.French )
					{
						// Later entries for the same language overwrite earlier ones, so the last
						// one in the XML wins.
						sReturn = _textstring.m_Strings[i].m_DefaultText;
					}
				}
			break;
			case "German":
				{
					if( _textstring.m_Strings[i].m_Language == SystemLanguage.German )
					{
						sReturn = _textstring.m_Strings[i].m_DefaultText;
					}
				}
			break;

			case "Italian":
			{
				if( _textstring.m_Strings[i].m_Language == SystemLanguage.Italian )
				{
					sReturn = _textstring.m_Strings[i].m_DefaultText;
				}
			}
			break;
			case "Spanish":
			{
				if( _textstring.m_Strings[i].m_Language == SystemLanguage.Spanish )
				{
					sReturn = _textstring.m_Strings[i].m_DefaultText;
				}
			}
			break;
			}
		}
		
		// An empty translation is treated as missing and the default text is used.
		if( sReturn.Length == 0)
		{
			sReturn = _textstring.m_DefaultText;
		}
		
		return sReturn;
	}
#endregion
}
