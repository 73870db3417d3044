/*
 * One scroll view entry. The viewer's add methods assign its owner, content type and ID, and the
 * viewer looks up its named data entries to set text, graphics or visibility. A click toggles
 * expansion, records the click with the viewer and relays the viewer out; a drag start is passed
 * to the viewer.
 */
using UnityEngine;

using System.Collections.Generic;

namespace UI {
	public class CScrollViewItem : MonoBehaviour {
		[System.Serializable]
		public class CDataItem {
			public CScrollViewItem._Type m_Type = _Type.Graphic;
			public GameObject m_Object;
			public string m_Name = string.Empty;
		}

		public enum _Type {
			Graphic,
			Font,
			Data
		}

		public bool m_Draggable = false;
		[HideInInspector]
		public CScrollViewer m_ScrollViewer;
		
		public CScrollViewContentType m_ItemType = null;
		
		[HideInInspector]
		public GameObject m_ActualObject;
		
		public int m_ID = -1;
		
		public bool m_Expanded = true;
		public bool m_Visible = true;

		public List<CDataItem> m_Items = new List<CDataItem>();

		public void Clicked(string _arguments) {
			m_Expanded = !m_Expanded;
			m_ScrollViewer.SetLastClickItem(this);
			m_ScrollViewer.UpdateScrollViewItems();
		}

		public void StartDrag(string _arguments) {
			m_ScrollViewer.StartItemDrag(this);
		}
	}
}
