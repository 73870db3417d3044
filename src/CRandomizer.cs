/*
 * Draws a new random value between the two limits at a fixed interval and fires its message list
 * each time, passing itself along to the message processing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CRandomizer : MonoBehaviour
{
    [HideInInspector]
    public int                                  m_MessageSize_INTERNAL          = 0; 

    public Vector2                              m_MinMaxValues_INTERNAL         = new Vector2(-1.0f, 1.0f);

    public float                                m_TimeBetweenValues_INTERNAL    = 0.5f;
    [NonSerialized]
    [HideInInspector]
    public float                                m_RandomValue                   = 0.0f;

    [HideInInspector]
    public bool                                 m_Expanded_INTERNAL             = true;

    private float                               m_Timer                         = 0.0f;

    public List<ComponentMessenger.MessageData> m_OnValueMessages_INTERNAL      = new List<ComponentMessenger.MessageData>();
    //---------------------------------------------------------------------------------------------
    private void FixedUpdate()
    {
        // The timer starts at zero, so the first fixed step already draws a value; with a 0.5
        // interval and 0.02 s steps, a new one follows about every 25 steps.
        m_Timer -= Time.deltaTime;

        if (m_Timer <= 0.0f)
        {
            // Stored before the messages run, so they see the new value.
            m_RandomValue = UnityEngine.Random.Range(m_MinMaxValues_INTERNAL.x, m_MinMaxValues_INTERNAL.y);

            Util.ProcessMessages(this, ref m_OnValueMessages_INTERNAL);

            m_Timer = m_TimeBetweenValues_INTERNAL;
        }
    }
}
