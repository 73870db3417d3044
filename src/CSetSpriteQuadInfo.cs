/*
 * On Reset, writes set values into every listed sprite quad: world position, rotation, scale
 * override and alpha, each behind its own flag. It then calls each quad's
 * UpdateObjectFromInspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSetSpriteQuadInfo : MonoBehaviour
{
    public float                                m_Rotation          = 0.0f;

    public List<CSpriteQuad>                    m_QuadList          = new List<CSpriteQuad>();

    public bool                                 m_SetTransformPos   = true;
    public Vector3                              m_Position          = Vector3.zero;

    public bool                                 m_ResetRotation     = true;

    public bool                                 m_ResetScale        = true;
    public float                                m_Scale             = 1.0f;

    public bool                                 m_ResetAlpha        = true;
    public float                                m_Alpha             = 1.0f;
//-------------------------------------------------------------------------------------------------
    public void Reset(string _arguments)
    {
        if (m_QuadList.Count == 0)
        {
            return;
        }

        // Every entry must be non-null. All quads receive the same position, so they end up
        // stacked at m_Position.
        for (int q = 0; q < m_QuadList.Count; q++)
        {
            if (m_SetTransformPos == true)
            {
                m_QuadList[q].gameObject.transform.position = m_Position;
            }

            if (m_ResetRotation == true)
            {
                // Rotation and scale go into the quad's m_Transforms settings rather than its game
                // object's transform, unlike the position above.
                m_QuadList[q].m_Transforms.m_Rotation = m_Rotation;
            }

            if (m_ResetScale == true)
            {
                m_QuadList[q].m_Transforms.m_ScaleOverride = m_Scale;
            }

            if (m_ResetAlpha == true)
            {
                m_QuadList[q].SetAlpha(m_Alpha);    
            }

            m_QuadList[q].UpdateObjectFromInspector();
        }
    }
}
