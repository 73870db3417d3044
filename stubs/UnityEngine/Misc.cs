// Engine stand-in: a plain replacement for Unity's small services (time, logging, resources,
// player settings, application, input, screen, GUI labels, on-screen keyboard, attributes),
// written for this project. Settings the host may change are public fields or setters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Frame time.</summary>
	public static class Time
	{
		/// <summary>The step of a frame, in FixedUpdate and Update alike (a host setting).</summary>
		public static float deltaTime = 0.02f;
		public static float fixedDeltaTime { get { return deltaTime; } }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get { return time; } }
		public static int frameCount { get; internal set; }
	}

	/// <summary>Log lines go to standard output.</summary>
	public static class Debug
	{
		public static void Log(object _message) { Console.WriteLine(_message); }
		public static void Log(object _message, Object _context) { Log(_message); }
		public static void LogWarning(object _message) { Console.WriteLine("Warning: " + _message); }
		public static void LogError(object _message) { Console.WriteLine("Error: " + _message); }
		public static void LogError(object _message, Object _context) { LogError(_message); }
		public static void LogException(Exception _e) { Console.WriteLine("Exception: " + _e); }
	}

	/// <summary>A text file loaded from the resources folder.</summary>
	public class TextAsset : Object
	{
		private readonly string m_Text;
		public TextAsset() : this(string.Empty) { }
		public TextAsset(string _text) { m_Text = _text ?? string.Empty; }
		public string text { get { return m_Text; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(m_Text); } }
	}

	/// <summary>Loads files from the resources folder (a host setting).</summary>
	public static class Resources
	{
		/// <summary>The folder Resources.Load reads (a host setting).</summary>
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string _path) { return Load(_path, typeof(Object)); }
		/// <summary>.xml/.txt as TextAsset, .png as Texture2D, .wav as AudioClip; null when missing.</summary>
		public static Object Load(string _path, Type _type)
		{
			if (string.IsNullOrEmpty(_path)) return null;
			string full = Path.Combine(Folder, _path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal))
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				string name = Path.GetFileNameWithoutExtension(file);
				Object result = null;
				if ((ext == ".xml" || ext == ".txt" || ext == ".bytes" || ext == ".json") && _type.IsAssignableFrom(typeof(TextAsset)))
				{
					result = new TextAsset(File.ReadAllText(file));
				}
				else if (ext == ".png" && _type.IsAssignableFrom(typeof(Texture2D)))
				{
					byte[] head = new byte[24];
					using (FileStream s = File.OpenRead(file)) s.ReadExactly(head, 0, 24);
					result = new Texture2D(BigEndian(head, 16), BigEndian(head, 20));
				}
				else if (ext == ".wav" && _type.IsAssignableFrom(typeof(AudioClip)))
				{
					result = AudioClip.FromWav(File.ReadAllBytes(file));
				}
				if (result != null)
				{
					result.name = name;
					return result;
				}
			}
			return null;
		}

		private static int BigEndian(byte[] _b, int _at) { return (_b[_at] << 24) | (_b[_at + 1] << 16) | (_b[_at + 2] << 8) | _b[_at + 3]; }

		/// <summary>Every live object of the type, active or not.</summary>
		public static Object[] FindObjectsOfTypeAll(Type _type) { return Engine.FindAll(_type, true); }
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>Strings and ints kept in memory, written to a file under persistentDataPath on Save.
	/// Each key keeps its type: a string read of an int key gives the default, and the other way round.</summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		public static bool HasKey(string _key) { return s_Values.ContainsKey(_key); }
		public static string GetString(string _key) { return GetString(_key, string.Empty); }
		public static string GetString(string _key, string _default) { object v; return s_Values.TryGetValue(_key, out v) && v is string s ? s : _default; }
		public static void SetString(string _key, string _value) { s_Values[_key] = _value ?? string.Empty; }
		public static int GetInt(string _key) { return GetInt(_key, 0); }
		public static int GetInt(string _key, int _default) { object v; return s_Values.TryGetValue(_key, out v) && v is int i ? i : _default; }
		public static void SetInt(string _key, int _value) { s_Values[_key] = _value; }
		public static void DeleteKey(string _key) { s_Values.Remove(_key); }
		public static void DeleteAll() { s_Values.Clear(); }

		/// <summary>Writes every key to the file, one line each: s or i, the escaped key, the escaped value.</summary>
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, s_Values.Select(p => (p.Value is int ? "i " : "s ") + Uri.EscapeDataString(p.Key) + " " + Uri.EscapeDataString(p.Value.ToString())));
		}

		/// <summary>Reads the saved file back, as at program start.</summary>
		internal static void Load()
		{
			s_Values.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split(' ');
				if (parts.Length != 3) continue;
				string value = Uri.UnescapeDataString(parts[2]);
				s_Values[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? (object)int.Parse(value) : value;
			}
		}

		static PlayerPrefs() { Load(); }
	}

	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	/// <summary>The application: data folder, language and frame rate settings.</summary>
	public static class Application
	{
		/// <summary>Where saved data goes (a host setting).</summary>
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "games-persistent");
		/// <summary>The device language (a host setting).</summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>Writes a blank PNG of the screen size times the factor.</summary>
		public static void CaptureScreenshot(string _path, int _superSize)
		{
			int f = Math.Max(1, _superSize);
			Png.WriteBlank(_path, Screen.width * f, Screen.height * f);
		}
	}

	/// <summary>Writes blank (transparent) PNG files.</summary>
	internal static class Png
	{
		internal static void WriteBlank(string _path, int _width, int _height)
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(_path));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			byte[] raw = new byte[(_width * 4 + 1) * _height];
			byte[] z;
			using (MemoryStream ms = new MemoryStream())
			{
				using (var zs = new System.IO.Compression.ZLibStream(ms, System.IO.Compression.CompressionLevel.Fastest)) zs.Write(raw, 0, raw.Length);
				z = ms.ToArray();
			}
			using (FileStream f = File.Create(_path))
			{
				f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				byte[] ihdr = new byte[13];
				Put(ihdr, 0, _width); Put(ihdr, 4, _height);
				ihdr[8] = 8; ihdr[9] = 6;
				Chunk(f, "IHDR", ihdr);
				Chunk(f, "IDAT", z);
				Chunk(f, "IEND", new byte[0]);
			}
		}
		private static uint Crc(byte[] _data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in _data)
			{
				c ^= b;
				for (int k = 0; k < 8; ++k) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return ~c;
		}
		private static void Put(byte[] _b, int _at, int _v) { _b[_at] = (byte)(_v >> 24); _b[_at + 1] = (byte)(_v >> 16); _b[_at + 2] = (byte)(_v >> 8); _b[_at + 3] = (byte)_v; }
		private static void Chunk(Stream _s, string _type, byte[] _data)
		{
			byte[] len = new byte[4]; Put(len, 0, _data.Length);
			byte[] body = System.Text.Encoding.ASCII.GetBytes(_type).Concat(_data).ToArray();
			byte[] crc = new byte[4]; Put(crc, 0, (int)Crc(body));
			_s.Write(len, 0, 4); _s.Write(body, 0, body.Length); _s.Write(crc, 0, 4);
		}
	}

	/// <summary>The screen size (host settings).</summary>
	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	/// <summary>Facts about the device.</summary>
	public static class SystemInfo
	{
		/// <summary>A stable id made from the machine's name and user.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	/// <summary>One finger on the screen.</summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12 }

	/// <summary>Touches, mouse and keys: state the host sets for the next frame.</summary>
	public static class Input
	{
		internal static Touch[] s_Touches = new Touch[0];
		internal static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
		private static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		private static HashSet<KeyCode> s_HeldBefore = new HashSet<KeyCode>();
		private static bool s_NextMouse, s_Mouse, s_MouseBefore;
		private static Vector3 s_NextMousePosition;

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton(int _button) { return _button == 0 && s_Mouse; }
		public static bool GetMouseButtonDown(int _button) { return _button == 0 && s_Mouse && !s_MouseBefore; }
		public static bool GetMouseButtonUp(int _button) { return _button == 0 && !s_Mouse && s_MouseBefore; }
		public static bool GetKey(KeyCode _key) { return s_Held.Contains(_key); }
		public static bool GetKeyDown(KeyCode _key) { return s_Held.Contains(_key) && !s_HeldBefore.Contains(_key); }
		public static bool GetKeyUp(KeyCode _key) { return !s_Held.Contains(_key) && s_HeldBefore.Contains(_key); }

		internal static void SetMouse(bool _down, Vector3 _position) { s_NextMouse = _down; s_NextMousePosition = _position; }
		internal static void BeginFrame()
		{
			s_Held = new HashSet<KeyCode>(s_Pressed);
			s_Mouse = s_NextMouse;
			mousePosition = s_NextMousePosition;
		}
		internal static void EndFrame()
		{
			s_HeldBefore = s_Held;
			s_MouseBefore = s_Mouse;
			s_Pressed.Clear();
			s_Touches = new Touch[0];
		}
		internal static void Reset()
		{
			s_Touches = new Touch[0];
			s_Pressed.Clear();
			s_Held = new HashSet<KeyCode>();
			s_HeldBefore = new HashSet<KeyCode>();
			s_NextMouse = s_Mouse = s_MouseBefore = false;
		}
	}

	/// <summary>The on-screen keyboard; the host types into it and finishes it.</summary>
	public sealed class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_Open;
		public string text { get; set; }
		public bool done { get; internal set; }
		public bool active { get; set; }
		private TouchScreenKeyboard(string _text) { text = _text; active = true; }
		/// <summary>Opens the keyboard with a starting text.</summary>
		public static TouchScreenKeyboard Open(string _text)
		{
			s_Open = new TouchScreenKeyboard(_text);
			return s_Open;
		}
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

	/// <summary>The GUI event being handled.</summary>
	public sealed class Event
	{
		public static Event current { get; internal set; } = new Event { type = EventType.Layout };
		public EventType type { get; set; }
	}

	/// <summary>Text colour of a GUI style state.</summary>
	public sealed class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	/// <summary>How GUI text is drawn.</summary>
	public sealed class GUIStyle
	{
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	/// <summary>Immediate-mode GUI: labels are recorded for the host.</summary>
	public static class GUI
	{
		public static void Label(Rect _position, string _text) { Engine.Labels.Add((_position, _text)); }
		public static void Label(Rect _position, string _text, GUIStyle _style) { Engine.Labels.Add((_position, _text)); }
	}

	/// <summary>Serializes a private field.</summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	/// <summary>Hides a field in the inspector.</summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	/// <summary>Runs a script in the editor too.</summary>
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	/// <summary>The menu path of a component.</summary>
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string _menu) { } }
}
