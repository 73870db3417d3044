using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Thin wrapper over Unity Analytics; Instance is set in Start.
/// </summary>
public class CAnalytics : MonoBehaviour
{
	/// <summary>
	/// Instance of this object.
	/// </summary>
	private static CAnalytics m_Instance	= null;
	
	/// <summary>
	/// Get the instance.
	/// </summary>		
	public static CAnalytics Instance 
	{ 
		get 
		{ 
			return m_Instance; 
		} 
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		m_Instance	= this;
	}
	
	/// <summary>
	/// Logs the event.
	/// </summary>
	/// <param name="_arguments">Arguments.</param>
	public void LogEvent( string _arguments )
	{
		Analytics.CustomEvent( _arguments, null );
	}
	
	/// <summary>
	/// Logs the event.
	/// </summary>
	/// <param name="_category">Category.</param>
	/// <param name="_name">Name.</param>
	public void LogEvent( string _category, string _name )
	{
		Dictionary<string, object> dico = new Dictionary<string, object>();
		// The name becomes a parameter key with value 1; Dictionary.Add throws if _name is null.
		dico.Add(_name, 1);
		
		Analytics.CustomEvent( _category, dico );
	}
}
