/*
 * Keeps a list of labelled values mirrored with Unity's PlayerPrefs. On the first FixedUpdate it
 * adds a default player name, writes each entry whose key is missing, reads back those already
 * saved, and then saves; every SaveOverride re-reads each entry by its type. AddData and GetData
 * add entries later, while the comma-argument methods CreateKey, AddToKey, IncrementKey and
 * ClearKey work on PlayerPrefs strings directly and leave m_Data alone. Instance is null until
 * Start has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CPlayerPrefs : MonoBehaviour
{
	private static CPlayerPrefs m_Instance = null;
	
	public enum _Type
	{
		_String,
		_Int
	}
	
	[Serializable]
	public class CUserData
	{
		public _Type m_Type;
		public string m_ValueLabel = string.Empty;
		public string m_Value = string.Empty;
	}
	private bool m_IsDataLoaded = false;	
	public List<CUserData> m_Data = new List<CUserData>();
	public List<ComponentMessenger.MessageData> m_OnDataLoadedMessages = new List<ComponentMessenger.MessageData>();

	public bool IsDataLoaded
	{
		get{ return m_IsDataLoaded; }
	}
	
	public static CPlayerPrefs Instance
	{
		get{ return m_Instance; }
	}
	
	void Start ()
	{
		m_Instance = this;
	}

	private void AddDefaultData()
	{
		// 'playername' user
		CUserData userdata = new CUserData();
		
		// The entry keeps the default _String type, so it is written and read as a string.
		userdata.m_ValueLabel = "playername";
		// The name is "Player_" followed by the first six characters of the device identifier, so
		// that identifier needs at least six characters.
		userdata.m_Value = "Player_" + SystemInfo.deviceUniqueIdentifier.ToString().Substring( 0, 6 );
		
		m_Data.Add( userdata );
	}
	
	public void AddData( string _name, string _defaultvalue )
	{
		// For an existing key an entry is added only when m_Data has none for it yet, so repeated
		// calls do not duplicate labels.
		if ( KeyExists( _name ) )
		{
			if ( !m_Data.Exists( _data => _data.m_ValueLabel == _name ) )
			{
				GetData( _name );
			}
		}
		else
		{
			CUserData userdata = new CUserData();
			userdata.m_ValueLabel = _name;
			userdata.m_Value = _defaultvalue;
			
			m_Data.Add( userdata );
			
			// Stored as a string whatever type is wanted, because the new entry keeps the default
			// _String type.
			PlayerPrefs.SetString( _name, _defaultvalue );
			SaveOverride();
		}
	}

	public void GetData( string _name )
	{
		CUserData userdata = new CUserData();
		userdata.m_ValueLabel = _name;
		userdata.m_Value = GetKeyValue( _name );
		
		m_Data.Add( userdata );
	}

	void FixedUpdate ()
	{
		// Runs once, on the first fixed step; entries added through AddData before then are
		// handled by this loop too.
		if ( !m_IsDataLoaded )
		{
			// Set up default username.
			AddDefaultData();
			
			for ( int i = 0; i < m_Data.Count; ++ i )
			{
				if ( !KeyExists( m_Data[i].m_ValueLabel ) )
				{
					if ( m_Data[i].m_Type == _Type._String )
					{
						SetKeyValue( m_Data[i].m_ValueLabel, m_Data[i].m_Value );
					}
					else if ( m_Data[i].m_Type == _Type._Int )
					{
						// _Int entries need m_Value to hold an integer string such as "5", since
						// int.Parse throws on anything else.
						SetKeyValueInt( m_Data[i].m_ValueLabel, int.Parse( m_Data[i].m_Value ) );
					}
				}
				else
				{
					// Retrieve the value by its type, as a string.
					m_Data[i].m_Value = ReadValue( m_Data[i] );
				}
			}
			
			// Saving reloads every entry by its type.
			SaveOverride();	
			m_IsDataLoaded = true;
		}
	}
	
	public string GetKeyValue( string _label )
	{
		return PlayerPrefs.GetString( _label );	
	}
	public int GetKeyValueInt( string _label )
	{
		return PlayerPrefs.GetInt( _label );	
	}

	public bool KeyExists( string _label )
	{
		if ( PlayerPrefs.HasKey( _label ) )
		{
			return true;
		}
		return false;
	}

	public void SetKeyValue( string _label, string _value )
	{
		PlayerPrefs.SetString( _label, _value );
	}
	public void SetKeyValueInt( string _label, int _value )
	{
		PlayerPrefs.SetInt( _label, _value );
	}
	
	public void Delete( string _label )
	{
		if ( PlayerPrefs.HasKey( _label ) )
		{
			PlayerPrefs.DeleteKey( _label );
		}
	}
	
	public void SaveOverride()
	{
		PlayerPrefs.Save();
		
		Reload();
	}

	/// <summary>
	/// The saved value of an entry, read by its type, as a string.
	/// </summary>
	private string ReadValue( CUserData _data )
	{
		return _data.m_Type == _Type._Int ? GetKeyValueInt( _data.m_ValueLabel ).ToString() : GetKeyValue( _data.m_ValueLabel );
	}

	/// <summary>
	/// Reads each entry back by its type, as a string.
	/// </summary>
	private void Reload()
	{
		// Reload local values
		for ( int i = 0; i < m_Data.Count; ++ i )
		{
			m_Data[i].m_Value = ReadValue( m_Data[i] );
		}
	}
	
	public void Destroy()
	{
		SaveOverride();
	}

	/// <summary>
	/// Saves first, which reloads m_Data, then wipes every PlayerPrefs key, so m_Data keeps its
	/// values in memory only.
	/// </summary>
	public void Delete()
	{
		SaveOverride();
		PlayerPrefs.DeleteAll();
	}
	
	public void UpdateData()
	{
		for ( int i = 0; i < m_Data.Count; ++ i )
		{
			if ( KeyExists( m_Data[i].m_ValueLabel ) )
			{
				// Retrieve the value by its type, as a string.
				m_Data[i].m_Value = ReadValue( m_Data[i] );
			}
		}
	}

	/// <summary>
	/// Arguments are "key,value" and are lower-cased first, so both are stored in lower case; the
	/// string needs at least one comma.
	/// </summary>
	public void CreateKey( string _arguments )
	{
		_arguments = _arguments.ToLower();
	
		string[] pArgs = _arguments.Split( ',' );
		if ( !PlayerPrefs.HasKey( pArgs[0] ) )
		{
			PlayerPrefs.SetString( pArgs[0], pArgs[1] );
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Overwrites an existing key with the second argument; a key that is missing stays unset.
	/// </summary>
	public void AddToKey( string _arguments )
	{
		_arguments = _arguments.ToLower();
		
		string[] pArgs = _arguments.Split( ',' );
		if ( PlayerPrefs.HasKey( pArgs[0] ) )
		{
			PlayerPrefs.SetString( pArgs[0], pArgs[1] );
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// The stored string must parse as an integer: "3" becomes "4", kept as a string rather than a
	/// PlayerPrefs int.
	/// </summary>
	public void IncrementKey( string _arguments )
	{
		_arguments = _arguments.ToLower();
		
		string[] pArgs = _arguments.Split( ',' );
		if ( PlayerPrefs.HasKey( pArgs[0] ) )
		{
			int value = int.Parse( PlayerPrefs.GetString( pArgs[0] ) );
			value ++;
			
			PlayerPrefs.SetString( pArgs[0], value.ToString() );
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Writes the string "0", the form IncrementKey can parse.
	/// </summary>
	public void ClearKey( string _arguments )
	{
		_arguments = _arguments.ToLower();
		
		string[] pArgs = _arguments.Split( ',' );
		if ( PlayerPrefs.HasKey( pArgs[0] ) )
		{
			PlayerPrefs.SetString( pArgs[0], "0" );
			PlayerPrefs.Save();
		}
	}
}
