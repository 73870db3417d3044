/*
 * Stores an integer and, when processed, fires the message list of the first entry whose value
 * matches it, but only if every enabled rule method returns true.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;

public class CSendMessageUsingValue : MonoBehaviour
{
    public int                                  m_CurrentValue  = 0;

    public List<ComponentMessenger.MessageData> m_Rules         = new List<ComponentMessenger.MessageData>();

    public List<CValueMessage>                  m_Messages      = new List<CValueMessage>();

    //---------------------------------------------------------------------------------------------
    public void SetValue(string _arguments)
    {
        _arguments = _arguments.ToLower();

        // int.Parse throws on text that is not a whole number.
        m_CurrentValue = int.Parse(_arguments);
    }
    //---------------------------------------------------------------------------------------------
    public void SetAndProcess(string _arguments)
    {
        _arguments = _arguments.ToLower();

        m_CurrentValue = int.Parse(_arguments);

        // An empty argument is passed because ProcessMessages does not read it.
        ProcessMessages(String.Empty);
    }
    //---------------------------------------------------------------------------------------------
    public void ProcessMessages(string _arguments)
    {
        if (m_Rules.Count > 0)
        {
            for (int c = 0; c < m_Rules.Count; c++)
            {
                if (m_Rules[c].m_Script != null && m_Rules[c].m_Enabled == true)
                {
                    // Each rule names a public method on its script that is called with no
                    // arguments and must return bool. A name that is not found gives a null
                    // MethodInfo, so the call throws, and a non-bool result fails the cast.
                    MethodInfo methodToInvoke = m_Rules[c].m_Script.GetType().GetMethod(m_Rules[c].m_Method);
                    object returnedResult = methodToInvoke.Invoke(m_Rules[c].m_Script, null);

                    if ((bool)returnedResult == false)
                    {
                        // One false rule cancels the whole send, so no value list runs.
                        return;
                    }
                }
            }
        }

        for (int m = 0; m < m_Messages.Count; m++)
        {
            if (m_Messages[m].m_Value == m_CurrentValue)
            {
                Util.ProcessMessages(ref m_Messages[m].m_Messages);

                // Only the first matching entry fires; later entries with the same value never do,
                // and no match sends nothing.
                break;
            }
        }
    }
    //---------------------------------------------------------------------------------------------
    [Serializable]
    public class CValueMessage
    {
        public int                                  m_Value     = 0;

        public List<ComponentMessenger.MessageData> m_Messages  = new List<ComponentMessenger.MessageData>();
    }
}
