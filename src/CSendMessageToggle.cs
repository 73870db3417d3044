/*
 * Fires one of two message lists from a text argument: on or off when forced, otherwise chosen
 * from a stored toggle state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CSendMessageToggle : MonoBehaviour
{
    public bool m_InitialBool = false;
    public bool m_EnableAutoToggle = true;

    public List<ComponentMessenger.MessageData> m_OnMessages = new List<ComponentMessenger.MessageData>();

    public List<ComponentMessenger.MessageData> m_OffMessages = new List<ComponentMessenger.MessageData>();
//-------------------------------------------------------------------------------------------------
    public void SetToggle(string _arguments)
    {
        // Lowercased so that matches ignore case; a null argument throws.
        _arguments = _arguments.ToLower();
 
        if (_arguments == "on" || _arguments == "true")
        {
            Util.ProcessMessages(ref m_OnMessages);
        }
        else if (_arguments == "off" || _arguments == "false")
        {
            Util.ProcessMessages(ref m_OffMessages);
        }
        else
        {
            // An explicit on or off leaves m_InitialBool unchanged; any other text, including
            // empty, flips it first when auto toggle is on. Example: false with auto toggle and ""
            // becomes true and sends the on list.
            if (m_EnableAutoToggle == true)
            {
                m_InitialBool = !m_InitialBool;
            }

            if (m_InitialBool == true)
            {
                Util.ProcessMessages(ref m_OnMessages);
            }
            else
            {
                Util.ProcessMessages(ref m_OffMessages);
            }
        }
    }
}
