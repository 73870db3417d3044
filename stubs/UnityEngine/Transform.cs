// Engine stand-in: a plain replacement for Unity's Transform (local values under a parent,
// world values through the parent chain), written for this project.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Position, rotation and scale of an object, and its place in the hierarchy.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		private Vector3 m_LocalPosition = Vector3.zero;
		private Quaternion m_LocalRotation = Quaternion.identity;
		private Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		/// <summary>World position.</summary>
		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		/// <summary>World rotation.</summary>
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		/// <summary>World rotation in degrees.</summary>
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>World scale (the parents' scales multiplied).</summary>
		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		/// <summary>A local point to world space.</summary>
		public Vector3 TransformPoint(Vector3 _p) { return position + rotation * Vector3.Scale(lossyScale, _p); }
		/// <summary>A world point to local space.</summary>
		public Vector3 InverseTransformPoint(Vector3 _p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (_p - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}

		/// <summary>The parent; setting it keeps the world position.</summary>
		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		/// <summary>The top of the hierarchy.</summary>
		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int _index) { return m_Children[_index]; }

		public void SetParent(Transform _parent) { SetParent(_parent, true); }
		/// <summary>Moves under a new parent; refused when it is this transform or one of its children.</summary>
		public void SetParent(Transform _parent, bool _worldPositionStays)
		{
			for (Transform t = _parent; t != null; t = t.m_Parent)
			{
				if (t == this)
				{
					Debug.LogError("Cannot set the parent of " + name + " to itself or one of its children");
					return;
				}
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = _parent;
			if (_parent != null) _parent.m_Children.Add(this);
			if (_worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
				m_LocalScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			Engine.RefreshStates(gameObject);
		}

		/// <summary>A direct child by name, or a path of names.</summary>
		public Transform Find(string _name)
		{
			Transform t = this;
			foreach (string part in _name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_Children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		/// <summary>A direct child by name.</summary>
		public Transform FindChild(string _name) { return Find(_name); }

		/// <summary>Turns so that forward points at the point.</summary>
		public void LookAt(Vector3 _worldPosition, Vector3 _worldUp)
		{
			Vector3 dir = _worldPosition - position;
			if (dir.sqrMagnitude > 0) rotation = Quaternion.LookRotation(dir, _worldUp);
		}
		public void LookAt(Vector3 _worldPosition) { LookAt(_worldPosition, Vector3.up); }
		public void LookAt(Transform _target) { LookAt(_target.position, Vector3.up); }

		/// <summary>The children, in order.</summary>
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}
}
