/*
 * Pins this object's world position to m_Position on every fixed step, and on ProcessMessages
 * moves m_Object to that same position once.
 */
using UnityEngine;

public class CSetTransform : MonoBehaviour
{
    public GameObject m_Object = null;

    public Vector3 m_Position = Vector3.zero;
//---------------------------------------------------------------------------------------------
    public void ProcessMessages(string _arguments)
    {
        if (m_Object != null)
        {
            m_Object.transform.position = m_Position;
        }
    }
    //---------------------------------------------------------------------------------------------
    void FixedUpdate()
    {
        transform.position = m_Position;
    }
}
