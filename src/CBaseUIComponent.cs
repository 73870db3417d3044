/*
 * Base behaviour for UI parts that holds a public focus flag.
 */
using UnityEngine;

public class CBaseUIComponent : MonoBehaviour
{
    public bool m_IsFocus = false;
}
