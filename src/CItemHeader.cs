/*
 * Looks up a UI text entry by name, returning the first entry whose name contains the given text,
 * ignoring case, or null.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class CItemHeaderData
{
	public string m_ItemName = string.Empty;
	public Text m_Text;
}

public class CItemHeader : MonoBehaviour
{
	public List<CItemHeaderData> m_Data = new List<CItemHeaderData>();
	
	public CItemHeaderData Get(string _name)
	{
		int _count = m_Data.Count;
		
		for (int i = 0; i < _count; ++i)
		{
			// A partial match counts: "hp" finds an entry named "MaxHP".
			if (m_Data[i].m_ItemName.IndexOf(_name, System.StringComparison.OrdinalIgnoreCase) != -1)
			{
				return m_Data[i];
			}
		}
		
		return null;
	}
}
