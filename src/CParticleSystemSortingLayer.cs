/*
 * Sets the assigned particle system's renderer sorting layer once, at Start.
 */
using UnityEngine;

public class CParticleSystemSortingLayer : MonoBehaviour
{
	public ParticleSystem m_System = null;
	public string m_SortingLayer = string.Empty;
	
	void Start()
	{
		m_System.GetComponent<Renderer>().sortingLayerName = m_SortingLayer;
	}
}
