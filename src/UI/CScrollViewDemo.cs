/*
 * Fills a scroll viewer once from an inspector list. On the first fixed step while enabled, it
 * rewinds the viewer's layout cursor and creates one item per entry in list order. Each item's
 * text entry named by m_ContentName gets the entry's text. It then lays all items out and clears
 * its flag, so later steps do nothing.
 */
using UnityEngine;

using System.Collections.Generic;

namespace UI {
	[System.Serializable]
	public class CScrollViewDemoContent {
		public _ScrollViewContentType m_Type = _ScrollViewContentType.Header;
		public string m_ContentName = string.Empty;
		public string m_Text = string.Empty;
	}

	public class CScrollViewDemo : MonoBehaviour {
		public List<CScrollViewDemoContent> m_DemoContent = new List<CScrollViewDemoContent>();

		public CScrollViewer m_ScrollViewer;

		public bool m_Enable = true;

		/// <summary>
		/// Cleared after the first fill; keeping m_Enable false delays the fill until it is set
		/// true.
		/// </summary>
		bool m_AddContent = true;

		void FixedUpdate() {
			if (m_Enable && m_AddContent) {
				CScrollViewItem _item = null;

				m_ScrollViewer.StartToAddContent();
				_ScrollViewContentType _nextType = _ScrollViewContentType.None;
				for (int i = 0; i < m_DemoContent.Count; i++) {
					if (m_ScrollViewer != null) {
						_nextType = _ScrollViewContentType.None;

						if (_nextType == _ScrollViewContentType.None) {
							if (i < m_DemoContent.Count - 1) {
								_nextType = m_DemoContent[i + 1].m_Type;
							}

							_item = m_ScrollViewer.AddContentItem(m_DemoContent[i].m_Type);
							if (_item != null) {
								// ModifyScrollViewText lowercases the name before matching, so
								// m_ContentName only reaches data entries whose names are stored
								// in lowercase.
								m_ScrollViewer.ModifyScrollViewText(ref _item, m_DemoContent[i].m_ContentName, m_DemoContent[i].m_Text);
							}
						}
					}
				}
				m_ScrollViewer.UpdateScrollViewItems();

				m_AddContent = false;
			}
		}
	}
}
