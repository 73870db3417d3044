/*
 * Plays a frame-by-frame animation on a sprite quad by swapping its image resource and offset each
 * frame time. On the first fixed step it looks up each frame's image data and stores how far that
 * frame's trim lies from the quad's own image. Update then steps through the frames using the
 * render frame time and applies the negated offset. At the end it either loops or, when not
 * looping, fires m_OnFinishMessages and holds the last frame. Nothing advances before that first
 * fixed step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CSpriteAnim : MonoBehaviour 
{
    [Serializable]
    public class CFrameData
    {
        public string           m_Resource      = string.Empty;
        /// <summary>
        /// Filled on the first fixed step from the trim positions, so any value set in the
        /// inspector is replaced.
        /// </summary>
        public Vector2          m_Offset        = Vector2.zero;

        [HideInInspector]
        public fenrolio.CImageData m_ImageData     = null;
    }



    public CSpriteQuad                          m_SpriteQuad;

    public bool                                 m_Loop              = true;

    public bool                                 m_StartOnEnable     = true;
    public bool                                 m_ResetOnEnable     = false;

    public float                                m_FrameTime         = 0.0f;

    public List<CFrameData>                     m_FrameData         = new List<CFrameData>();

    public List<ComponentMessenger.MessageData> m_OnFinishMessages  = new List<ComponentMessenger.MessageData>();

    private Vector3                             m_OriginalPosition  = Vector3.zero;

    private bool                                m_Initialised       = false;

    private bool                                m_Started           = false;

    private float                               m_InternalTimer     = 0.0f;

    private int                                 m_FrameID           = 0;

    private int                                 m_ActualFrameCount  = 0;
//---------------------------------------------------------------------------------------------
    private void OnEnable()
    {
        m_InternalTimer     = m_FrameTime;
        // m_SpriteQuad must be set before enable; this value is replaced by the trim position on
        // the first fixed step.
        m_OriginalPosition  = m_SpriteQuad.m_Transforms.m_OffsetPosition;

        if (m_StartOnEnable == true)
        {
            m_Started = true;
        }

        if (m_ResetOnEnable == true)
        {
            // Raised to frame zero at the first frame change.
            m_FrameID = -1;
        }
    }
    //---------------------------------------------------------------------------------------------
    public void Play(string _arguments)
    {
        // Raised to frame zero at the first frame change.
        m_FrameID   = -1;
        m_Started   = true;
    }
    //---------------------------------------------------------------------------------------------
    public void Reset(string _arguments)
    {
        m_FrameID = 0;

        _arguments = _arguments.ToLower();

        if (_arguments.Length > 0)
        {
            string[] argSplit = _arguments.Split(new Char[] { ',' });

            if (argSplit.Length > 0)
            {
                // Arguments read "frame" or "frame,play". Example: "3,play" shows frame 3 at once
                // and starts playback. The index must lie within m_FrameData, and non-numeric text
                // throws.
                m_FrameID = int.Parse(argSplit[0]);
            }

            if (argSplit.Length > 1 && argSplit[1] == "play")
            {
                m_Started = true;
            }
        }

        // Drawn immediately with the playback timer left as it is, so the next change may come
        // sooner than a full frame time.
        m_SpriteQuad.m_Transforms.m_OffsetPosition.x = -m_FrameData[m_FrameID].m_Offset.x;
        m_SpriteQuad.m_Transforms.m_OffsetPosition.y = -m_FrameData[m_FrameID].m_Offset.y;

        m_SpriteQuad.UpdateResource(m_FrameData[m_FrameID].m_Resource);
    }
    //---------------------------------------------------------------------------------------------
    public void Pause(string _arguments)
    {
        _arguments = _arguments.ToLower();

        // "enable" pauses and "disable" resumes; any other text changes nothing.
        if (_arguments == "enable") 
        {
            m_Started = false;
        }
        else if (_arguments == "disable")
        {
            m_Started = true;
        }
    }
    //---------------------------------------------------------------------------------------------
    private void Update()
    {
        if (m_Initialised == true && m_Started == true)
        {
            // Uses the render frame time, so playback speed does not follow the fixed step; a zero
            // m_FrameTime changes frames every rendered frame.
            m_InternalTimer -= Time.deltaTime;

            if (m_InternalTimer <= 0.0f)
            {
                m_InternalTimer = m_FrameTime;

                // The index is raised before drawing: after Play or a reset on enable frame zero is
                // drawn one frame time later; a first start shows the quad's own image until then
                // and goes on to frame one.
                m_FrameID++;

                if (m_FrameID >= m_ActualFrameCount)
                {
                    if (m_Loop == true)
                    {
                        m_FrameID = 0;
                    }
                    else
                    {
                        Util.ProcessMessages(ref m_OnFinishMessages);

                        // Example after Play with three frames, not looping: frames 0, 1 and 2 are
                        // shown. The step to 3 fires the finish messages, clamps back to 2 and
                        // stops, so the messages fire one frame time after the last frame appears.
                        m_FrameID   = m_ActualFrameCount - 1;
                        m_Started   = false;
                    }
                }

                m_SpriteQuad.m_Transforms.m_OffsetPosition.x = -m_FrameData[m_FrameID].m_Offset.x;
                m_SpriteQuad.m_Transforms.m_OffsetPosition.y = -m_FrameData[m_FrameID].m_Offset.y;
                
                m_SpriteQuad.UpdateResource(m_FrameData[m_FrameID].m_Resource);
            }
        }
    }
    //---------------------------------------------------------------------------------------------
    private void FixedUpdate () 
    {
        if (m_Initialised == false)
        {
            // x and w of the quad's own trim position form the reference that each frame's offset
            // is measured from.
            m_OriginalPosition.x = m_SpriteQuad.m_InternalQuadData.m_AtlasData.m_MetaData.m_TrimPosition.x;
            m_OriginalPosition.y = m_SpriteQuad.m_InternalQuadData.m_AtlasData.m_MetaData.m_TrimPosition.w;

            // The count is taken once, so frames added later are never played.
            m_ActualFrameCount = m_FrameData.Count;

            for (int f = 0; f < m_ActualFrameCount; f++)
            {
                m_FrameData[f].m_ImageData = fenrolio.CAtlasManager.Instance.Get(m_FrameData[f].m_Resource, false);

                // Example: reference x 4 and frame trim x 10 give an offset of -6, which Update
                // negates to shift the quad by 6.
                m_FrameData[f].m_Offset.x = m_OriginalPosition.x - m_FrameData[f].m_ImageData.m_MetaData.m_TrimPosition.x;
                m_FrameData[f].m_Offset.y = m_OriginalPosition.y - m_FrameData[f].m_ImageData.m_MetaData.m_TrimPosition.w;
            }

            m_Initialised = true;
        }
    }
}
