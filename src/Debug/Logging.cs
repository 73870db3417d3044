/*
 * Keeps an on-screen log. Message appends text, and Render draws a window of lines starting at
 * m_TextOffset, one GUI.Label per fixed 20-pixel row. Render also reads keys: Home locks
 * auto-scroll, PageUp and PageDown scroll, End jumps to the last screenful, and F1 toggles
 * Game.Instance.m_LogSettings.m_AllowOnScreenLogging. Home and F1 share one debounce timer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Debug
{
	public class Logging
	{
		public class LogLine
		{
 			public Rect m_Rect = new Rect(0,0,0,0);

			public LogLine()
			{

			}
		};

		private List<string> m_LogText = new List<string>();
		private List<LogLine> m_pLogs = new List<LogLine>();
		private int m_TextOffset = 0;
		private GUIStyle m_pStyle = new GUIStyle();
		/// <summary>
		/// Rows per screen; for a height of 1010 this gives 50.5, so the constructor loop makes 51
		/// rows (i from 0 to 50).
		/// </summary>
		private float m_ScreenDiv = (float)Screen.height / 20.0f;
		public static Logging m_pInstance = null;
		private bool m_Locked = false;
		private float m_ClickTimer = 0.0f;

		public Logging()
		{
			m_pInstance = this;
			// The lines are made even while on-screen logging is off, so F1 can turn it on later.
			for(int i = 0; i < m_ScreenDiv; ++i)
			{
				LogLine line = new LogLine();
				// Row i sits at y = i*20 and is 800 pixels wide.
				line.m_Rect.Set(0,i*20,800,20);
				m_pLogs.Add(line);
			}
			m_pStyle.fontSize = Game.Instance.m_LogSettings.m_GenericFontSize;
			m_pStyle.normal.textColor = Game.Instance.m_LogSettings.m_Colour;
		}

		public void Message(string message)
		{
			m_LogText.Add(message);
			// Once there are more lines than rows, each new line moves the window down by one
			// unless it is locked.
			if(m_LogText.Count > m_ScreenDiv && !m_Locked)
			{
				++m_TextOffset;
			}
		}

		public void Render()
		{
			// GetKey is true on every frame a key is held, so the 0.32 s timer makes Home and F1
			// toggle at most once per interval.
			m_ClickTimer -= Time.deltaTime;
			if(m_ClickTimer <= 0 && Input.GetKey(KeyCode.Home))
			{
				m_Locked = !m_Locked;
				m_ClickTimer = 0.32f;
			}

			// PageUp and PageDown have no timer and move one line per Render while held.
			if(Input.GetKey(KeyCode.PageUp))
			{
				--m_TextOffset;
				
				if(m_TextOffset <= 0)
				{
					m_TextOffset = 0;
				}
			}

			if(Input.GetKey(KeyCode.PageDown))
			{
				++m_TextOffset;
				if(m_TextOffset > m_LogText.Count)
				{
					m_TextOffset = m_LogText.Count;
				}
			}

			if(Input.GetKey(KeyCode.F1) && m_ClickTimer <= 0)
			{
				Game.Instance.m_LogSettings.m_AllowOnScreenLogging = !Game.Instance.m_LogSettings.m_AllowOnScreenLogging;
				m_ClickTimer = 0.32f;
			}

			if(Input.GetKey(KeyCode.End))
			{
				// The last screenful, as Message keeps it while unlocked.
				m_TextOffset = m_LogText.Count - (int)m_ScreenDiv;
				if(m_TextOffset < 0)
				{
					m_TextOffset = 0;
				}
			}

			if(Game.Instance != null)
			{
				if(Game.Instance.m_LogSettings.m_AllowOnScreenLogging)
				{
					int i = 0;
					foreach(LogLine logLine in m_pLogs)
					{
						// Rows past the end of the text are left blank.
						if((i + m_TextOffset) < m_LogText.Count)
						{
							GUI.Label(logLine.m_Rect, m_LogText[i + m_TextOffset], m_pStyle);
						}
						++i;
					}
				}
			}
		}
	}
}
