using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The objects whose ProcessGenericClicks runs each frame a touch exists, in list order.
/// </summary>
public class CGenericClickList : MonoBehaviour
{
	/// <summary>
	/// Objects to process generic clicks.
	/// </summary>
	public List<GameObject> m_ClickList = new List<GameObject>();

	public void Add( GameObject _object )
	{
		m_ClickList.Add( _object );
	}

	/// <summary>
	/// Sends "ProcessGenericClicks" with the double click flag to each object, as Game does for
	/// its own list.
	/// </summary>
	public void ProcessGenericClicks( bool _doubleClicked )
	{
		int count = m_ClickList.Count;
		for( int i = 0; i < count; ++i )
		{
			if( m_ClickList[i] != null )
			{
				m_ClickList[i].SendMessage( "ProcessGenericClicks", _doubleClicked, SendMessageOptions.DontRequireReceiver );
			}
		}
	}
}
