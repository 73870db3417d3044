/*
 * Holds three CSpriteQuad references set in the inspector, with no logic of its own.
 */
using UnityEngine;

public class CGenericRateMe : MonoBehaviour {

	public CSpriteQuad m_Background;
	public CSpriteQuad m_Panel;
	public CSpriteQuad m_Close;
}
