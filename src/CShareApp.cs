/*
 * Builds an Android share intent that carries a subject and a message followed by a space and a
 * link, and starts it from the current Unity activity. The texts start as the defaults and are
 * replaced first by the Android device entry's texts. They are then replaced by that entry's
 * locale entry whose language name equals CLocalization's current language. An analytics event is
 * logged before the intent is built.
 */
#region UsingDirectives
using System.Collections.Generic;
using UnityEngine;

#endregion UsingDirectives

[System.Serializable]
public class CLocaleShareData {
	public SystemLanguage m_Language			= SystemLanguage.Unknown;
	public string m_Subject 					= string.Empty;
	public string m_Message 					= string.Empty;
	public string m_Link 						= string.Empty;
}

[System.Serializable]
public class CDeviceShareData {
	public enums._DeviceType 			m_DeviceType 	= enums._DeviceType.Android;
	public string subject 								= string.Empty;
	public string message 								= string.Empty;
	public string link 									= string.Empty;
	public List<CLocaleShareData> m_LocaleShareData 	= new List<CLocaleShareData>();
}

public class CShareApp : MonoBehaviour {
	public string m_DefaultSubject 						= string.Empty;
	public string m_DefaultMessage 						= string.Empty;
	public string m_DefaultLink 						= string.Empty;
	public List<CDeviceShareData> m_LocaleShareData = new List<CDeviceShareData>();
	
	public void ShareLink(string _arguments) {
		
		CAnalytics.Instance.LogEvent("shareapp", "shareapppressed");
		
		string subject 					= m_DefaultSubject;
		string message 					= m_DefaultMessage;
		string link 						= m_DefaultLink;
		
		List<CLocaleShareData> localeSettings = null;
		// Only Android entries supply texts, so if several exist the last one wins. Once
		// localeSettings is set, later entries rerun the locale match against it.
		for (int i=0; i<m_LocaleShareData.Count; i++) {
			if (m_LocaleShareData[i].m_DeviceType == enums._DeviceType.Android) {
				localeSettings 	= m_LocaleShareData[i].m_LocaleShareData;
				subject 		= m_LocaleShareData[i].subject;
				message 		= m_LocaleShareData[i].message;
				link 			= m_LocaleShareData[i].link;
			}
			
			if (localeSettings != null) {
				for (int j=0; j<localeSettings.Count; j++) {
					// Compares the SystemLanguage enum name, such as "English", with
					// GetCurrentLanguage's string, so both must use the same spelling to match.
					if (localeSettings[j].m_Language.ToString() == CLocalization.Instance.GetCurrentLanguage()) {
						subject 		= localeSettings[j].m_Subject;
						message 		= localeSettings[j].m_Message;
						link 			= localeSettings[j].m_Link;
						break;
					}
				}
			}
		}
		
		// Using Social Networking or any other application capable of accepting an intent
		using AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		using AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"),subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"),message + " " + link);
		
		using var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// The share intent is started from the activity held in UnityPlayer's static
		// currentActivity field.
		using var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call ("startActivity", intentObject);		
	}
}
