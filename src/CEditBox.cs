/*
 * Edits a bitmap-font label through the platform touch-screen keyboard. Edit sets focus, can blank
 * the label, and opens the keyboard with the label's default text. Update does nothing without
 * focus. When the keyboard reports done, it copies the typed text to the label, sends it to each
 * finish message and drops focus.
 */
using System.Collections.Generic;
using UnityEngine;

public class CEditBox : CBaseUIComponent
{
    public CBaseBitmapFont m_Label;

    public bool m_ClearEdit = true;
    public bool m_UnfocusOnReturn = true;
    public int m_MaxCharacters = 19;

    public float m_BackSpaceClickTimer = 0.1f;
    public float m_DefaultClickTimer = 0.025f;

    private float m_KeyClick = 0;

    public List<ComponentMessenger.MessageData> m_OnFinishMessages = new List<ComponentMessenger.MessageData>();

    private string m_Text = string.Empty;

    private TouchScreenKeyboard m_Keyboard;

    public void Edit(string _arguments)
    {
        m_IsFocus = true;

        if (m_ClearEdit == true)
        {
            m_Label.Text(" ");
        }

        m_Text = m_Label.m_DefaultText;
        m_Keyboard = TouchScreenKeyboard.Open(m_Text);
    }

    public void ClearEditBox()
    {
        m_Label.Text(" ");
    }

    private void SendMessages()
    {
        int _messageCount = m_OnFinishMessages.Count;

        for (int i = 0; i < _messageCount; ++i)
        {
            // DontRequireReceiver lets a target without the named method skip the call quietly.
            m_OnFinishMessages[i].m_Script.SendMessage(m_OnFinishMessages[i].m_Method, m_Text, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Update()
    {
        if (m_IsFocus == false)
        {
            return;
        }

        // With no keyboard, the edit ends at once and the default text from Edit is shown and
        // sent.
        if (m_Keyboard == null || m_Keyboard.done == true)
        {
            m_IsFocus = false;

            if (m_Keyboard != null)
            {
                m_Text = m_Keyboard.text;
            }

            m_Label.Text(m_Text);

            SendMessages();

            return;
        }
    }
}
