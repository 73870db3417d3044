// Engine stand-in: a plain replacement for Unity's object model (Object, GameObject, Component,
// Behaviour, MonoBehaviour), written for this project so that its scripts run without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Flags that hide an object in the editor; kept as set.</summary>
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	/// <summary>Whether SendMessage logs an error when no method took the message.</summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	/// <summary>Base of every engine object; a destroyed one compares equal to null.</summary>
	public class Object
	{
		internal bool m_Destroyed;
		private string m_Name = string.Empty;
		private static int s_NextID = 1;
		private readonly int m_ID = s_NextID++;

		/// <summary>The object's name.</summary>
		public virtual string name { get { return m_Name; } set { m_Name = value ?? string.Empty; } }
		/// <summary>Editor visibility flags.</summary>
		public HideFlags hideFlags { get; set; }

		/// <summary>A unique id for this object.</summary>
		public int GetInstanceID() { return m_ID; }

		internal static bool Alive(Object _o) { return !ReferenceEquals(_o, null) && !_o.m_Destroyed; }

		public static bool operator ==(Object _a, Object _b)
		{
			bool aNull = !Alive(_a), bNull = !Alive(_b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(_a, _b);
		}
		public static bool operator !=(Object _a, Object _b) { return !(_a == _b); }
		public static implicit operator bool(Object _o) { return Alive(_o); }
		public override bool Equals(object _other) { return _other is Object o ? this == o : (_other == null && !Alive(this)); }
		public override int GetHashCode() { return m_ID; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object _obj) { Destroy(_obj, 0.0f); }
		/// <summary>Destroys the object after the given time, at the end of that frame.</summary>
		public static void Destroy(Object _obj, float _t)
		{
			if (!Alive(_obj)) return;
			Engine.QueueDestroy(_obj, Time.time + _t);
		}
		/// <summary>Destroys the object at once.</summary>
		public static void DestroyImmediate(Object _obj) { if (Alive(_obj)) Engine.DestroyNow(_obj); }
		public static void DestroyImmediate(Object _obj, bool _allowAssets) { DestroyImmediate(_obj); }

		/// <summary>Copies an object (a GameObject with its children and components).</summary>
		public static Object Instantiate(Object _original) { return Cloner.Clone(_original, null, null); }
		public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation) { return Cloner.Clone(_original, _position, _rotation); }
		public static T Instantiate<T>(T _original) where T : Object { return (T)Cloner.Clone(_original, null, null); }

		/// <summary>Every live object of the given type, active or not.</summary>
		public static Object[] FindObjectsOfType(Type _type) { return Engine.FindAll(_type, false); }

		internal virtual void OnDestroyed() { }
	}

	/// <summary>An object in the scene: a transform and a list of components.</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		private Transform m_Transform;

		/// <summary>The layer the object is on.</summary>
		public int layer { get; set; }
		/// <summary>Static flag; kept as set.</summary>
		public bool isStatic { get; set; }
		/// <summary>A tag; kept as set.</summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string _name)
		{
			name = _name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.Register(this);
		}
		public GameObject(string _name, params Type[] _components) : this(_name)
		{
			foreach (Type t in _components) AddComponent(t);
		}

		/// <summary>The object's transform.</summary>
		public Transform transform { get { return m_Transform; } }
		/// <summary>This object.</summary>
		public GameObject gameObject { get { return this; } }
		/// <summary>Its own active flag.</summary>
		public bool activeSelf { get { return m_ActiveSelf; } }
		/// <summary>Active, and every parent active too.</summary>
		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf || m_Destroyed) return false;
				Transform p = m_Transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		/// <summary>Activates or deactivates the object, calling OnEnable/OnDisable in its hierarchy.</summary>
		public void SetActive(bool _value)
		{
			if (m_Destroyed || m_ActiveSelf == _value) return;
			m_ActiveSelf = _value;
			Engine.RefreshStates(this);
		}

		/// <summary>Adds a component of type T.</summary>
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		/// <summary>Adds a component of the given type; on an active object Awake and OnEnable run at once.</summary>
		public Component AddComponent(Type _type)
		{
			Component c = (Component)Activator.CreateInstance(_type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.RegisterComponent(c);
			Engine.RefreshStates(this, false);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type _type)
		{
			foreach (Component c in m_Components) if (_type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		/// <summary>The component whose type has this name.</summary>
		public Component GetComponent(string _type)
		{
			foreach (Component c in m_Components)
			{
				for (Type t = c.GetType(); t != null; t = t.BaseType)
				{
					if (t.Name == _type && !c.m_Destroyed) return c;
				}
			}
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() { T[] all = GetComponentsInChildren<T>(); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		/// <summary>Components of type T on this object and all its children, depth first.</summary>
		public T[] GetComponentsInChildren<T>(bool _includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, list, _includeInactive);
			return list.ToArray();
		}
		private static void Collect<T>(GameObject _go, List<T> _list, bool _inactive)
		{
			if (!_inactive && !_go.activeInHierarchy) return;
			foreach (Component c in _go.m_Components) if (c is T t && !c.m_Destroyed) _list.Add(t);
			foreach (Transform child in _go.transform.m_Children) Collect(child.gameObject, _list, _inactive);
		}

		public void SendMessage(string _methodName) { SendMessage(_methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string _methodName, object _value) { SendMessage(_methodName, _value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string _methodName, SendMessageOptions _options) { SendMessage(_methodName, null, _options); }
		/// <summary>Calls every method of that name on the object's scripts that takes no parameter or the value.</summary>
		public void SendMessage(string _methodName, object _value, SendMessageOptions _options)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in m_Components.ToArray())
				{
					if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
					received |= Messages.Invoke(c, _methodName, _value, true);
				}
			}
			if (!received && _options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + _methodName + " has no receiver on " + name + "!");
			}
		}

		/// <summary>The first live object with this name, or with this path of names ("a/b").</summary>
		public static GameObject Find(string _name)
		{
			if (string.IsNullOrEmpty(_name)) return null;
			string[] parts = _name.Trim('/').Split('/');
			foreach (GameObject go in Engine.AllObjects())
			{
				if (go.name != parts[0] || !go.activeInHierarchy) continue;
				if (_name.StartsWith("/") && go.transform.parent != null) continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; ++i) t = t.Find(parts[i]);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		internal override void OnDestroyed()
		{
			foreach (Transform child in m_Transform.m_Children.ToArray()) Engine.DestroyNow(child.gameObject);
			foreach (Component c in m_Components.ToArray()) Engine.DestroyNow(c);
			if (m_Transform.m_Parent != null) m_Transform.m_Parent.m_Children.Remove(m_Transform);
		}
	}

	/// <summary>A part attached to a GameObject.</summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;

		/// <summary>The object this component is on.</summary>
		public GameObject gameObject { get { return m_GameObject; } }
		/// <summary>The object's transform.</summary>
		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }
		/// <summary>The object's name.</summary>
		public override string name { get { return m_GameObject == null ? base.name : m_GameObject.name; } set { if (m_GameObject != null) m_GameObject.name = value; } }
		/// <summary>The object's tag.</summary>
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type _type) { return m_GameObject.GetComponent(_type); }
		public Component GetComponent(string _type) { return m_GameObject.GetComponent(_type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool _includeInactive) { return m_GameObject.GetComponentsInChildren<T>(_includeInactive); }
		public void SendMessage(string _methodName) { m_GameObject.SendMessage(_methodName); }
		public void SendMessage(string _methodName, object _value) { m_GameObject.SendMessage(_methodName, _value); }
		public void SendMessage(string _methodName, SendMessageOptions _options) { m_GameObject.SendMessage(_methodName, _options); }
		public void SendMessage(string _methodName, object _value, SendMessageOptions _options) { m_GameObject.SendMessage(_methodName, _value, _options); }

		internal override void OnDestroyed()
		{
			if (m_GameObject != null) m_GameObject.m_Components.Remove(this);
		}
	}

	/// <summary>A component that can be enabled or disabled.</summary>
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		/// <summary>Enabled flag; changing it calls OnEnable/OnDisable on an active object.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_GameObject != null) Engine.RefreshStates(m_GameObject, false);
			}
		}
		/// <summary>Enabled and on an active object.</summary>
		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
	}

	/// <summary>Base class of the project's scripts: life-cycle messages and coroutines.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_IsEnabledState;

		/// <summary>Starts a coroutine; it runs to its first yield at once.</summary>
		public Coroutine StartCoroutine(IEnumerator _routine)
		{
			Coroutine c = new Coroutine(this, _routine);
			Engine.StartCoroutine(c);
			return c;
		}
		/// <summary>Starts a coroutine by method name.</summary>
		public Coroutine StartCoroutine(string _methodName)
		{
			MethodInfo m = Messages.Find(GetType(), _methodName, 0);
			return m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		/// <summary>Stops every coroutine this script runs.</summary>
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
		/// <summary>Calls a method by name after a time.</summary>
		public void Invoke(string _methodName, float _time)
		{
			StartCoroutine(Delayed(_methodName, _time));
		}
		private IEnumerator Delayed(string _methodName, float _time)
		{
			yield return new WaitForSeconds(_time);
			Messages.Invoke(this, _methodName, null, false);
		}
		/// <summary>Writes a line to the log.</summary>
		public static void print(object _message) { Debug.Log(_message); }
	}

	/// <summary>A running coroutine.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Waiting;
		internal bool m_Done;
		internal Coroutine(MonoBehaviour _owner, IEnumerator _routine) { m_Owner = _owner; m_Stack.Push(_routine); }
	}

	/// <summary>Base of things a coroutine can wait on.</summary>
	public class YieldInstruction { }

	/// <summary>Makes a coroutine wait for a number of seconds of game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float _seconds) { m_Seconds = _seconds; }
	}

	/// <summary>Finds and calls message methods by name, at any access level, on a class or its bases.</summary>
	internal static class Messages
	{
		private static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

		private static MethodInfo[] All(Type _type, string _name)
		{
			if (s_Cache.TryGetValue((_type, _name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = _type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == _name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
				}
			}
			return s_Cache[(_type, _name)] = list.ToArray();
		}

		internal static MethodInfo Find(Type _type, string _name, int _paramCount)
		{
			foreach (MethodInfo m in All(_type, _name)) if (m.GetParameters().Length == _paramCount) return m;
			return null;
		}

		/// <summary>Calls the first method of that name that takes the value (or no parameter); true if one ran.</summary>
		internal static bool Invoke(object _target, string _name, object _value, bool _withValue)
		{
			foreach (MethodInfo m in All(_target.GetType(), _name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					Call(m, _target, null);
					return true;
				}
				if (!_withValue) continue;
				Type pt = ps[0].ParameterType;
				if (_value == null ? !pt.IsValueType : pt.IsInstanceOfType(_value))
				{
					Call(m, _target, new object[] { _value });
					return true;
				}
			}
			return false;
		}

		private static void Call(MethodInfo _m, object _target, object[] _args)
		{
			object result;
			try
			{
				result = _m.Invoke(_target, _args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (result is IEnumerator routine && _target is MonoBehaviour mb) mb.StartCoroutine(routine);
		}
	}
}
