/*
 * Places a sprite quad on a circle around m_RadiusCenter by turning the m_Radius vector through
 * m_ActualAngle about z and writing the result into the quad's offset position. The first tick
 * that has a quad also picks a random scale, once. After that the placement is recomputed each
 * tick only while m_AutoUpdate is set.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class CRadiusOffset : MonoBehaviour
{
    public CSpriteQuad           m_Quad                     = null;
    public Vector3               m_RadiusCenter             = Vector3.zero;
    public Vector2               m_Radius                   = Vector2.zero;
    public float                 m_ActualAngle              = 0.0f;
    public Vector2               m_MinMaxSize               = Vector2.one;
    public bool                  m_AutoUpdate               = true;
    private Vector3              m_Position                 = Vector3.zero;
    private bool                 m_Initialised              = false;
//-------------------------------------------------------------------------------------------------
    void Update () 
    {
        if (Application.isEditor == true && Application.isPlaying == false)
        {
            FixedUpdate();
        }
    }
//-------------------------------------------------------------------------------------------------
	void FixedUpdate () 
    {
        if (m_Initialised == false)
        {
            if (m_Quad != null)
            {
                ForceUpdate();

                // Random.Range with floats includes both ends, so the scale lies in
                // [m_MinMaxSize.x, m_MinMaxSize.y]; it is chosen once, not per tick.
                m_Quad.m_Transforms.m_ScaleOverride = UnityEngine.Random.Range(m_MinMaxSize.x, m_MinMaxSize.y);

                m_Quad.UpdateObjectFromInspector();

                m_Initialised = true;
            }
        }
        else
        {
            if (m_AutoUpdate == true)
            {
                ForceUpdate();
            }
        }
	}
//-------------------------------------------------------------------------------------------------
    private void ForceUpdate()
    {
        // Example: m_Radius (2, 0) and m_ActualAngle 90 give (0, 2), which is then added to the
        // center.
        m_Position                          = Quaternion.Euler(0.0f, 0.0f, m_ActualAngle) * m_Radius;

        m_Quad.m_Transforms.m_OffsetPosition    = m_RadiusCenter + m_Position;

        m_Quad.UpdateObjectFromInspector();
    }
}
