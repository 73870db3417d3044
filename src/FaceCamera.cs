/*
 * Each physics step, turns the object to face along the camera's forward direction with the
 * camera's up, so it stays parallel to the view plane.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour 
{

	void FixedUpdate () 
	{
		if(Game.Instance != null && Game.Instance.m_Camera3DComponent != null)
		{
			transform.LookAt(
				transform.position 
				- Game.Instance.m_Camera3DComponent.transform.rotation 
				* Vector3.back, Game.Instance.m_Camera3DComponent.transform.rotation * Vector3.up);
		}
	}
}
