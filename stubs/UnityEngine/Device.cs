// Engine stand-in: a plain replacement for Unity's audio, particle, device (Android bridge,
// vibration, analytics) and web types, written for this project. No sound plays and no device is
// reached: the device stand-ins log each call and keep it in Engine.DeviceCalls for the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>A sound of a given length.</summary>
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		/// <summary>A clip whose length is read from a WAV header (data size over byte rate).</summary>
		internal static AudioClip FromWav(byte[] _data)
		{
			int byteRate = 0, dataSize = 0;
			for (int at = 12; at + 8 <= _data.Length;)
			{
				string id = System.Text.Encoding.ASCII.GetString(_data, at, 4);
				int size = BitConverter.ToInt32(_data, at + 4);
				if (id == "fmt ") byteRate = BitConverter.ToInt32(_data, at + 16);
				if (id == "data") { dataSize = size; break; }
				at += 8 + size + (size & 1);
			}
			return new AudioClip { length = byteRate > 0 ? (float)dataSize / byteRate : 0.0f };
		}
	}

	/// <summary>Plays a clip: isPlaying from Play until Stop or, unless looping, until the clip's length has passed.</summary>
	public sealed class AudioSource : Behaviour
	{
		private float m_StartedAt = -1.0f;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1.0f;
		public bool loop { get; set; }
		public void Play() { m_StartedAt = Time.time; }
		public void Stop() { m_StartedAt = -1.0f; }
		public bool isPlaying
		{
			get
			{
				if (m_StartedAt < 0.0f || clip == null) return false;
				return loop || Time.time - m_StartedAt < clip.length;
			}
		}
	}

	/// <summary>A particle system that is alive for its duration (5 s) after it was made.</summary>
	public sealed class ParticleSystem : Component
	{
		private readonly float m_Created = Time.time;
		public float duration { get { return 5.0f; } }
		public bool IsAlive() { return Time.time - m_Created < duration; }
	}

	/// <summary>The Android vibrator, as a logged call.</summary>
	public static class Handheld
	{
		public static void Vibrate() { Device.Record("Handheld.Vibrate()"); }
	}

	/// <summary>Logs device calls for the host.</summary>
	internal static class Device
	{
		internal static void Record(string _call)
		{
			Engine.DeviceCalls.Add(_call);
			Debug.Log("[device] " + _call);
		}

		internal static string Args(object[] _args)
		{
			return string.Join(", ", _args.Select(a => a is Array arr ? "[" + string.Join(",", arr.Cast<object>()) + "]" : a is AndroidJavaObject j ? j.m_Name : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)));
		}
	}

	/// <summary>A Java object on the Android side; each call is logged, an object result is a new stand-in.</summary>
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string m_Name;
		public AndroidJavaObject(string _className, params object[] _args)
		{
			m_Name = _className;
			Device.Record("new " + _className + "(" + Device.Args(_args) + ")");
		}
		internal AndroidJavaObject(string _name, bool _silent) { m_Name = _name; }

		public void Call(string _method, params object[] _args) { Device.Record(m_Name + "." + _method + "(" + Device.Args(_args) + ")"); }
		public T Call<T>(string _method, params object[] _args)
		{
			Call(_method, _args);
			return Result<T>(m_Name + "." + _method + "()");
		}
		public T GetStatic<T>(string _field)
		{
			Device.Record(m_Name + "." + _field);
			return Result<T>(_field);
		}
		private static T Result<T>(string _name)
		{
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(_name, true);
			if (typeof(T) == typeof(string)) return (T)(object)_name;
			return default(T);
		}
		public void Dispose() { }
	}

	/// <summary>A Java class on the Android side.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string _className) : base(_className, true) { Device.Record("class " + _className); }
	}

	/// <summary>A web request: a real HTTP GET.</summary>
	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private readonly Task m_Task;
		public string url { get; private set; }
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return m_Task.IsCompleted; } }

		public WWW(string _url)
		{
			url = _url;
			m_Task = Fetch();
		}

		private async Task Fetch()
		{
			try
			{
				using (HttpResponseMessage r = await s_Client.GetAsync(url).ConfigureAwait(false))
				{
					text = await r.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!r.IsSuccessStatusCode) error = ((int)r.StatusCode) + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public void Dispose() { }
	}
}

namespace UnityEngine.Analytics
{
	/// <summary>The analytics service, as logged events.</summary>
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string _name, IDictionary<string, object> _data)
		{
			string values = _data == null ? string.Empty : string.Join(", ", _data.Select(p => p.Key + "=" + p.Value));
			Device.Record("Analytics.CustomEvent(" + _name + (values.Length > 0 ? ", " + values : string.Empty) + ")");
			return AnalyticsResult.Ok;
		}
	}

	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }
}

namespace UnityEngine.UI
{
	/// <summary>A UI text element; keeps its text.</summary>
	public class Text : Behaviour
	{
		public string text { get; set; } = string.Empty;
	}
}

namespace UnityEngine.Assertions.Must { internal static class MustExtensions { } }
