using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen and camera sizes of the UI, and its UI blockers.
/// </summary>
[System.Serializable]
public class CUIData
{
	/// <summary>
	/// The desired width of the screen.
	/// </summary>
	public int 					m_DesignedScreenWidth 		= 0;
	/// <summary>
	/// The desired height of the screen.
	/// </summary>
	public int 					m_DesignedScreenHeight		= 0;
	/// <summary>
	/// The calculated aspect, height over width.
	/// </summary>
	[HideInInspector]
	public float				m_CalculatedApect			= 0.0f;
	/// <summary>
	/// The width of the camera.
	/// </summary>
	public float				m_CameraWidth				= 0.0f;
	/// <summary>
	/// The height of the camera.
	/// </summary>
	public float				m_CameraHeight				= 0.0f;
	/// <summary>
	/// The camera's width in pixels.
	/// </summary>
	public float				m_PixelWidth				= 0.0f;
	/// <summary>
	/// The camera's height in pixels.
	/// </summary>
	public float				m_PixelHeight				= 0.0f;
	/// <summary>
	/// The size of the orthographic view.
	/// </summary>
	public float				m_OrthographicSize			= 0.0f;
	/// <summary>
	/// The scale to fit the width of the camera, else it'll fit the height.
	/// </summary>	
	public bool					m_ScaleToFitWidth			= true;
	/// <summary>
	/// The orthographic scale modifier.
	/// </summary>	
	public float				m_OrthoSizeScale			= 1.0f;
	/// <summary>
	/// List of ui blockers.
	/// </summary>
	public List<CSpriteQuad>	m_UIBlockers				= new List<CSpriteQuad>();
	
		/// <summary>
		/// Gets the width of the camera.
		/// </summary>
		/// <value>The width of the camera.</value>
		public float CameraWidth { get { return m_CameraWidth; } }
		/// <summary>
		/// Gets the height of the camera.
		/// </summary>
		/// <value>The height of the camera.</value>
		public float CameraHeight { get { return m_CameraHeight; } }
}
