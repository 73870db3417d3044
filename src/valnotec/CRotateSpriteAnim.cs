/*
 * Each UpdateQuad call turns a sprite quad to the base class's curve value times m_Scale, plus
 * m_AngleOffset. The angle goes through SetRotation or, when the vertex buffer is modified, into
 * the quad's rotation angle followed by a mesh rebuild.
 */
namespace valnotec
{
    using UnityEngine;
    //---------------------------------------------------------------------------------------------
    public class CRotateSpriteAnim : CBaseSpriteAnimComp
    {
        public float m_AngleOffset = 0.0f;
        private float m_Angle = 0.0f;
        //-----------------------------------------------------------------------------------------
        public override void UpdateQuad()
        {
            if (m_MaxTime > 0.0f && m_Finished == false)
            {
                m_Angle = m_AnimCurve.Evaluate(m_TimerThroughAnim) * m_Scale;

                if (m_ModifyVertexBuffer == false)
                {
                    m_Quad.SetRotation(m_Angle + m_AngleOffset);
                }
                else
                {
                    m_Quad.m_InternalQuadData.m_RotationAngle = m_Angle + m_AngleOffset;

                    m_Quad.m_InternalQuadData.RebuildMesh(false, true);
                }

                // Once the timer sits exactly on the last key time, the run is marked finished and
                // later calls change nothing. Example: curve 0.25, m_Scale 360 and offset 10 give
                // 100.
                if (m_TimerThroughAnim == m_MaxTime)
                {
                    m_Finished = true;
                }
            }
        }
    }
}
