/*
 * Exposes the most recently started instance through a static Instance property.
 */
using UnityEngine;

public class CSingleton : MonoBehaviour
{
	private static CSingleton m_Instance = null;
	
	public static CSingleton Instance
	{
		get{ return m_Instance; }
	}

	void Start()
	{
		m_Instance = this;
	}
}
