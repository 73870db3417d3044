/*
 * Plain serializable settings for one dialog with no behaviour of its own: flags, a close delay,
 * an open limit, the dialog's game objects, and message lists for show rules, showing and hiding,
 * plus a timer exposed through InternalTimer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CDialogMessages
{
    public string m_Name = string.Empty;
    public bool m_Allowed = true;
    public bool m_AddToDialogList = true;
    public float m_MinTimeBeforeCloseAllowed = 1.0f;
    public int m_MaxTimesOpened = -1;
    public bool m_AllowClickThrough = false;

    float m_InternalTimer = 0;

    public List<GameObject> m_DialogObjects = new List<GameObject>();
    public List<ComponentMessenger.MessageData> m_ShowRules = new List<ComponentMessenger.MessageData>();
    public List<ComponentMessenger.MessageData> m_Show = new List<ComponentMessenger.MessageData>();
    public List<ComponentMessenger.MessageData> m_Hide = new List<ComponentMessenger.MessageData>();

    public float InternalTimer
    {
        get { return m_InternalTimer; }
        set { m_InternalTimer = value; }
    }
}
