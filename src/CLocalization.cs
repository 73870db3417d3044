using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton set in Start, so Instance stays null for any caller that runs earlier in the first
/// frame.
/// </summary>
public class CLocalization : MonoBehaviour
{
	/// <summary>
	/// Instance of this object.
	/// </summary>
	private static  CLocalization  m_Instance		= null;
	
	[System.Serializable]
	public class CLanguages
	{
		/// <summary>
		/// Abbreviation.
		/// </summary>
		public string			m_Abbreviation		= string.Empty;
		/// <summary>
		/// Actual Language following whatever is set in Unity (not from a forced language)
		/// </summary>
		public string			m_ActualLanguageString	= string.Empty;
		/// <summary>
		///  Language.
		///  </summary>
		public SystemLanguage	m_Language			= SystemLanguage.Unknown;
	}
	
	/// <summary>
	/// If we want a forced language.
	/// </summary>
	public SystemLanguage 			m_ForcedLanguage	= SystemLanguage.Unknown;
	/// <summary>
	/// List of languages available.
	/// </summary>
	public List<CLanguages>			m_Languages			= new List<CLanguages>();
	/// <summary>
	/// Current language.
	/// </summary>
	private string					m_CurrentLanguage	= string.Empty;
	/// <summary>
	/// Current country code.
	/// </summary>
	private string					m_CurrentCode		= string.Empty;
	/// <summary>
	/// Forced Language String.
	/// </summary>
	private string					m_ForcedLanguageString	= string.Empty;
	/// <summary>
	/// Actual System Language.
	/// </summary>
	private string					m_ActualSystemLanguage	= string.Empty;
	/// <summary>
	/// String from Unknown.
	/// </summary>
	private string					m_SystemUnknown		= string.Empty;
	
	/// <summary>
	/// Get the instance.
	/// </summary>		
	public static CLocalization Instance 
	{ 
		get 
		{ 
			return m_Instance; 
		} 
	}
	
	/// <summary>Start this instance.</summary>
	void Start () 
	{
		m_Instance			= this;
		
		// The enum names are cached as strings once so later lookups compare text, not enum
		// values.
		m_ForcedLanguageString	= m_ForcedLanguage.ToString();
		m_ActualSystemLanguage	= Application.systemLanguage.ToString();
		m_SystemUnknown			= SystemLanguage.Unknown.ToString();
		
		for( int i = 0; i < m_Languages.Count; ++i )
		{
			// Each entry's enum name is cached here; GetLanguageDataFromSystemLanguage matches
			// against this string, so it must be filled before that lookup runs.
			m_Languages[i].m_ActualLanguageString = m_Languages[i].m_Language.ToString();
		}
		
		m_CurrentLanguage	= GetCurrentLanguage();
		
		// Lookup is a case-insensitive substring match on the enum name, so the first listed entry
		// containing the text wins.
		CLanguages languageData	= Instance.GetLanguageDataFromSystemLanguage( m_CurrentLanguage );
		// No matching entry leaves the code empty, which makes IsCurrentLanguageWithinList false
		// for every non-empty list.
		m_CurrentCode		= languageData != null ? languageData.m_Abbreviation : string.Empty;
	}
	
	/// <summary>
	/// Gets the current language.
	/// </summary>
	/// <returns>The current language.</returns>
	public string GetCurrentLanguage()
	{
		// Any forced value other than Unknown overrides the device language.
		if( m_ForcedLanguageString != m_SystemUnknown )
		{
			return m_ForcedLanguageString;
		}
		else
		{
			return m_ActualSystemLanguage;
		}
	}
	
	/// <summary>
	/// Splits the language's abbreviation into its codes.
	/// </summary>
	/// <returns>The codes.</returns>
	/// <param name="_language">Language.</param>
	public string[] LanguagesCode( CLanguages _language )
	{
		// Abbreviations may hold several comma-separated codes; spaces around commas are kept in
		// the parts.
		return _language.m_Abbreviation.Split(','); 
	}
	
	/// <summary>
	/// Determines whether the current language code is one of the comma-separated codes in _languages.
	/// </summary>
	/// <returns><c>true</c> if the code is listed or the list is empty; otherwise, <c>false</c>.</returns>
	/// <param name="_languages">Language.</param>
	public bool IsCurrentLanguageWithinList( string _languages )
	{
		// An empty list means no restriction, so every language passes.
		if( _languages.Length == 0 )
		{
			return true;
		}
		
		string[] arrLanguages = _languages.Split(','); 
		
		for( int i = 0; i < arrLanguages.Length; ++i )
		{
			// Equal length plus a case-insensitive IndexOf amounts to a case-insensitive exact
			// match, e.g. "FR" matches "fr" but not "fra".
			if( m_CurrentCode.Length == arrLanguages[i].Length )
			{
				if( m_CurrentCode.IndexOf( arrLanguages[i], StringComparison.OrdinalIgnoreCase ) != -1 )
				{
					return true;
				}		
			}
		}
		return false;
	}
	
	/// <summary>
	/// Gets the language data from system language.
	/// </summary>
	/// <returns>The language data from system language.</returns>
	/// <param name="_string">String.</param>
	public CLanguages GetLanguageDataFromSystemLanguage( string _string )
	{
		int iSearchedLanguages = m_Languages.Count;
		for( int i = 0; i < iSearchedLanguages ; ++i )
		{				
			if( m_Languages[i].m_ActualLanguageString.IndexOf( _string, StringComparison.OrdinalIgnoreCase ) != -1 )
			{
				return m_Languages[i];
			}
		}
		return null;
	}
}
