/*
 * Sends each message in its list once a delay runs out after Start, OnEnable or a ProcessMessages
 * call, or at once on ProcessMessages when m_RemoteOnly is set. FixedUpdate counts the delay, and
 * ForceProcessMessages sends and then disarms.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSendMessages : MonoBehaviour
{
    public List<ComponentMessenger.MessageData> m_Messages      = new List<ComponentMessenger.MessageData>();

    public bool m_OnStart     = false;

    public bool m_OnEnable    = false;

    public bool m_RemoteOnly  = false;

    public float m_TimedEvent = 0.0f;

    private bool  m_StartProcessing = false;

    private float m_InternalTimer   = 0.0f;
//-------------------------------------------------------------------------------------------------
    private void Start()
    {
        if (m_OnStart == true)
        {
            m_InternalTimer     = m_TimedEvent;
            m_StartProcessing   = true;
        }
    }
//-------------------------------------------------------------------------------------------------
    private void OnEnable()
    {
        if (m_OnEnable == true)
        {
            m_InternalTimer     = m_TimedEvent;
            m_StartProcessing   = true;
        }
    }
//-------------------------------------------------------------------------------------------------
    private void FixedUpdate()
    {
        if (m_RemoteOnly == false)
        {
            // The timer runs down every step, armed or not, and arming always reloads it from
            // m_TimedEvent. With 1.5 and 0.02 s steps, the send happens about 75 steps after
            // arming.
            m_InternalTimer -= Time.deltaTime;

            if (m_StartProcessing == true && m_InternalTimer <= 0.0f)
            {
                ForceProcessMessages();
            }
        }
    }
    //---------------------------------------------------------------------------------------------
    private void ForceProcessMessages()
    {
        for (int m = 0; m < m_Messages.Count; m++) 
        {
            if (m_Messages[m].m_Script != null)
            {
                // Entries without a script are skipped, and each send gets a null argument.
                m_Messages[m].Send(null);
            }
        }

        m_InternalTimer     = 0.0f;
        m_StartProcessing   = false;
    }
//-------------------------------------------------------------------------------------------------
    public void ProcessMessages(string _arguments)
    {
        m_StartProcessing   = true;
        m_InternalTimer     = m_TimedEvent;

        // In remote-only mode FixedUpdate never sends, so arming from Start or OnEnable has no
        // effect and only this call sends.
        if (m_RemoteOnly == true)
        {
            ForceProcessMessages();
        }
    }
}
