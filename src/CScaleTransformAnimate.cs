/*
 * Scales an object's x and y by a curve value times m_Scale, relative to the local scale it had at
 * Start, with z held at 1. Play arms a start after m_TimeOffset seconds, or starts at once when
 * passed "animstarted". FixedUpdate then plays the curve from zero, either looping or, when not
 * looping, stopping at the last key, firing m_OnFinishedAnim and setting IsFinished. With
 * m_RunIfAnimating off, Play is ignored while a run is in progress.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CScaleTransformAnimate : MonoBehaviour
{
    public GameObject                           m_Object                = null;
    public bool                                 m_Loop                  = true;
    public bool                                 m_RunOnCreate           = false;
    public bool                                 m_RunOnEnable           = false;
    public bool                                 m_RunIfAnimating        = true;
    public float                                m_TimeOffset            = 0.0f;
    public AnimationCurve                       m_Animate               = new AnimationCurve();
    public float                                m_Speed                 = 1.0f;
    public float                                m_Scale                 = 1.0f;

    private float                               m_MaxTime               = 0.0f;
    private float                               m_TimerThroughAnim      = 0.0f;
    private bool                                m_AnimStarted           = false;
    private float                               m_InternalTimer         = 0.0f;
    private Vector3                             m_InternalScale         = Vector3.zero;
    private Vector3                             m_OriginalScale         = Vector3.zero;
    private bool                                m_Finished              = true;

    public List<ComponentMessenger.MessageData> m_OnFinishedAnim        = new List<ComponentMessenger.MessageData>();
//-------------------------------------------------------------------------------------------------
    public bool IsFinished              { get { return m_Finished;} }
//-------------------------------------------------------------------------------------------------
    private void Start()
    {
        if (m_Object == null)
        {
            m_Object = gameObject;
        }

        // Captured once; every later step multiplies this value, so repeated plays do not
        // compound.
        m_OriginalScale = m_Object.transform.localScale;

        // Here m_TimeOffset is the delay before the start, not a point in the curve: Play and the
        // start step both set the curve timer to zero.
        m_InternalTimer = m_TimeOffset;
        
        if (m_RunOnCreate == true)
        {
            m_Finished  = false;
        }
    }
//-------------------------------------------------------------------------------------------------
    private void OnEnable()
    {
        if (m_RunOnEnable == true)
        {
            Play(String.Empty);
        }
    }
//-------------------------------------------------------------------------------------------------
    private void GetMaxTime()
    {
        for (int t = 0; t < m_Animate.keys.Length; t++)
        {
            if (m_Animate.keys[t].time >= m_MaxTime)
            {
                m_MaxTime = m_Animate.keys[t].time;
            }
        }

        m_TimerThroughAnim = m_TimeOffset;
    }
//-------------------------------------------------------------------------------------------------
    public void Reset(string _arguments)
    {
        m_RunOnCreate   = true;
        m_Finished      = false;
    }
//-------------------------------------------------------------------------------------------------
    public void Play(string _arguments)
    {
        if (m_RunIfAnimating == false && m_AnimStarted == true)
        {
            return;
        }

        // Lowercased so that "AnimStarted" matches in any case; a null argument throws here.
        _arguments = _arguments.ToLower();

        GetMaxTime();

        m_TimerThroughAnim  = 0.0f;
        m_InternalTimer     = m_TimeOffset;
        m_AnimStarted       = false;

        // Starting directly skips the countdown, but Reset still arms m_RunOnCreate. Because a
        // running animation holds the countdown at zero, the armed start step follows within a
        // step or two and sets the curve timer back to zero.
        if (_arguments == "animstarted")
        {
            m_AnimStarted = true;
        }

        Reset(_arguments);
    }
//-------------------------------------------------------------------------------------------------
    private void FixedUpdate()
    {
        m_InternalTimer -= Time.deltaTime;

        if (m_RunOnCreate == true && m_InternalTimer <= 0.0f)
        {
            m_InternalTimer -= Time.deltaTime;

            if (m_RunOnCreate == true && m_InternalTimer <= 0.0f)
            {
                if (m_Finished == false)
                {
                    GetMaxTime();

                    m_AnimStarted   = true;
                    m_RunOnCreate   = false;
                    m_Finished      = false;

                    m_TimerThroughAnim = 0.0f;
                }
            }

            m_InternalTimer = 0.0f;
        }

        if (m_AnimStarted == true)
        {
            m_InternalTimer = 0.0f;

            m_TimerThroughAnim += Time.deltaTime * m_Speed;

            // When not looping, a curve whose last key is at zero finishes on the first step.
            if (m_TimerThroughAnim >= m_MaxTime)
            {
                if (m_Loop == true)
                {
                    m_TimerThroughAnim = 0.0f;
                }
                else
                {
                    m_TimerThroughAnim = m_MaxTime;
                }
            }

            // The exact comparison holds because the clamp assigns m_MaxTime itself; the end scale
            // is still applied below on this tick.
            if (m_TimerThroughAnim == m_MaxTime && m_Loop == false)
            {
                Util.ProcessMessages(ref m_OnFinishedAnim);

                m_AnimStarted   = false;
                m_Finished      = true;
            }

            // The x result serves both axes. Example: start scale (2, 3, 1), curve value 0.5 and
            // m_Scale 1 give (1, 1.5, 1).
            this.m_InternalScale.x = m_Animate.Evaluate(m_TimerThroughAnim) * m_Scale;
            this.m_InternalScale.y = this.m_InternalScale.x;
            this.m_InternalScale.z = 1.0f;
            
            Vector3 localScale = new Vector3(m_OriginalScale.x * this.m_InternalScale.x,
                                             m_OriginalScale.y * this.m_InternalScale.x,
                                             1.0f);

            m_Object.transform.localScale = localScale;
        }
    }
}
