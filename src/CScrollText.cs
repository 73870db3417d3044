/*
 * Scrolls a string through a bitmap-font label as a window of fixed width. The first FixedUpdate
 * only starts the countdown. Each time the countdown runs out, the window is rebuilt one character
 * further along and the countdown restarts.
 */
using UnityEngine;

public class CScrollText : MonoBehaviour {
	public CBaseBitmapFont m_Font = null;
	public string m_TextToScroll = string.Empty;
	public int m_MaxCharacters = 10;
	public float m_ScrollSpeed = 0.25f;
	
	private bool m_Initialised = false;
	private int m_StringOffset = 0;
	private string m_TempString = string.Empty;
	private float m_InternalTimer = 0;
	
	/// <summary>
	/// Moves the text on each time the scroll timer runs out.
	/// </summary>
	private void FixedUpdate()
	{
		if (m_Initialised == false)
		{
			m_InternalTimer = m_ScrollSpeed;
			m_Initialised = true;
			return;
		}
		
		m_InternalTimer -= Time.deltaTime;
		if (m_InternalTimer <= 0)
		{
			UpdateText();
			m_InternalTimer = m_ScrollSpeed;
		}
	}
	
	#region PRIVATE FUNCTIONS
	/// <summary>
	/// Updates the text.
	/// </summary>
	private void UpdateText()
	{
		m_TempString = string.Empty;
		
		int _index = m_StringOffset;
		// The window wraps past the end of the text: with "ABCD", a width of 3 and offset 3, it
		// reads "DAB".
		for (int i = 0; i < m_MaxCharacters; ++i)
		{
			m_TempString += m_TextToScroll[_index];
			_index++;
			
			if (_index >= m_TextToScroll.Length)
			{
				_index = 0;
			}
		}
		
		m_Font.Text(m_TempString);
		m_StringOffset++;
		
		// The offset also wraps, so the scroll repeats forever.
		if (m_StringOffset >= m_TextToScroll.Length)
		{
			m_StringOffset = 0;
		}
	}
	#endregion
}
