/*
 * Opens the on-screen keyboard with m_DefaultValue as its starting text and polls it every frame.
 * When the keyboard reports done, the typed text becomes the new default and is written into each
 * finish message's arguments before those messages are processed. Enabling the object can start
 * entry automatically.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMobileNameEntry : MonoBehaviour {
	
	public List<ComponentMessenger.MessageData> m_OnFinishEntryMessages 	= new List<ComponentMessenger.MessageData>();
	public bool m_SendMessagesOnEnable = false;
	
	public string m_DefaultValue 	= string.Empty;
	
	TouchScreenKeyboard m_Keyboard = null;
	private bool m_EnteringName = false;
	
	void OnEnable() {
		if (m_SendMessagesOnEnable) {
			EnterText(string.Empty);
		}
	}
	
	void Update() {
		if (m_EnteringName && m_Keyboard.done) {
			m_EnteringName = false;
			m_DefaultValue = m_Keyboard.text;
			
			for (int i=0; i<m_OnFinishEntryMessages.Count; i++) {
				m_OnFinishEntryMessages[i].m_Arguments = m_DefaultValue;
			}
			Util.ProcessMessages(ref m_OnFinishEntryMessages);
		}
	}
	
	public void EnterText(string _arguments) {
		m_EnteringName = true;
		m_Keyboard = TouchScreenKeyboard.Open (m_DefaultValue);
	}
}
