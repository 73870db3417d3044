/*
 * Serializable transform settings for a sprite quad; components here write the offset, rotation
 * and scale override, then call UpdateObjectFromInspector.
 */
using UnityEngine;
using System;

[Serializable]
public class CSpriteTransforms
{
    public bool m_PositionAsPercentage = false;
    public bool m_SetAsActualSize = false;
    public Vector3 m_OffsetPosition = Vector3.zero;
    public float m_Rotation = 0.0f;
    public float m_ScaleOverride = 1.0f;
    public Vector2 m_AddToSize = Vector2.zero;
    public float m_ZOrder = 0.0f;
}
