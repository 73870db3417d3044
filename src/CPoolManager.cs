/*
 * Keeps pools of inactive copies of prefabs, each tagged with its prefab's ID. On first enable it
 * builds the pools listed in m_PrefabPools. GetObjectByID returns the first matching item whose
 * m_Enabled is false without changing it, so a caller must set m_Enabled itself or the next
 * request returns the same item. DisableItem hands an item back, either at once or after a delay
 * that FixedUpdate counts down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]

public class CPoolPrefab {
	public string m_Name		= string.Empty;
	public int m_ID 			= -1;
	public GameObject m_Object	= null;
}

[Serializable]
public class CPoolItem {
	public bool m_Enabled		= false;
	/// <summary>
	/// Seconds left before FixedUpdate deactivates the item; 0 means no disable is pending.
	/// </summary>
	public float m_DisableTimer	= 0;
	public int m_ID				= -1;
	
	public GameObject m_Object 	= null;
}

[Serializable]
public class CInitialisePoolItem {
	public string m_Name = string.Empty;
	public int m_Amount = 10;
}

public class CPoolManager : MonoBehaviour {

	public List<CPoolPrefab> m_Prefabs						= new List<CPoolPrefab>();
	public List<CInitialisePoolItem> m_PrefabPools 			= new List<CInitialisePoolItem>(); // These are the amount of objects each prefab has when we initialize...
	public List<CPoolItem> m_CompletePrefabArray			= new List<CPoolItem>();	// All of our generated prefabs...
	
	private static CPoolManager m_Instance 					= null;
	
	public static CPoolManager Instance {
		get { return m_Instance; }
	}
	
	void Start() {
		m_Instance = this;
	}

	void OnEnable() {
		// The pools are made on the first enable only; enabling again keeps the items made then.
		if (m_CompletePrefabArray.Count > 0) {
			return;
		}
		for (int i=0; i<m_PrefabPools.Count; i++) {
			// A name with no prefab gives null and CreatePoolItems then throws.
			CreatePoolItems(m_PrefabPools[i].m_Amount, GetPrefabByName(m_PrefabPools[i].m_Name));
		}
	}

	private int m_ItemCount 		= 0;
	private float m_DeltaTime		= 0;
	
	void FixedUpdate() {
		m_DeltaTime 	= Time.deltaTime;
		m_ItemCount 	= m_CompletePrefabArray.Count;
		for (int i=0; i<m_ItemCount; i++) {
			if (m_CompletePrefabArray[i].m_DisableTimer > 0) {
				m_CompletePrefabArray[i].m_DisableTimer -= m_DeltaTime;
				// Reset to exactly 0 so the item is not counted down again on later steps.
				if (m_CompletePrefabArray[i].m_DisableTimer <= 0) {
					m_CompletePrefabArray[i].m_DisableTimer = 0;
					m_CompletePrefabArray[i].m_Enabled = false;
					m_CompletePrefabArray[i].m_Object.SetActive(false);
				}
			}
		}
	}
	
	public void CreatePoolItems(int _amount, CPoolPrefab _prefab) {
		for (int i=0; i<_amount; i++) {
			CPoolItem _item 				= new CPoolItem();
			// The item takes its prefab's ID, which GetObjectByID matches on. Each copy is
			// parented to the manager and starts inactive.
			_item.m_ID						= _prefab.m_ID;
			_item.m_Enabled					= false;
			_item.m_DisableTimer			= 0;
			_item.m_Object 					= GameObject.Instantiate(_prefab.m_Object, Vector3.zero, Quaternion.identity) as GameObject;
			_item.m_Object.transform.parent = transform;
			_item.m_Object.SetActive(false);
			m_CompletePrefabArray.Add(_item);
		}
	}
	
	public CPoolItem GetObjectByID(int _id) {
		int _count = m_CompletePrefabArray.Count;
		for (int i=0; i<_count; i++) {
			if (m_CompletePrefabArray[i].m_ID == _id && m_CompletePrefabArray[i].m_Enabled == false) {
				return m_CompletePrefabArray[i];
			}
		}
		
		return null;
	}
	
	public CPoolPrefab GetPrefabByID(int _id) {
		int _count = m_Prefabs.Count;
		for (int i=0; i<_count; i++) {
			if (m_Prefabs[i].m_ID == _id) {
				return m_Prefabs[i];
			}
		}
		return null;
	}
	
	public CPoolPrefab GetPrefabByName(string _name) {
		int _count = m_Prefabs.Count;
		for (int i=0; i<_count; i++) {
			// The substring test plus the equal-length check make this a case-insensitive exact
			// match, so "Coin" finds "coin" but not "coins".
			if (m_Prefabs[i].m_Name.IndexOf(_name, StringComparison.OrdinalIgnoreCase) != -1 && m_Prefabs[i].m_Name.Length == _name.Length) {
				return m_Prefabs[i];
			}
		}
		return null;
	}
	
	public void DisableItem(CPoolItem _item, float _time) {
		_item.m_DisableTimer = _time;
		// A time of 0 or less deactivates the item at once. A positive time leaves it enabled
		// until FixedUpdate counts the time down.
		if (_time <= 0) {
			_item.m_Enabled = false;
			_item.m_Object.SetActive(false);
		}
	}
}
