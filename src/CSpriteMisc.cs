/*
 * Serializable group of sprite options: uniqueness and transform-display flags, parent object,
 * texture, file name and sorting layer.
 */
using UnityEngine;
using System;

[Serializable]
public class CSpriteMisc
{
    public bool m_IsQuadUnique = false;
    public GameObject m_Parent = null;
    public Texture2D m_Texture = null;
    public bool m_ShowTransformComp = true;
    public string m_Filename = String.Empty;
    public string m_SortingLayer = "Default";
}
