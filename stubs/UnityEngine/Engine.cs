// Engine stand-in: the frame loop and the host part of a plain replacement for Unity, written for
// this project. Engine holds the world (objects in creation order), runs the life-cycle messages
// frame by frame, and gives the host the few members that no script calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host part: runs frames, feeds input and reads what was drawn.</summary>
	public static class Engine
	{
		private static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<(Object obj, float time)> s_PendingDestroy = new List<(Object, float)>();

		/// <summary>Labels drawn by GUI.Label in the last frame: where, and the text.</summary>
		public static readonly List<(Rect rect, string text)> Labels = new List<(Rect, string)>();
		/// <summary>Calls made to the device stand-ins (Android, vibration, analytics), in order.</summary>
		public static readonly List<string> DeviceCalls = new List<string>();

		/// <summary>Empties the world and resets time, input and settings, as a fresh program start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray()) go.m_Destroyed = true;
			foreach (MonoBehaviour mb in s_Scripts) mb.m_Destroyed = true;
			s_Objects.Clear();
			s_Scripts.Clear();
			s_Coroutines.Clear();
			s_PendingDestroy.Clear();
			Labels.Clear();
			DeviceCalls.Clear();
			Time.time = 0.0f;
			Time.frameCount = 0;
			Input.Reset();
			TouchScreenKeyboard.s_Open = null;
			PlayerPrefs.Load();
		}

		/// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI, then pending destroys.</summary>
		public static void Frame()
		{
			Time.frameCount++;
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			foreach (MonoBehaviour mb in s_Scripts.ToArray())
			{
				if (!mb.m_Started && Object.Alive(mb) && mb.isActiveAndEnabled)
				{
					mb.m_Started = true;
					Call(mb, "Start");
				}
			}
			Each("FixedUpdate");
			Each("Update");
			RunCoroutines();
			Each("LateUpdate");
			Labels.Clear();
			Event.current = new Event { type = EventType.Repaint };
			Each("OnGUI");
			Event.current = new Event { type = EventType.Layout };
			foreach ((Object obj, float time) pending in s_PendingDestroy.ToArray())
			{
				if (pending.time <= Time.time + 0.0001f)
				{
					s_PendingDestroy.Remove(pending);
					if (Object.Alive(pending.obj)) DestroyNow(pending.obj);
				}
			}
			Input.EndFrame();
		}

		/// <summary>Runs frames for the given number of seconds of game time.</summary>
		public static void Run(float _seconds)
		{
			int frames = (int)Math.Round(_seconds / Time.deltaTime);
			for (int i = 0; i < frames; ++i) Frame();
		}

		/// <summary>Runs the given number of frames.</summary>
		public static void Frames(int _count)
		{
			for (int i = 0; i < _count; ++i) Frame();
		}

		/// <summary>Sets the touches the next frame reads.</summary>
		public static void SetTouches(params Touch[] _touches) { Input.s_Touches = _touches ?? new Touch[0]; }
		/// <summary>Sets mouse button 0 and the mouse position for the next frame.</summary>
		public static void SetMouse(bool _down, Vector3 _position) { Input.SetMouse(_down, _position); }
		/// <summary>Holds a key down for the next frame.</summary>
		public static void PressKey(KeyCode _key) { Input.s_Pressed.Add(_key); }
		/// <summary>Types the text into the open on-screen keyboard and finishes it.</summary>
		public static void FinishKeyboard(string _text)
		{
			TouchScreenKeyboard k = TouchScreenKeyboard.s_Open;
			if (k == null) return;
			k.text = _text;
			k.done = true;
			k.active = false;
			TouchScreenKeyboard.s_Open = null;
		}
		/// <summary>The keyboard the scripts opened last, while it is open.</summary>
		public static TouchScreenKeyboard OpenKeyboard { get { return TouchScreenKeyboard.s_Open; } }

		/// <summary>Every live object, in creation order.</summary>
		public static IEnumerable<GameObject> AllObjects()
		{
			foreach (GameObject go in s_Objects.ToArray()) if (Object.Alive(go)) yield return go;
		}

		internal static void Register(GameObject _go) { s_Objects.Add(_go); }
		internal static void RegisterComponent(Component _c)
		{
			if (_c is MonoBehaviour mb) s_Scripts.Add(mb);
		}

		internal static Object[] FindAll(Type _type, bool _inactive)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in AllObjects())
			{
				if (!_inactive && !go.activeInHierarchy) continue;
				if (_type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.m_Components) if (_type.IsInstanceOfType(c)) list.Add(c);
			}
			Object[] result = (Object[])Array.CreateInstance(_type, list.Count);
			list.CopyTo(result);
			return result;
		}

		/// <summary>Calls Awake, OnEnable and OnDisable where a change of activity asks for them.</summary>
		internal static void RefreshStates(GameObject _go, bool _children = true)
		{
			if (_go == null || _go.m_Destroyed) return;
			bool active = _go.activeInHierarchy;
			foreach (Component c in _go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
				if (active && !mb.m_Awoken)
				{
					mb.m_Awoken = true;
					Call(mb, "Awake");
				}
				bool want = active && mb.m_Enabled && mb.m_Awoken && !mb.m_Destroyed;
				if (want != mb.m_IsEnabledState)
				{
					mb.m_IsEnabledState = want;
					if (!want) StopCoroutines(mb);
					Call(mb, want ? "OnEnable" : "OnDisable");
				}
			}
			if (_children)
			{
				foreach (Transform child in _go.transform.m_Children.ToArray()) RefreshStates(child.gameObject);
			}
		}

		internal static void QueueDestroy(Object _obj, float _time) { s_PendingDestroy.Add((_obj, _time)); }

		internal static void DestroyNow(Object _obj)
		{
			if (_obj.m_Destroyed) return;
			if (_obj is MonoBehaviour mb)
			{
				if (mb.m_IsEnabledState)
				{
					mb.m_IsEnabledState = false;
					Call(mb, "OnDisable");
				}
				if (mb.m_Awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb);
				s_Scripts.Remove(mb);
			}
			_obj.m_Destroyed = true;
			_obj.OnDestroyed();
			if (_obj is GameObject go) s_Objects.Remove(go);
		}

		private static void Each(string _message)
		{
			foreach (MonoBehaviour mb in s_Scripts.ToArray())
			{
				if (mb.m_Started && Object.Alive(mb) && mb.isActiveAndEnabled) Call(mb, _message);
			}
		}

		/// <summary>Calls a life-cycle message; an exception is logged, as the engine does, and the frame goes on.</summary>
		private static void Call(MonoBehaviour _mb, string _message)
		{
			try
			{
				Messages.Invoke(_mb, _message, null, false);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void StartCoroutine(Coroutine _c)
		{
			s_Coroutines.Add(_c);
			Step(_c);
		}

		internal static void StopCoroutines(MonoBehaviour _owner)
		{
			foreach (Coroutine c in s_Coroutines) if (c.m_Owner == (object)_owner) c.m_Done = true;
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done || !Ready(c.m_Waiting)) continue;
				Step(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		private static bool Ready(object _waiting)
		{
			switch (_waiting)
			{
				case float until: return Time.time + 0.0001f >= until;
				case Coroutine inner: return inner.m_Done;
				case WWW www: return www.isDone;
				default: return true;
			}
		}

		/// <summary>Advances a coroutine to its next yield.</summary>
		private static void Step(Coroutine _c)
		{
			while (!_c.m_Done)
			{
				if (_c.m_Stack.Count == 0 || !Object.Alive(_c.m_Owner))
				{
					_c.m_Done = true;
					return;
				}
				IEnumerator top = _c.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					_c.m_Done = true;
					return;
				}
				if (!more)
				{
					_c.m_Stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					_c.m_Stack.Push(nested);
					continue;
				}
				_c.m_Waiting = current is WaitForSeconds w ? (object)(Time.time + w.m_Seconds) : current;
				return;
			}
		}
	}

	/// <summary>Copies a GameObject hierarchy the way Instantiate does.</summary>
	internal static class Cloner
	{
		internal static Object Clone(Object _original, Vector3? _position, Quaternion? _rotation)
		{
			GameObject source = _original as GameObject ?? (_original as Component)?.gameObject;
			if (source == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Make(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Transform from)
				{
					Transform to = (Transform)pair.Value;
					to.localPosition = from.localPosition;
					to.localRotation = from.localRotation;
					to.localScale = from.localScale;
				}
				else if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map, pair.Key is MonoBehaviour);
				}
			}
			if (_position.HasValue) copy.transform.position = _position.Value;
			if (_rotation.HasValue) copy.transform.rotation = _rotation.Value;
			Engine.RefreshStates(copy);
			return _original is Component ? (Object)map[_original] : copy;
		}

		private static GameObject Make(GameObject _source, Transform _parent, Dictionary<object, object> _map)
		{
			GameObject go = new GameObject(_source.name);
			go.m_ActiveSelf = _source.m_ActiveSelf;
			go.layer = _source.layer;
			go.isStatic = _source.isStatic;
			go.tag = _source.tag;
			go.hideFlags = _source.hideFlags;
			_map[_source] = go;
			_map[_source.transform] = go.transform;
			if (_parent != null)
			{
				go.transform.m_Parent = _parent;
				_parent.m_Children.Add(go.transform);
			}
			foreach (Component c in _source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = go;
				if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
				go.m_Components.Add(nc);
				Engine.RegisterComponent(nc);
				_map[c] = nc;
			}
			foreach (Transform child in _source.transform.m_Children) Make(child.gameObject, go.transform, _map);
			return go;
		}

		/// <summary>Copies the serialized fields (public or [SerializeField]) of a script, or every field of an engine component.</summary>
		private static void CopyFields(object _from, object _to, Dictionary<object, object> _map, bool _serializedOnly)
		{
			for (Type t = _from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (_serializedOnly)
					{
						if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
						if (!Serializable(f.FieldType)) continue;
						f.SetValue(_to, Copy(f.GetValue(_from), _map));
					}
					else
					{
						f.SetValue(_to, Map(f.GetValue(_from), _map));
					}
				}
			}
		}

		private static object Map(object _value, Dictionary<object, object> _map)
		{
			return _value != null && _map.TryGetValue(_value, out object mapped) ? mapped : _value;
		}

		private static bool Serializable(Type _t)
		{
			if (_t.IsPrimitive || _t.IsEnum || _t == typeof(string) || typeof(Object).IsAssignableFrom(_t) || _t == typeof(AnimationCurve)) return true;
			if (_t.IsArray) return Serializable(_t.GetElementType());
			if (_t.IsGenericType && _t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(_t.GetGenericArguments()[0]);
			if (_t.IsValueType) return _t.Namespace == "UnityEngine" || (_t.Attributes & TypeAttributes.Serializable) != 0;
			return !_t.IsAbstract && (_t.Attributes & TypeAttributes.Serializable) != 0 && _t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null && !_t.IsGenericType;
		}

		/// <summary>A deep copy of a serialized value; references into the copied hierarchy point at the copies.</summary>
		private static object Copy(object _value, Dictionary<object, object> _map)
		{
			if (_value == null) return null;
			Type t = _value.GetType();
			if (_value is Object) return Map(_value, _map);
			if (t.IsPrimitive || t.IsEnum || _value is string) return _value;
			if (_value is AnimationCurve curve) return new AnimationCurve(curve.keys);
			if (_value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; ++i) copy.SetValue(Copy(array.GetValue(i), _map), i);
				return copy;
			}
			if (_value is IList list && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(Copy(item, _map));
				return copy;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine") return _value;
			object result = Activator.CreateInstance(t, true);
			CopyFields(_value, result, _map, true);
			return result;
		}
	}
}
