/*
 * Moves an object along a path built from keyed scene objects. Start samples each node object's
 * position once into three per-axis AnimationCurves keyed by that node's time, then marks the
 * component ready. FixedUpdate advances an internal clock by scaled time, evaluates the curves
 * into CalculatedPoint and moves m_ObjectToMove there. Node objects moved after Start do not
 * change the path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CLinearGraphComponent : MonoBehaviour {

	[Serializable]
	public class CKeyData
	{
		public float m_Time;
		public GameObject m_Object;
	}

	public List<CLinearGraphComponent.CKeyData> m_NodeKeyData = new List<CLinearGraphComponent.CKeyData>();

	public enum _Type
	{
		Linear,
		Spline
	}
	public CLinearGraphComponent._Type m_Type = CLinearGraphComponent._Type.Linear;
	public GameObject m_ObjectToMove = null;
	public bool m_Loopable = true;

	private AnimationCurve m_XCurve = new AnimationCurve();
	private AnimationCurve m_YCurve = new AnimationCurve();
	private AnimationCurve m_ZCurve = new AnimationCurve();

	private bool m_Initialised = false;
	private Vector4 m_CalculatedPoint = Vector4.zero;
	private float m_InternalTime = 0.0f;
	private float m_MaxTime = 0.0f;

	public float m_SpeedMultiplier = 1.0f;

	public Vector4 CalculatedPoint
	{
		get{ return m_CalculatedPoint; }
	}

	void Start()
	{
		// Starts at zero, so negative key times never raise it; nodes without an object still
		// count toward it.
		m_MaxTime = 0.0f;

		for ( int i = 0; i < m_NodeKeyData.Count; i ++ )
		{
			if ( m_NodeKeyData[i].m_Object != null )
			{
				m_XCurve.AddKey( new Keyframe( m_NodeKeyData[i].m_Time, m_NodeKeyData[i].m_Object.transform.position.x ) );
				m_YCurve.AddKey( new Keyframe( m_NodeKeyData[i].m_Time, m_NodeKeyData[i].m_Object.transform.position.y ) );
				m_ZCurve.AddKey( new Keyframe( m_NodeKeyData[i].m_Time, m_NodeKeyData[i].m_Object.transform.position.z ) );

				m_XCurve.keys[0].tangentMode = 0;
				m_XCurve.keys[0].inTangent = 0.0f;
				m_XCurve.keys[0].outTangent = 0.0f;

				m_YCurve.keys[0].tangentMode = 0;
				m_YCurve.keys[0].inTangent = 0.0f;
				m_YCurve.keys[0].outTangent = 0.0f;

				m_ZCurve.keys[0].tangentMode = 0;
				m_ZCurve.keys[0].inTangent = 0.0f;
				m_ZCurve.keys[0].outTangent = 0.0f;
			}

			// Find largest time frame
			if ( m_NodeKeyData[i].m_Time >= m_MaxTime )
			{
				m_MaxTime = m_NodeKeyData[i].m_Time;
			}
		}
		
		m_Initialised = true;
	}

	void FixedUpdate()
	{
		if ( m_Initialised )
		{
			m_InternalTime += Time.deltaTime * m_SpeedMultiplier;
			// With keys at 0 and 2 and a multiplier of 1, once the clock passes 2 a looping path
			// jumps back to the key at time 0, while a non-looping one stays at time 2.
			if ( m_InternalTime >= m_MaxTime )
			{
				if ( m_Loopable )
				{
					m_InternalTime = 0.0f;
				}
				else
				{
					m_InternalTime = m_MaxTime;
				}
			}

			m_CalculatedPoint.x = m_XCurve.Evaluate( m_InternalTime );
			m_CalculatedPoint.y = m_YCurve.Evaluate( m_InternalTime );
			m_CalculatedPoint.z = m_ZCurve.Evaluate( m_InternalTime );

			if ( m_ObjectToMove != null )
			{
				// The Vector4 converts to a Vector3 and drops w, which is never set and stays
				// zero.
				m_ObjectToMove.transform.position = m_CalculatedPoint;
			}
		}
	}
}
