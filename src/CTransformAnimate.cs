/*
 * Moves an object's local position along two curves, one for x and one for y, added to the
 * position recorded at Start. Play first checks every enabled rule by calling its named method
 * through reflection and stops on a false result. It then prepares the direction and message
 * options and raises the start flag through Reset. FixedUpdate counts down the start delay, then
 * starts playback with the timers at m_TimeOffset, or at the curve ends when playing backwards.
 * Each step it advances both timers and writes the new position, and a finished non-looping run
 * sends the finish messages and sets IsFinished.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// Animates a transform with the provided curves.
/// These animation curves are split into a horizontal (x) and vertical (y) axis.
/// You can animate: Enable/Disable an object,
/// Move positions x and y axies (depending on how the curves are animated)
/// Random nice little effects for menu transitions etc.
/// </summary>
public class CTransformAnimate : MonoBehaviour
{

  public GameObject m_Object;

  public AnimationCurve m_VerticalAnimate = new AnimationCurve();
  public AnimationCurve m_HorizontalAnimate = new AnimationCurve();

  public bool m_Loop = false;
  public bool m_EnableMessages = true;
  public bool m_RunOnCreate = false;
  public bool m_PlayBackwards = false;

  public float m_TimeOffset = 0.0f;
  public float m_TimeTillStart = 0.0f;
  public float m_Speed = 1.0f;
  public float m_Scale = 1.0f;

  public List<ComponentMessenger.MessageData> m_Rules = new List<ComponentMessenger.MessageData>();
  public List<ComponentMessenger.MessageData> m_OnFinishedAnim = new List<ComponentMessenger.MessageData>();

  private float m_MaxHorizontalTime = 0.0f;
  private float m_MaxVerticalTime = 0.0f;

  private float m_TimerThroughHorizontalAnim = 0.0f;
  private float m_TimerThroughVerticalAnim = 0.0f;

  private Vector3 m_Transform = Vector3.zero;
  /// <summary>
  /// Local position captured in Start; every animated position is this value plus the scaled curve
  /// values.
  /// </summary>
  private Vector3 m_OriginalTransform = Vector3.zero;
  private bool m_AnimStarted = false;
  /// <summary>
  /// Start-delay countdown, reloaded from m_TimeTillStart by Start and Play and decremented on
  /// every step.
  /// </summary>
  private float m_InternalTimer = 0.0f;
  /// <summary>
  /// Begins true, so nothing plays until m_RunOnCreate at Start, Reset or Play clears it.
  /// </summary>
  private bool m_Finished = true;

  public bool IsFinished { get { return m_Finished; } }


  #region Start/GetMaxTime/Reset
  void Start() {
    if (m_Object == null) {
      m_Object = gameObject;
    }
    m_OriginalTransform = m_Object.transform.localPosition;
    m_InternalTimer = m_TimeTillStart;

    if (m_RunOnCreate == true) {
      m_Finished = false;
    }
  }

  /// <summary>
  /// Keeps the largest key time of each curve, only ever raising the stored maximum, and moves both
  /// timers to m_TimeOffset.
  /// </summary>
  void GetMaxTime() {
    for (int nn = 0; nn < m_HorizontalAnimate.keys.Length; ++nn) {
      if (m_HorizontalAnimate[nn].time >= m_MaxHorizontalTime) {
        m_MaxHorizontalTime = m_HorizontalAnimate[nn].time;
      }
    }

    for (int nn = 0; nn < m_VerticalAnimate.keys.Length; ++nn) {
      if (m_VerticalAnimate[nn].time >= m_MaxVerticalTime) {
        m_MaxVerticalTime = m_VerticalAnimate[nn].time;
      }
    }

    m_TimerThroughHorizontalAnim = m_TimeOffset;
    m_TimerThroughVerticalAnim = m_TimeOffset;
  }

  /// <summary>
  /// Starts nothing itself; it raises the start flag that FixedUpdate acts on once the delay has
  /// run out.
  /// </summary>
  public void Reset(string _arguments) {
    m_RunOnCreate = true;

    m_Finished = false;
  }

  public void SetScale(string _arguments) {
    // Parsed with the invariant culture, so "1.5" works under any locale; non-numeric text throws.
    m_Scale = float.Parse(_arguments, CultureInfo.InvariantCulture);
  }

  public void Play(string _arguments) {
    // Do a pre-check to see if we can play the animation...
    if (m_Rules.Count > 0) {
      for (int nn = 0; nn < m_Rules.Count; ++nn) {
        if (m_Rules[nn].m_Script != null && m_Rules[nn].m_Enabled == true) {
          var _methodInfo = m_Rules[nn].m_Script.GetType().GetMethod(m_Rules[nn].m_Method);
          var _result = _methodInfo.Invoke(m_Rules[nn].m_Script, null);

          if ((bool)_result == false) {
            return;
          }
        }
      }
    }

    _arguments = _arguments.ToLower();

    GetMaxTime();
    // The timers set here are replaced in FixedUpdate when playback actually starts: with
    // m_TimeOffset when playing forwards, with the curve ends when playing backwards.
    m_TimerThroughHorizontalAnim = 0.0f;
    m_TimerThroughVerticalAnim = 0.0f;
    m_InternalTimer = m_TimeTillStart;
    m_AnimStarted = false;
    m_PlayBackwards = false;
    m_EnableMessages = true;

    // "disablemessages" suppresses the finish messages for this run, and "back" plays from the end
    // towards zero.
    if (_arguments.Equals("disablemessages")) {
      m_EnableMessages = false;
    }

    if (_arguments == "back") {
      m_TimerThroughHorizontalAnim = m_MaxHorizontalTime;
      m_TimerThroughVerticalAnim = m_MaxVerticalTime;
      m_PlayBackwards = true;
    }

    Reset(_arguments);
  }
  #endregion

  #region FixedUpdate
  void FixedUpdate() {
    m_InternalTimer -= Time.deltaTime;

    if (m_RunOnCreate == true && m_InternalTimer <= 0.0f) {
      m_InternalTimer = 0.0f;
      if (m_Finished == false) {
        GetMaxTime();
        m_AnimStarted = true;
        m_RunOnCreate = false;
        m_Finished = false;

        if (m_PlayBackwards == false) {
          m_TimerThroughHorizontalAnim = m_TimeOffset;
          m_TimerThroughVerticalAnim = m_TimeOffset;
        } else {
          m_TimerThroughHorizontalAnim = m_MaxHorizontalTime;
          m_TimerThroughVerticalAnim = m_MaxVerticalTime;
        }
      }
    }

    if (m_AnimStarted == true) {

      if (m_PlayBackwards == false) {
        m_TimerThroughHorizontalAnim += Time.deltaTime * m_Speed;
        if (m_TimerThroughHorizontalAnim >= m_MaxHorizontalTime) {
          m_TimerThroughHorizontalAnim = m_MaxHorizontalTime;
        }

        m_TimerThroughVerticalAnim += Time.deltaTime * m_Speed;
        if (m_TimerThroughVerticalAnim >= m_MaxVerticalTime) {
          m_TimerThroughVerticalAnim = m_MaxVerticalTime;
        }

        // The exact float comparison holds because both timers are clamped to their maxima by
        // assignment. A looping run sends the messages on every lap and restarts at zero, not at
        // m_TimeOffset.
        if (m_TimerThroughHorizontalAnim == m_MaxHorizontalTime && m_TimerThroughVerticalAnim == m_MaxVerticalTime) {
          if (m_Loop == false) {
            if (m_EnableMessages == true) {
              Util.ProcessMessages(ref m_OnFinishedAnim);
            }
            m_AnimStarted = false;
            m_Finished = true;
          } else {
            if (m_EnableMessages == true) {
              Util.ProcessMessages(ref m_OnFinishedAnim);
            }

            m_TimerThroughHorizontalAnim = 0.0f;
            m_TimerThroughVerticalAnim = 0.0f;
          }
        }
      } else {
        m_TimerThroughHorizontalAnim -= Time.deltaTime * m_Speed;
        if (m_TimerThroughHorizontalAnim <= 0.0f) {
          if (m_Loop == true) {
            m_TimerThroughHorizontalAnim = m_MaxHorizontalTime;
          } else {
            m_TimerThroughHorizontalAnim = 0.0f;
          }
        }

        m_TimerThroughVerticalAnim -= Time.deltaTime * m_Speed;
        if (m_TimerThroughVerticalAnim <= 0.0f) {
          if (m_Loop == true) {
            m_TimerThroughVerticalAnim = m_MaxVerticalTime;
          } else {
            m_TimerThroughVerticalAnim = 0.0f;
          }
        }

        // When playing backwards, a looping run wraps to the end and never sends the finish
        // messages.
        if (m_TimerThroughHorizontalAnim == 0.0f && m_TimerThroughVerticalAnim == 0.0f && m_Loop == false) {
          if (m_EnableMessages == true) {
            Util.ProcessMessages(ref m_OnFinishedAnim);
          }
          m_AnimStarted = false;
          m_Finished = true;
        }
      }

      // Example: original (1, 2, 0), a horizontal value of 0.5, a vertical value of -1 and scale 2
      // give a local position of (2, 0, 0); z always stays at the original z.
      m_Transform.x = m_HorizontalAnimate.Evaluate(m_TimerThroughHorizontalAnim) * m_Scale;
      m_Transform.y = m_VerticalAnimate.Evaluate(m_TimerThroughVerticalAnim) * m_Scale;
      m_Transform.z = 0.0f;

      m_Object.transform.localPosition = m_OriginalTransform + m_Transform;
    }
  }
  #endregion
}
