/*
 * Keeps a pool of 99 ball objects, named Ball_1 to Ball_99, which CBallManager.AddBall takes by
 * index. Start publishes the instance, and the first FixedUpdate fills the pool. The flag is set
 * even without a prefab, so there is no later retry.
 */
using System.Collections.Generic;
using UnityEngine;

public class CBallObjects : MonoBehaviour
{
	private static CBallObjects m_Instance = null;
	public static CBallObjects Instance
	{
		get { return m_Instance; }
	}

	public GameObject m_BallPrefab;

	private bool m_Initialised;

	public List<GameObject> m_Balls = new List<GameObject>();

	private void Start()
	{
		m_Instance = this;
	}

	private void FixedUpdate()
	{
		if (m_Initialised == false)
		{
			if (m_BallPrefab != null)
			{
				m_Balls.Clear();
				for (int i = 0; i < 99; i++)
				{
					GameObject _tempObj = (GameObject)Instantiate(m_BallPrefab, Vector3.zero, Quaternion.identity);
					_tempObj.name = "Ball_" + (i + 1);
					m_Balls.Add(_tempObj);
				}
			}

			m_Initialised = true;
		}
	}
}
