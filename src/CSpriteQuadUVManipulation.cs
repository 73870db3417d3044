/*
 * Scrolls the UVs of another sprite quad over time, using one curve for the U offset and one for
 * the V offset. Reset, and Start or OnEnable when enabled, only raise a start flag. The next
 * FixedUpdate then reads the curve lengths, sets the timers to the start or the end, and restarts
 * from m_StartUV. Play starts playback at once, forwards or, with "back", from the end. On each
 * step both timers advance and then wrap or clamp, and the shifted UV window is pushed into the
 * quad and its mesh rebuilt; once both axes have clamped, the finish messages run and playback
 * stops.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A component that manipulates quad UVs. For special effects.
/// The two animation curves allow for us to input a low n list of points that determines
/// How a CSpriteQuad changes its UVs with respect to time.
/// </summary>
public class CSpriteQuadUVManipulation : MonoBehaviour
{
  public CSpriteQuad m_Quad = null;
  public AnimationCurve m_UAnimate = new AnimationCurve();
  public AnimationCurve m_VAnimate = new AnimationCurve();

  public bool m_Loop = false;
  public bool m_RunOnCreate = false;
  public bool m_RunOnEnable = false;
  public bool m_PlayBackwards = false;

  public float m_Speed = 1.0f;
  public float m_Scale = 1.0f;

  public Vector4 m_StartUV = new Vector4(0.0f, 0.0f, 1.0f, 1.0f);
  private Vector4 m_UV = new Vector4(0.0f, 0.0f, 1.0f, 1.0f);

  public List<ComponentMessenger.MessageData> m_OnFinishedMessages = new List<ComponentMessenger.MessageData>();

  /// <summary>
  /// Largest key time of each curve; GetMaxTime only ever raises these values and never sets them
  /// back to zero.
  /// </summary>
  private float m_MaxHorizontalTime = 0.0f;
  private float m_MaxVerticalTime = 0.0f;

  private float m_TimerThroughHorizontalAnim = 0.0f;
  private float m_TimerThroughVerticalAnim = 0.0f;

  private bool m_AnimStarted = false;


  #region Start/GetMaxTime/Reset
  void Start() {
    if (m_RunOnCreate == true) {
      Reset(string.Empty);
    }
  }

  void OnEnable() {
    if (m_RunOnEnable == true) {
      Reset(string.Empty);
    }
  }

  /// <summary>
  /// Scans every key and keeps the latest time. A curve with no keys leaves its maximum at zero, so
  /// a non-looping run marks that axis finished on its first step.
  /// </summary>
  void GetMaxTime() {
    for (int nn = 0; nn < m_UAnimate.keys.Length; ++nn) {
      if (m_UAnimate[nn].time >= m_MaxHorizontalTime) {
        m_MaxHorizontalTime = m_UAnimate[nn].time;
      }
    }

    for (int nn = 0; nn < m_VAnimate.keys.Length; ++nn) {
      if (m_VAnimate[nn].time >= m_MaxVerticalTime) {
        m_MaxVerticalTime = m_VAnimate[nn].time;
      }
    }

    m_UV = m_StartUV;
  }

  /// <summary>
  /// Only rewinds the UV and flags a restart; the next FixedUpdate sets the timers and starts
  /// playing. The argument is ignored.
  /// </summary>
  public void Reset(string _arguments) {
    m_UV = m_StartUV;
    m_RunOnCreate = true;
  }
  #endregion

  #region Play/Pause
  /// <summary>
  /// The argument is lowercased first. "reset" makes the next FixedUpdate restart from the
  /// beginning, "back" starts from the end and plays backwards, and anything else continues from
  /// the current timers.
  /// </summary>
  public void Play(string _arguments) {
    m_PlayBackwards = false;

    GetMaxTime();

    _arguments = _arguments.ToLower();

    if (_arguments == "reset") {
      Reset(string.Empty);
    }

    if (_arguments == "back") {
      m_TimerThroughHorizontalAnim = m_MaxHorizontalTime;
      m_TimerThroughVerticalAnim = m_MaxVerticalTime;
      m_PlayBackwards = true;
    }
    m_AnimStarted = true;
  }

  public void Pause(string _arguments) {
    m_AnimStarted = false;
  }
  #endregion

  #region FixedUpdate
  void FixedUpdate() {
    if (m_RunOnCreate == true) {
      GetMaxTime();
      m_AnimStarted = true;
      m_RunOnCreate = false;

      if (m_PlayBackwards == false) {
        m_TimerThroughHorizontalAnim = 0.0f;
        m_TimerThroughVerticalAnim = 0.0f;
      } else {
        m_TimerThroughHorizontalAnim = m_MaxHorizontalTime;
        m_TimerThroughVerticalAnim = m_MaxVerticalTime;
      }

      m_UV = m_StartUV;
    }

    if (m_AnimStarted == true) {
      bool _hanimfinished = false;
      bool _vanimfinished = false;

      if (m_PlayBackwards == false) {
        m_TimerThroughHorizontalAnim += Time.deltaTime * m_Speed;
        // A looping axis wraps to zero. Otherwise it clamps at its end and is flagged finished
        // again on every later step, so the messages wait until both axes are done.
        if (m_TimerThroughHorizontalAnim >= m_MaxHorizontalTime) {
          if (m_Loop == true) {
            m_TimerThroughHorizontalAnim = 0.0f;
          } else {
            _hanimfinished = true;
            m_TimerThroughHorizontalAnim = m_MaxHorizontalTime;
          }
        }

        m_TimerThroughVerticalAnim += Time.deltaTime * m_Speed;
        if (m_TimerThroughVerticalAnim >= m_MaxVerticalTime) {
          if (m_Loop == true) {
            m_TimerThroughVerticalAnim = 0.0f;
          } else {
            _vanimfinished = true;
            m_TimerThroughVerticalAnim = m_MaxVerticalTime;
          }
        }
      } else {
        m_TimerThroughHorizontalAnim -= Time.deltaTime * m_Speed;
        if (m_TimerThroughHorizontalAnim <= 0.0f) {
          if (m_Loop == true) {
            m_TimerThroughHorizontalAnim = m_MaxHorizontalTime;
          } else {
            _hanimfinished = true;
            m_TimerThroughHorizontalAnim = 0.0f;
          }
        }

        m_TimerThroughVerticalAnim -= Time.deltaTime * m_Speed;
        if (m_TimerThroughVerticalAnim <= 0.0f) {
          if (m_Loop == true) {
            m_TimerThroughVerticalAnim = m_MaxVerticalTime;
          } else {
            _vanimfinished = true;
            m_TimerThroughVerticalAnim = 0.0f;
          }
        }
      }

      // Process Messages...
      if (_hanimfinished == true && _vanimfinished == true) {
        Util.ProcessMessages(ref m_OnFinishedMessages);
        m_AnimStarted = false;
      }

      // The same U value shifts both x and z, and the same V value shifts both y and w, so the
      // window moves without resizing: start (0, 0, 1, 1), a U curve value of 0.25 and scale 2
      // give (0.5, 0, 1.5, 1).
      float _uvalue = m_UAnimate.Evaluate(m_TimerThroughHorizontalAnim) * m_Scale;
      float _vvalue = m_VAnimate.Evaluate(m_TimerThroughVerticalAnim) * m_Scale;

      m_UV.x = m_StartUV.x + _uvalue;
      m_UV.y = m_StartUV.y + _vvalue;
      m_UV.z = m_StartUV.z + _uvalue;
      m_UV.w = m_StartUV.w + _vvalue;

      // Set them in the quad...
      if (m_Quad.m_InternalQuadData != null) {
        m_Quad.m_InternalQuadData.SetUV(0, m_UV.x, m_UV.y, m_UV.z, m_UV.w);
        m_Quad.m_InternalQuadData.RebuildMesh(false, true);
      }
    }
  }
  #endregion
}
