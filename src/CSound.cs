using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class CSound : MonoBehaviour {

	public string m_ResourceName = string.Empty;
	public bool m_PlayOnCreate 	= false;
	public bool m_PlayOnEnable 	= false;
	public bool m_AutoPlay 		= true;
	public bool m_Loop 			= false;
	public float m_Volume 		= 1;
	
	private bool m_StartAudio 	= false;
	
	void Start() {
		if (m_PlayOnCreate) {
			m_StartAudio = true;
		}
	}
	
	void OnEnable() {
		if (m_PlayOnEnable) {
			m_StartAudio = true;
		}
	}
	
	void FixedUpdate() {
		if (m_StartAudio && CAudioLibrary.Instance != null) {
			PlayAudio();
			m_StartAudio = false;
		}
	}
	
	public void Play(string _arguments) {
		m_ResourceName = _arguments;
		PlayAudio();
	}
	
	public void PlayAudio() {
		string arguments = m_ResourceName + ",";
		
		if (m_Loop) arguments+="1,";
		else arguments+="0,";
		
		if (m_AutoPlay) arguments+="1,";
		else arguments+="0,";
		
		arguments+= m_Volume.ToString(System.Globalization.CultureInfo.InvariantCulture);
		CAudioLibrary.Instance.Play(arguments);
	}
}
