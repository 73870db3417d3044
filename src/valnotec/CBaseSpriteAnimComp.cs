/*
 * Moves a time cursor across an AnimationCurve's key range in FixedUpdate, forward or backward,
 * and hands each step to the virtual UpdateQuad. Setting m_OnStart, as Reset does, starts playback
 * on the next tick from m_StartOffset. Play starts at once, from zero, or from the end when given
 * "back". A non-looping run stops at the end it reaches and sends m_OnFinishedAnim unless messages
 * are disabled. A looping run wraps to the opposite end instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using fenrolio;

namespace valnotec
{
    public class CBaseSpriteAnimComp : CBaseComp
    {
        /// <summary>
        /// Largest key time seen; GetMaxTime only raises it, so it does not shrink if the curve
        /// later loses keys.
        /// </summary>
        protected float m_MaxTime = 0.0f;

        public Boolean m_Loop = false;
        public float m_Speed = 1.0f;
        public float m_Scale = 1.0f;
        public AnimationCurve m_AnimCurve = new AnimationCurve();
        public Boolean m_PlayBackwards = false;
        public Boolean m_ModifyVertexBuffer = false;

        // local animation controls
        protected float m_TimerThroughAnim = 0.0f;
        protected Boolean m_AnimStarted = false;
        protected Boolean m_Finished = false;
        public CSpriteQuad m_Quad;
        public float m_StartOffset = 0.0f;
        public List<ComponentMessenger.MessageData> m_OnFinishedAnim = new List<ComponentMessenger.MessageData>();

        public Boolean IsFinished
        {
            get
            {
                return m_Finished;
            }
        }

        public void Reset(String _arguments)
        {
            m_OnStart = true;
        }

        /// <summary>
        /// With no keys m_MaxTime stays 0, so the cursor still moves but UpdateQuad is not called.
        /// </summary>
        protected void GetMaxTime()
        {
            for (int i = 0; i < m_AnimCurve.keys.Length; ++i)
            {
                if (m_AnimCurve[i].time >= m_MaxTime)
                    m_MaxTime = m_AnimCurve[i].time;
            }
        }

        /// <summary>
        /// Arguments are compared case-insensitively; anything other than "back" plays forward from
        /// zero.
        /// </summary>
        protected void Play(String _arguments)
        {
            _arguments = _arguments.ToLower();
            GetMaxTime();

            m_TimerThroughAnim = 0.0f;
            m_PlayBackwards = false;

            if (_arguments == "back")
            {
                m_TimerThroughAnim = m_MaxTime;
                m_PlayBackwards = true;
            }

            m_AnimStarted = true;
            m_Finished = false;
        }

        /// <summary>
        /// Only "true" or "false", in any case, change the setting; other text leaves it unchanged.
        /// </summary>
        public void EnableMessages(String _arguments)
        {
            _arguments = _arguments.ToLower();

            if (_arguments == "true")
            {
                m_EnableMessages = true;
            }
            else if (_arguments == "false")
            {
                m_EnableMessages = false;
            }
        }

        private void OnEnable()
        {
            if (m_OnEnable)
                Play(String.Empty);
        }

        private void FixedUpdate()
        {
            // m_OnStart is consumed here, so a start requested by Reset or the inspector happens
            // on the next physics tick.
            if (m_OnStart)
            {
                GetMaxTime();
                m_AnimStarted = true;
                m_OnStart = false;
                m_Finished = false;
                m_TimerThroughAnim = m_StartOffset;
            }

            if (m_AnimStarted)
            {
                if (!m_PlayBackwards)
                {
                    // Inside FixedUpdate, Time.deltaTime returns the fixed step: at 0.02 s and
                    // m_Speed 2 the cursor gains 0.04 per tick, reaching the end of a 1.0 s curve
                    // after 25 ticks.
                    m_TimerThroughAnim += Time.deltaTime * m_Speed;

                    if (m_TimerThroughAnim >= m_MaxTime)
                    {
                        if (m_Loop)
                        {
                            // Wraps to exactly zero, and any overshoot past m_MaxTime is
                            // discarded.
                            m_TimerThroughAnim = 0.0f;
                        }
                        else
                        {
                            if(m_EnableMessages)
                                Util.ProcessMessages(ref m_OnFinishedAnim);

                            m_AnimStarted = false;
                            m_TimerThroughAnim = m_MaxTime;
                        }
                    }
                }
                else
                {
                    m_TimerThroughAnim -= Time.deltaTime * m_Speed;

                    if(m_TimerThroughAnim <= 0.0f)
                    {
                        if(m_Loop)
                        {
                            m_TimerThroughAnim = m_MaxTime;
                        }
                        else
                        {
                            if (m_EnableMessages)
                                Util.ProcessMessages(ref m_OnFinishedAnim);

                            m_AnimStarted = false;
                            m_TimerThroughAnim = 0.0f;
                        }
                    }
                }

                // Also runs on the stopping tick, after the cursor is clamped to the end it
                // reached, so the last step shown is that end of the curve.
                if (m_MaxTime > 0.0f)
                {
                    UpdateQuad();
                }
            }
        }

        public virtual void UpdateQuad()
        {

        }
    }
}
