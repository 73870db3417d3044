/*
 * Instantiates copies of m_ContentItem as children of m_ChildObject and later destroys every child
 * of it, including ones added elsewhere.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ScrollView : MonoBehaviour
{
	[Serializable]
	public class CHeaderDetails
	{
		public GameObject 	m_ContentHeader;
		public bool 		m_AllowHeader 	= true;
		public float 		m_HeaderHeight 	= 64.0f;
	}

	public GameObject		m_ContentItem;

	public		GameObject					m_ChildObject;
	public		Vector3						m_ItemOffset 	= Vector3.zero;

	public GameObject AddGameItem(Vector3 _position)
	{
		GameObject item = Instantiate( m_ContentItem, _position, Quaternion.identity ) as GameObject;
		item.transform.SetParent( m_ChildObject.transform );
		return item;
	}

	public void ClearItems()
	{
		// Index counts down from the last child; with no children count is -1 and the loop does
		// nothing.
		int count = m_ChildObject.transform.childCount - 1;
		for(int i = count; i >= 0; i -- )
		{
			Destroy( m_ChildObject.transform.GetChild( i ).gameObject );
		}
	}

}
