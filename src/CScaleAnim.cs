/*
 * Scales a sprite quad over time by a curve value times m_Scale. The scale goes either into the
 * transform's local x and y or, with m_ModifyVertexBuffer set, into the quad's global scale
 * followed by a mesh rebuild. Play or Reset arm a start after m_TimeTillStart. FixedUpdate then
 * plays from zero to the last key, either looping or, when not looping, firing m_FinishedScale and
 * stopping. SetScale applies one value directly, outside the animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class CScaleAnim : MonoBehaviour
{
    public CSpriteQuad                          m_Quad                  = null;
    public bool                                 m_Loop                  = true;
    public bool                                 m_StartOnCreate         = false;
    public bool                                 m_ModifyVertexBuffer    = false;
    public AnimationCurve                       m_ScaleAnimate          = new AnimationCurve();
    public float                                m_Speed                 = 1.0f;
    public float                                m_Scale                 = 1.0f;
    public float                                m_TimeTillStart         = 0.0f;

    private float                               m_MaxScaleTime          = 0.0f;
    private float                               m_TimerThroughScaleAnim = 0.0f;
    private bool                                m_AnimStarted           = false;
    private float                               m_InternalTimer         = 0.0f;
    private Vector3                             m_TransformScale        = Vector3.one;

    public List<ComponentMessenger.MessageData> m_FinishedScale         = new List<ComponentMessenger.MessageData>();
//-------------------------------------------------------------------------------------------------
    private void Start()
    {
        
    }
//-------------------------------------------------------------------------------------------------
    private void GetMaxTime()
    {
        // m_MaxScaleTime is only ever raised, so it keeps the largest key time seen over all
        // calls.
        for (int t = 0; t < m_ScaleAnimate.keys.Length; t++)
        {
            if (m_ScaleAnimate.keys[t].time >= m_MaxScaleTime)
            {
                m_MaxScaleTime = m_ScaleAnimate.keys[t].time;
            }
        }
    }
//-------------------------------------------------------------------------------------------------
    public void SetScale(string _arguments)
    {
        // Parsed with the invariant culture, so '.' is the decimal point, and text that is not a
        // number throws. Example: "0.5" with m_Scale 2 gives 1.
        float actualScale = float.Parse(_arguments, CultureInfo.InvariantCulture) * m_Scale;

        if (m_ModifyVertexBuffer == false)
        {
            // Only x and y are set; z keeps the 1 from the field's start value, so the transform's
            // z scale is overwritten with 1.
            m_TransformScale.x = actualScale;
            m_TransformScale.y = actualScale;

            transform.localScale = m_TransformScale;
        }
        else
        {
            // This path needs m_Quad set and leaves the transform's scale alone.
            m_Quad.m_InternalQuadData.GlobalScale = actualScale;

            m_Quad.m_InternalQuadData.RebuildMesh(false, true);
        }
    }
//-------------------------------------------------------------------------------------------------
    public void Reset(string _arguments)
    {
        m_StartOnCreate = true;
        // Rearming also reloads the countdown, so each Play or Reset waits the full
        // m_TimeTillStart from the call.
        m_InternalTimer = m_TimeTillStart;
    }
//-------------------------------------------------------------------------------------------------
    public void Play(string _arguments)
    {
        m_StartOnCreate = true;

        Reset(_arguments);
    }
//-------------------------------------------------------------------------------------------------
    private void FixedUpdate()
    {
        m_InternalTimer -= Time.deltaTime;

        if (m_StartOnCreate == true && m_InternalTimer <= 0.0f)
        {
            m_InternalTimer = 0.0f;
            
            GetMaxTime();

            m_AnimStarted           = true;
            m_StartOnCreate         = false;
            m_TimerThroughScaleAnim = 0.0f;
        }

        if (m_AnimStarted == true)
        {
            m_TimerThroughScaleAnim += Time.deltaTime * m_Speed;

            if (m_TimerThroughScaleAnim >= m_MaxScaleTime)
            {
                if (m_Loop == true)
                {
                    m_TimerThroughScaleAnim = 0.0f;
                }
                else
                {
                    // On a non-looping run, the messages fire on the step that reaches the end,
                    // and the curve's end value is still applied below before the run stops.
                    Util.ProcessMessages(ref m_FinishedScale);

                    m_TimerThroughScaleAnim = m_MaxScaleTime;
                    m_AnimStarted           = false;
                }
            }

            // While m_MaxScaleTime is zero, as for a curve with no key after time zero, nothing is
            // applied: looping just resets the timer each step, and a one-shot run finishes on its
            // first step.
            if (m_MaxScaleTime > 0.0f)
            {
                float anim = m_ScaleAnimate.Evaluate(m_TimerThroughScaleAnim) * m_Scale;

            
                if (m_ModifyVertexBuffer == false)
                {
                    m_TransformScale.x = anim;
                    m_TransformScale.y = anim;

                    transform.localScale = m_TransformScale;
                }
                else
                {
                    m_Quad.m_InternalQuadData.GlobalScale = anim;

                    m_Quad.m_InternalQuadData.RebuildMesh(false, true);
                }  
            }
        }
    }
}
