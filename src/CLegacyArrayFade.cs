using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fades the alpha of a list of sprite quads out ("off") or in ("on") over m_Time seconds.
/// </summary>
public class CLegacyArrayFade : MonoBehaviour
{
	public List<CSpriteQuad> m_Quads = new List<CSpriteQuad>();
	public float m_Time = 1.0f;

	private float m_Alpha = 1.0f;
	private float m_Target = 1.0f;

	/// <summary>
	/// "off" fades to 0, "on" fades to 1; any other argument is ignored.
	/// </summary>
	public void Fade( string _arguments )
	{
		if( _arguments == "off" )
		{
			m_Target = 0.0f;
		}
		else if( _arguments == "on" )
		{
			m_Target = 1.0f;
		}
	}

	void FixedUpdate()
	{
		if( m_Alpha == m_Target )
		{
			return;
		}

		// A time of zero or less jumps straight to the target.
		float step = m_Time > 0.0f ? Time.deltaTime / m_Time : 1.0f;
		m_Alpha = m_Target > m_Alpha ? Mathf.Min( m_Alpha + step, m_Target ) : Mathf.Max( m_Alpha - step, m_Target );

		int count = m_Quads.Count;
		for( int i = 0; i < count; ++i )
		{
			if( m_Quads[i] != null )
			{
				m_Quads[i].SetAlpha( m_Alpha );
			}
		}
	}
}
