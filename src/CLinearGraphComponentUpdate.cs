/*
 * Wraps a Graph.CLinear path for scripted playback: callers Clear, Add keyed points and Calculate
 * before Play switches to Animating. FixedUpdate feeds scaled time into the graph, which writes
 * the current point through a ref, and moves to Finished once the graph reports it.
 */
using UnityEngine;
using Graph;

public class CLinearGraphComponentUpdate : MonoBehaviour {

	public enum _State
	{
		Idle,
		Animating,
		Paused,
		Finished
	}
	public _State m_State = _State.Idle;
	public float m_SpeedMultiplier = 1.0f;
	private CLinear m_GraphData = new CLinear();
	private Vector4 m_CalculatedPoint = Vector4.zero;

	public Vector4 CalculatedPoint
	{
		get{ return m_CalculatedPoint; }
	}

	public void Clear()
	{
		m_GraphData.Clear();
	}

	public void Add( float _time, Vector4 _data )
	{
		m_GraphData.Add( _data, _time ); 
	}

	public void Calculate( bool _loopable, float _speed )
	{
		m_GraphData.CalculatePercentages();
		m_GraphData.Loopable = _loopable;
		m_SpeedMultiplier = _speed;
	}

	/// <summary>
	/// The argument string is not read.
	/// </summary>
	public void Play( string _arguments )
	{
		m_State = _State.Animating;
	}

	void FixedUpdate()
	{
		if ( m_State == _State.Animating )
		{
			m_GraphData.Update( Time.deltaTime * m_SpeedMultiplier, ref m_CalculatedPoint );

			if ( m_GraphData.Finished() )
			{
				m_State = _State.Finished;
			}
		}
	}
}
