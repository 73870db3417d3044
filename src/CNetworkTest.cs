using UnityEngine;
using System.Collections;

/// <summary>
/// Polls a web request every m_WaitingTime seconds to update the internet access flag.
/// </summary>
public class CNetworkTest : MonoBehaviour {

	private static CNetworkTest m_Instance = null;
	
	public bool m_DoWeHaveInternetAccess = false;
	public bool m_AlwaysConnected		 = false;
	public string m_URL					 = "http://google.com";	// The address polled for access.
	
	public float m_WaitingTime 			= 5f;	// How often we test if we are connected or not...
	private float m_InternalTimer 		= 0;	
	
	public bool DoWeHaveInternetAccess {
		get { return m_DoWeHaveInternetAccess; }
	}
	
	public static CNetworkTest Instance {
		get { return m_Instance; }
	}
	
	/// <summary>
	/// Any request error counts as no access; the flag keeps its old value until the request
	/// finishes.
	/// </summary>
	IEnumerator checkInternetConnection() {
		using WWW www = new WWW(m_URL);
		yield return www;
	
		if (www.error != null) {
			m_DoWeHaveInternetAccess = false;
		} else {
			m_DoWeHaveInternetAccess = true;
		}
	}
	
	// Use this for initialization
	public void Start () {
		m_Instance = this;
		// The first check runs about one second after start.
		m_InternalTimer = 1;
	}
	
	// FixedUpdate is called once per physics step
	public void FixedUpdate () {
		m_InternalTimer -= Time.deltaTime;
		if (m_InternalTimer <= 0) {
			m_InternalTimer = m_WaitingTime;
			// When forced connected, no request is made.
			if (m_AlwaysConnected == true) {
				m_DoWeHaveInternetAccess = true;
			} else {
				StartCoroutine(checkInternetConnection());
			}
		}
	}
}
