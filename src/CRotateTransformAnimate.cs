/*
 * Rotates an object by adding a curve value, scaled by m_Scale, to chosen Euler axes of the
 * rotation it had at Start. Play or Reset arm a start, and FixedUpdate counts down
 * m_TimeTillStart. It then plays the curve from m_TimeOffset, either wrapping to zero or, when not
 * looping, stopping at the last key, firing m_OnFinishedAnim and setting IsFinished. m_RunOnCreate
 * and m_Finished together form the armed state that the countdown checks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CRotateTransformAnimate : MonoBehaviour
{
    public GameObject                           m_Object                = null;
    public bool                                 m_Loop                  = true;
    public bool                                 m_RunOnCreate           = false;
    public bool                                 m_RunOnEnable           = false;
    public bool                                 m_X                     = false;
    public bool                                 m_Y                     = false;
    public bool                                 m_Z                     = true;
    public float                                m_TimeOffset            = 0.0f;
    public AnimationCurve                       m_Animate               = new AnimationCurve();
    public float                                m_Speed                 = 1.0f;
    public float                                m_Scale                 = 1.0f;
    public float                                m_TimeTillStart         = 0.0f;

    private float                               m_MaxTime               = 0.0f;
    private float                               m_TimerThroughAnim      = 0.0f;
    private bool                                m_AnimStarted           = false;
    private float                               m_InternalTimer         = 0.0f;
    private Vector3                             m_InternalRotation      = Vector3.zero;
    private Vector3                             m_OriginalRotation      = Vector3.zero;
    private bool                                m_Finished              = true;

    public List<ComponentMessenger.MessageData> m_OnFinishedAnim        = new List<ComponentMessenger.MessageData>();
//-------------------------------------------------------------------------------------------------
    public bool IsFinished                      { get { return m_Finished;} }
//-------------------------------------------------------------------------------------------------
    private void Start()
    {
        // With no target set, the component rotates its own object.
        if (m_Object == null)
        {
            m_Object = gameObject;
        }

        // Holds the starting rotation as Euler angles; the curve value is added to it every tick.
        m_OriginalRotation = m_Object.transform.rotation.eulerAngles;

        // Start runs after OnEnable, so when m_RunOnEnable has already called Play, this sets the
        // same countdown again.
        m_InternalTimer = m_TimeTillStart;
        
        // Arming on create needs m_Finished false, because the start step in FixedUpdate passes
        // over an armed but finished animation.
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
        // m_MaxTime is only ever raised and never cleared, so it holds the largest key time seen
        // over every call.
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
        // _arguments must not be null, since it is lowercased; OnEnable passes an empty string.
        _arguments = _arguments.ToLower();

        GetMaxTime();

        m_TimerThroughAnim  = 0.0f;
        m_InternalTimer     = m_TimeTillStart;
        m_AnimStarted       = false;

        // Play ends by arming through Reset, so the curve begins only once FixedUpdate's countdown
        // runs out.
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
                m_InternalTimer = 0.0f;

                if (m_Finished == false)
                {
                    GetMaxTime();

                    m_AnimStarted   = true;
                    m_RunOnCreate   = false;
                    m_Finished      = false;

                    // A started run begins m_TimeOffset into the curve, while a loop wraps to
                    // zero, so the offset applies to the first pass only.
                    m_TimerThroughAnim = m_TimeOffset;
                }
            }
        }

        if (m_AnimStarted == true)
        {
            m_TimerThroughAnim += Time.deltaTime * m_Speed;

            // Example: with keys at 0 and 2 and m_Speed 0.5, one pass takes about 4 seconds of
            // fixed steps.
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

            // The exact comparison holds because the clamp above assigns m_MaxTime itself; the end
            // pose is still applied below on this tick.
            if (m_TimerThroughAnim == m_MaxTime && m_Loop == false)
            {
                Util.ProcessMessages(ref m_OnFinishedAnim);

                m_AnimStarted   = false;
                m_Finished      = true;
            }

            // Example: start z 10, curve value 0.5 and m_Scale 90 make z 55; axes that are not
            // selected keep their start angle.
            float animAngle = m_Animate.Evaluate(m_TimerThroughAnim) * m_Scale;

            if (m_X == true)
            {
                this.m_InternalRotation.x = animAngle;
            }
            else
            {
                this.m_InternalRotation.x = 0.0f;
            }
            if (m_Y == true)
            {
                this.m_InternalRotation.y = animAngle;
            }
            else
            {
                this.m_InternalRotation.y = 0.0f;
            }
            if (m_Z == true)
            {
                this.m_InternalRotation.z = animAngle;
            }
            else
            {
                this.m_InternalRotation.z = 0.0f;
            }

            // Building from the stored start angles each tick keeps the curve values from adding
            // up over time.
            m_Object.transform.rotation = Quaternion.Euler(m_OriginalRotation.x + m_InternalRotation.x,
                                                           m_OriginalRotation.y + m_InternalRotation.y,
                                                           m_OriginalRotation.z + m_InternalRotation.z);
        }
    }
}
