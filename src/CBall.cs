/*
 * Moves one pooled ball around inside a circular drum and sets up its sprites. Once the manager
 * sets m_State to InPlay, FixedUpdate adds gravity to m_Direction and moves the ball by it.
 * Whenever the ball reaches m_Manager.m_Radius from m_Manager.m_Center, it bounces back.
 * UpdateZOverride picks the ball and number images and stacks the four sprite layers, and SetAlpha
 * fades all four layers together.
 */
using System.Collections.Generic;
using UnityEngine;

public class CBall : MonoBehaviour
{
	public enum _State
	{
		OffScreen = 0,
		Spawning = 1,
		FallingAtStart = 2,
		InPlay = 3,
		Selected = 4,
		InTube = 5,
		Hidden = 6,
	}

	public _State m_State;

	public CSpriteQuad m_Shadow;
	public CSpriteQuad m_Ball;
	public CSpriteQuad m_Number;
	public CSpriteQuad m_Highlight;

	public CBallManager m_Manager;

	public int m_ActualNumber;

	public Vector3 m_Direction = Vector3.zero;
	public Vector3 m_Position = Vector3.zero;

	public float m_Speed = 250f;

	public float m_Angle;

	private bool m_HaveWeSpawned;

	private Vector3 m_InternalDirection = Vector3.zero;
	public List<ComponentMessenger.MessageData> m_OnSpawnMessages = new List<ComponentMessenger.MessageData>();
	public List<ComponentMessenger.MessageData> m_OnDrawMessages = new List<ComponentMessenger.MessageData>();

	private Vector3 m_ManagerPos = Vector3.zero;

	/// <summary>
	/// AddBall places the ball before activating it, so the position read here is the spawn point.
	/// AddBall then overwrites Spawning with InPlay. The spawn messages run only on this
	/// component's first enable.
	/// </summary>
	private void OnEnable()
	{
		m_State = _State.Spawning;

		m_Position = gameObject.transform.position;

		m_Direction.x = Random.Range(-10f, 10f);

		if (m_HaveWeSpawned == false)
		{
			m_HaveWeSpawned = true;
			Util.ProcessMessages(ref m_OnSpawnMessages);
		}
	}

	private void FixedUpdate()
	{
		if (m_State == _State.InPlay)
		{
			// Velocity is in units per fixed step, not per second. With speed 250 and a 0.02 s
			// step, y drops by 5 each step until the clamp at -100.
			m_Direction.y -= (Time.deltaTime * m_Speed);
			m_Direction.y = Mathf.Clamp(m_Direction.y, -100f, 100f);

			transform.position += m_Direction;

			m_Angle += m_Direction.x;

			m_ManagerPos = m_Manager.m_Center.transform.position;

			Vector3 v = m_ManagerPos - (transform.position);
			float _dist = Vector3.Magnitude(v);
			m_InternalDirection = v.normalized;
			// m_InternalDirection points from the ball to the centre, so the snap below puts the
			// ball back on the rim on its own side. A slow fall is reversed and amplified, e.g.
			// -10 becomes +12 to +25. A fast one is reversed and damped, e.g. -20 becomes +16.
			if (_dist >= m_Manager.m_Radius)
			{
				float _currentX = Mathf.Abs(m_Direction.x);
				float _currentY = Mathf.Abs(m_Direction.y);
				if (_currentX < 1f)
				{
					m_Direction.x = m_InternalDirection.x * Random.Range(10f, 18f);
				}
				else
				{
					m_Direction.x = m_InternalDirection.x * Random.Range(0.5f, 1.15f);
				}

				if (_currentY < 12f)
				{
					m_Direction.y = -(m_Direction.y * Random.Range(1.2f, 2.5f));
				}
				else
				{
					m_Direction.y = -(m_Direction.y * 0.8f);
				}

				transform.position = m_ManagerPos - (m_InternalDirection * m_Manager.m_Radius);
			}

			if (m_Number != null)
			{
				if (m_Number.m_InternalQuadData != null)
				{
					if (m_Number.m_InternalQuadData.m_GameObject != null)
					{
						m_Number.m_InternalQuadData.m_GameObject.transform.rotation = Quaternion.Euler(0, 0, -m_Angle);
					}
				}
			}
		}
	}

	public void UpdateZOverride(int _ballId, float _base)
	{
		// For base 11, the shadow, ball, number and highlight get -11, -11.2, -11.4 and -11.6.
		// This 0.6 spread fits inside the one-unit gap between the bases AddBall gives successive
		// balls.
		_base = -_base;

		m_Shadow.m_Transforms.m_ZOrder = _base;
		m_Ball.m_Transforms.m_ZOrder = _base - 0.2f;
		m_Number.m_Transforms.m_ZOrder = _base - 0.4f;
		m_Highlight.m_Transforms.m_ZOrder = _base - 0.6f;

		// The branches are tested in order, so 10 falls in the first one. That gives 0–10 white,
		// 11–20 aqua and so on, up to 91–100 black. Ids outside 0–100 keep the current image.
		if (_ballId >= 0 && _ballId < 11)
		{
			m_Ball.UpdateResource("ball_white.png");
		}
		else if (_ballId >= 10 && _ballId < 21)
		{
			m_Ball.UpdateResource("ball_aqua.png");
		}
		else if (_ballId >= 20 && _ballId < 31)
		{
			m_Ball.UpdateResource("ball_purple.png");
		}
		else if (_ballId >= 30 && _ballId < 41)
		{
			m_Ball.UpdateResource("ball_green.png");
		}
		else if (_ballId >= 40 && _ballId < 51)
		{
			m_Ball.UpdateResource("ball_yellow.png");
		}
		else if (_ballId >= 50 && _ballId < 61)
		{
			m_Ball.UpdateResource("ball_blue.png");
		}
		else if (_ballId >= 60 && _ballId < 71)
		{
			m_Ball.UpdateResource("ball_red.png");
		}
		else if (_ballId >= 70 && _ballId < 81)
		{
			m_Ball.UpdateResource("ball_orange.png");
		}
		else if (_ballId >= 80 && _ballId < 91)
		{
			m_Ball.UpdateResource("ball_gray.png");
		}
		else if (_ballId >= 90 && _ballId <= 100)
		{
			m_Ball.UpdateResource("ball_black.png");
		}

		m_Number.UpdateResource("numbers/" + _ballId + ".png");
	}

	public void SetAlpha(float _alpha)
	{
		m_Shadow.SetAlpha(_alpha);
		m_Ball.SetAlpha(_alpha);
		m_Number.SetAlpha(_alpha);
		m_Highlight.SetAlpha(_alpha);
	}
}
