/*
 * Serializable holder for two four-component vectors, an override and a padding, both zero by
 * default.
 */
using UnityEngine;
using System;

[Serializable]
public class CSpriteUVSettings
{
    public Vector4 m_Override = Vector4.zero;
    public Vector4 m_Padding = Vector4.zero;
}
