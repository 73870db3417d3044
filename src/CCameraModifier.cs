/*
 * Drives 2D cameras from AnimationCurves, one curve per CModifier. Play resets each modifier's
 * elapsed time and takes its length from the curve's latest key. Each FixedUpdate advances all
 * modifiers by the time step times m_Speed, evaluates the curve times m_Scale and applies the
 * result to every camera in m_2DCameras. The result becomes an orthographic size scale in the
 * shared UI data, or an X or Y offset from the main 2D camera's first position. When every
 * modifier has reached its end, the finish messages run and the animation restarts or stops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CCameraModifier : MonoBehaviour
{
    public enum _Type
    {
        Orthographic,
        PositionX,
        PositionY,
        Rotation
    }

    /// <summary>
    /// m_TimeThrough runs from 0 to MaxTime, the time of the curve's latest key; m_CalculatedValue
    /// is the curve value at that time times m_Scale.
    /// </summary>
    [System.Serializable]
    public class CModifier
    {
        public _Type     m_Type;
        public bool      m_Enabled = true;
        public float     m_Scale = 1.0f;
        public AnimationCurve m_DataCurve = new AnimationCurve();

        [HideInInspector]
        public float     m_CalculatedValue = 0f;
        [HideInInspector]
        public float     m_TimeThrough = 0.0f;

        float            m_MaxTime = 0.0f;
        bool             m_Finished = false;

        public float MaxTime
        {
            get { return m_MaxTime; }
            set { m_MaxTime = value; }
        }

        public bool Finished
        {
            get { return m_Finished; }
            set { m_Finished = value; }
        }
        /// <summary>
        /// MaxTime is zeroed here and recomputed by GetMaxTime during Reset.
        /// </summary>
        public void Reset()
        {
            m_MaxTime = 0.0f;
            m_TimeThrough = 0.0f;
        }
    }

    public float                    m_Speed = 1.0f;
    public bool                     m_Loop = false;
    public bool                     m_RunOnEnable = false;
    public List<Camera>             m_2DCameras = new List<Camera>();
    public List<CModifier>          m_Modifiers = new List<CModifier>();
    public List<ComponentMessenger.MessageData> m_OnFinishedAnimMessages = new List<ComponentMessenger.MessageData>();
        
    /// <summary>
    /// Captured once, on the first FixedUpdate, from the main 2D camera; Play does not capture it
    /// again, so offsets always apply to that first position.
    /// </summary>
    Vector3                         m_OriginalPosition = Vector3.zero;
    bool                            m_Initialised = false;
    bool                            m_Running = false;

    /// <summary>
    /// Shared by both position cases, so an X and a Y modifier combine: values 2 and 1 give the
    /// original position plus (2, 1, 0).
    /// </summary>
    Vector3                         m_TempVector = Vector3.zero;
    int                             m_TempCounter = 0;
    int                             m_FinishedCounter = 0;
    CModifier                       m_TempModifier = null;

    void OnEnable()
    {
        if (m_RunOnEnable)
        {
            Play(string.Empty);
        }
    }

    /// <summary>
    /// The argument is ignored; modifiers restart from zero on every call.
    /// </summary>
    public void Play(string _arguments)
    {
        Reset(string.Empty);
        m_Running = true;
    }

    public void Reset(string _arguments)
    {
        for (int i = 0; i < m_Modifiers.Count; i++)
        {
            m_Modifiers[i].Reset();
            GetMaxTime(m_Modifiers[i]);
        }
    }

    /// <summary>
    /// Takes the largest key time; a curve without keys gives 0, so that modifier counts as
    /// finished on its first step.
    /// </summary>
    void GetMaxTime(CModifier _modifier)
    {
        _modifier.MaxTime = 0.0f;
        for (int j = 0; j < _modifier.m_DataCurve.keys.Length; j++)
        {
            if (_modifier.m_DataCurve[j].time >= _modifier.MaxTime)
            {
                _modifier.MaxTime = _modifier.m_DataCurve[j].time;
            }
        }
    }


    void FixedUpdate()
    {
        if (!m_Initialised)
        {
            m_OriginalPosition = Game.Instance.m_Camera2DComponent.transform.position;
            m_Initialised = true;
        }

        if (m_Running && m_Initialised)
        {
            m_FinishedCounter = 0;
            m_TempCounter = m_Modifiers.Count;

            for (int i = 0; i < m_TempCounter; i++)
            {
                m_TempModifier = m_Modifiers[i];
                m_TempModifier.m_TimeThrough += Time.deltaTime * m_Speed;
                // Clamping holds the time at MaxTime after the end, so the last curve value stays
                // applied until a reset.
                m_TempModifier.m_TimeThrough = Mathf.Clamp(m_TempModifier.m_TimeThrough, 0, m_TempModifier.MaxTime);

                if (m_TempModifier.m_TimeThrough >= m_TempModifier.MaxTime)
                {
                    m_FinishedCounter++;
                }
                m_TempModifier.m_CalculatedValue = m_TempModifier.m_DataCurve.Evaluate(m_TempModifier.m_TimeThrough) * m_TempModifier.m_Scale;

                // Values are applied once per listed camera; with no cameras listed nothing is
                // applied, the orthographic scale included.
                for (int j = 0; j < m_2DCameras.Count; j++)
                {
                    switch (m_TempModifier.m_Type)
                    {
                        case _Type.Orthographic:
                            Game.Instance.m_UIData.m_OrthoSizeScale = m_TempModifier.m_CalculatedValue ;
                            break;
                        case _Type.PositionX:
                            {
                                m_TempVector.x = m_TempModifier.m_CalculatedValue;
                                m_2DCameras[j].transform.position = m_OriginalPosition + m_TempVector;
                            }
                            break;
                        case _Type.PositionY:
                            {
                                m_TempVector.y = m_TempModifier.m_CalculatedValue;
                                m_2DCameras[j].transform.position = m_OriginalPosition + m_TempVector;
                            }
                            break;
                        case _Type.Rotation:
                            break;
                    }
                }
            }

            // With no modifiers the count 0 meets this test on every step, so the messages run at
            // once.
            if (m_FinishedCounter >= m_TempCounter)
            {
                Util.ProcessMessages(ref m_OnFinishedAnimMessages);
                if (m_Loop)
                {
                    Reset(string.Empty);
                }
                else
                {
                    m_Running = false;
                }
            }
        }
    }
}
