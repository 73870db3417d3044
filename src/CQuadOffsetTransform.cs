/*
 * Places one sprite quad's object at an offset from another quad's object, with the offset turned
 * by the source's z rotation plus m_RotationOffset. Update forwards to FixedUpdate only in the
 * editor outside play mode, so the placement also follows edits there. The first tick only waits
 * for the source quad's game object to exist. Later ticks move either the destination quad's
 * object or, with m_ModifyCurrentTransform set, this component's own transform.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CQuadOffsetTransform : MonoBehaviour
{
    public CSpriteQuad           m_SourceQuad               = null;
    public CSpriteQuad           m_DestinationQuad          = null;
    public Vector2               m_OffsetDistance           = Vector2.zero;
    public bool                  m_MatchRotation            = false;
    public bool                  m_ModifyCurrentTransform   = false;
    public float                 m_RotationOffset           = 0.0f;
    private Vector3              m_Angle                    = Vector3.zero;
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
            if (m_SourceQuad != null && m_SourceQuad.m_InternalQuadData != null && m_SourceQuad.m_InternalQuadData.m_GameObject != null)
            {
                m_Initialised = true;
            }
        }
        else
        {
            Vector3 angle     = m_SourceQuad.m_InternalQuadData.m_GameObject.transform.rotation.eulerAngles;

            angle.z          += m_RotationOffset;

            // The Vector2 becomes a Vector3 with z zero before the turn about z, so the placed
            // object keeps the source's depth. Example: offset (1, 0), source z 80 and
            // m_RotationOffset 10 give (0, 1).
            this.m_Position   = Quaternion.Euler(0.0f, 0.0f, angle.z) * m_OffsetDistance;
        
            // The destination must be set even when this object's own transform is the one moved;
            // without it nothing is placed.
            if (m_DestinationQuad != null)
            {
                if (m_ModifyCurrentTransform == false)
                {
                    if (m_DestinationQuad.m_InternalQuadData.m_GameObject != null)
                    {
                        m_DestinationQuad.m_InternalQuadData.m_GameObject.transform.position = m_SourceQuad.m_InternalQuadData.m_GameObject.transform.position + m_Position;

                        if (m_MatchRotation == true)
                        {
                            // Only z is ever written to m_Angle, so x and y stay zero and the
                            // placed object carries no rotation about those axes.
                            this.m_Angle.z = angle.z;

                            m_DestinationQuad.m_InternalQuadData.m_GameObject.transform.rotation = Quaternion.Euler(this.m_Angle);
                        }
                        else
                        {
                            // Without matching, the destination's rotation angle gets just the
                            // fixed offset, not the source's angle.
                            m_DestinationQuad.m_InternalQuadData.m_RotationAngle = m_RotationOffset;
                        }
                    }
                }
                else
                {
                    transform.position = m_SourceQuad.m_InternalQuadData.m_GameObject.transform.position + m_Position;

                    if (m_MatchRotation == true)
                    {
                        m_Angle.z = angle.z;

                        transform.rotation = Quaternion.Euler(this.m_Angle);
                    }
                }
            }
        }
	}
}
