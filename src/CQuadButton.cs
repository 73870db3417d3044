using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Button data of a CSpriteQuad: its type, click area offset and the messages a click sends.
/// CSpriteQuad decides when a touch clicks it; Click decides whether the button takes it.
/// </summary>
[System.Serializable]
public class CQuadButton
{
  public _ButtonType m_ButtonType = _ButtonType.None;
  public Vector3 m_ClickOffset = Vector3.zero;
  public bool m_OnRelease = false;
  public float m_DisableClickTimer = 0.0f;
  public List<ComponentMessenger.MessageData> m_ClickMessages = new List<ComponentMessenger.MessageData>();

  [HideInInspector]
  public CSpriteQuad m_Quad = null;

  /// <summary>
  /// Sends the click messages, with the quad as the sending component. Refused while the disable
  /// timer runs, for None and UIBlocker buttons, and for a DoubleClick button on a single click.
  /// </summary>
  public bool Click(bool _doubleClicked) {
    if (m_DisableClickTimer > 0.0f || m_ButtonType == _ButtonType.None || m_ButtonType == _ButtonType.UIBlocker) {
      return false;
    }

    if (m_ButtonType == _ButtonType.DoubleClick && _doubleClicked == false) {
      return false;
    }

    Util.ProcessMessages(m_Quad, ref m_ClickMessages);
    return true;
  }

  /// <summary>
  /// Called each fixed step by the quad; the disable timer is counted down there, so nothing is
  /// left to do here.
  /// </summary>
  public void FixedUpdate(float _deltaTime) {
  }
}
