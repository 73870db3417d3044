/*
 * Shared enums for when a message fires, how a button reacts and what a toggle does to an object.
 * Two serializable records pair a SystemLanguage with a resource name or with a list of
 * GameObjects.
 */
using System;
using UnityEngine;

/**
 * Trigger Message Type
 */
public enum _MessageType
{
    Multiple,
    Single
}

/**
 * Button Type
 */
public enum _ButtonType
{
    None,
    Single,
    Checked,
    Swipe,
    Draggable,
    RemoteClickOnly,
    UIBlocker,
    DoubleClick
}

/**
 * Function Toggle;
 */
public enum _ObjectFunction
{
    None,
    Enable,
    Disable,
    Delete,
    Variable
}

/**
 * Graphic resource for a language
 */

[Serializable]
public class CLocaleGraphicData
{
    public SystemLanguage m_Language = SystemLanguage.Unknown;
    public string m_Resource = string.Empty;
}

/**
 * Objects for a language
 */

[Serializable]
public class CLocaleObjectData
{
    public SystemLanguage m_Language = SystemLanguage.Unknown;
    /// <summary>
    /// The list starts empty rather than null, so objects can be added straight away.
    /// </summary>
    public System.Collections.Generic.List<UnityEngine.GameObject> m_Objects = new System.Collections.Generic.List<UnityEngine.GameObject>();
}
