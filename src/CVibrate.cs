/*
 * Sends vibration requests to the Android vibrator service through JNI, behind a static Instance
 * and the m_VibrateAllowed switch. The first FixedUpdate fetches the current activity and its
 * "vibrator" service into static fields, so the static Vibrate and Cancel calls need that step,
 * and Start for Instance, to have run first. String-argument methods let callers pass a duration,
 * an enable flag or the name of a configured pattern.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CVibrate : MonoBehaviour
{
	private static CVibrate m_Instance;

	public static AndroidJavaClass m_UnityPlayer = null;
	public static AndroidJavaObject m_CurrentActivity;
	public static AndroidJavaObject m_Vibrator;

	[Serializable]
	public class CPattern
	{
		public string m_Name = string.Empty;
		/// <summary>
		/// Comma-separated millisecond values, each parsed as a long, such as "0,200,100,200";
		/// Android reads them as alternating wait and vibrate times.
		/// </summary>
		public string m_Pattern = string.Empty;
		/// <summary>
		/// Passed as Android's repeat index; -1 plays the pattern once.
		/// </summary>
		public int m_Repeat = -1;
	}

	private bool m_Initialised = false;
	public bool m_VibrateAllowed = true;
	public List<CPattern> m_Patterns = new List<CPattern>();

	public static CVibrate Instance
	{
		get{ return m_Instance; }
	}

	void Start()
	{
		m_Instance = this;
	}

	void FixedUpdate()
	{
		if ( !m_Initialised )
		{
			m_UnityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
			m_CurrentActivity = m_UnityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" );
			m_Vibrator = m_CurrentActivity.Call<AndroidJavaObject>( "getSystemService", "vibrator" );

			m_Initialised = true;
		}
	}
	
	private static bool isAndroid()
	{
		return true;
	}
	
	public static bool HasVibrator()
	{
		return isAndroid();
	}
	
	public static void Vibrate()
	{
		if ( Instance.m_VibrateAllowed )
		{
			if ( isAndroid() )
			{
				m_Vibrator.Call( "vibrate" );
			}
			else
			{
				Handheld.Vibrate ();
			}
		}
	}
	
	public static void Vibrate( long _milliseconds )
	{
		if ( Instance.m_VibrateAllowed )
		{
			if ( isAndroid() )
			{
				m_Vibrator.Call("vibrate", _milliseconds );
			}
			else
			{
				Handheld.Vibrate();
			}
		}
	}
	
	public static void Vibrate(long[] _pattern, int _repeat)
	{
		if ( Instance.m_VibrateAllowed )
		{
			if ( isAndroid() )
			{
				m_Vibrator.Call( "vibrate", _pattern, _repeat );
			}
			else
			{
				Handheld.Vibrate();
			}
		}
	}
	
	/// <summary>
	/// Does not check m_VibrateAllowed, so a running pattern can be stopped even after vibration is
	/// disabled.
	/// </summary>
	public static void Cancel()
	{
		if ( isAndroid () )
		{
			m_Vibrator.Call( "cancel" );
		}
	}
	
	public void EnableVibrate( string _arguments )
	{
		m_VibrateAllowed = Util.ParseBool( _arguments );
	}
	
	/// <summary>
	/// An empty string gives the plain vibrate; anything else must parse as milliseconds, such as
	/// "250".
	/// </summary>
	public void Vibrate( string _arguments )
	{
		if ( _arguments.Length > 0 )
		{
			Vibrate( long.Parse( _arguments ) );
		}
		else
		{
			Vibrate();
		}
	}
	
	public void VibratePattern( string _arguments )
	{
		_arguments = _arguments.ToLower();

		for ( int i = 0 ; i < m_Patterns.Count; ++ i )
		{
			// Equal length plus a case-insensitive IndexOf amounts to a case-insensitive
			// whole-name match: "buzz" matches a pattern named "Buzz" but not "Buzzer". Only the
			// first match plays.
			if ( _arguments.Length == m_Patterns[i].m_Name.Length )
			{
				if ( m_Patterns[i].m_Name.IndexOf( _arguments, StringComparison.OrdinalIgnoreCase ) != -1 )
				{
					string[] pList = m_Patterns[i].m_Pattern.Split( ',' );
					
					long[] pattern = new long[pList.Length];
					for ( int j = 0 ; j < pList.Length; ++ j )
					{
						pattern[j] = long.Parse( pList[j] );
					}
					
					Vibrate( pattern, m_Patterns[i].m_Repeat );
					break;	
				}
			}
		}
	}
}
