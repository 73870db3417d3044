using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Games.Tests
{
	/// <summary>
	/// Base of every test: the stand-in's world is static, so each test starts from an empty
	/// world with its own save folder, as a fresh program start.
	/// </summary>
	public abstract class EngineTest : IDisposable
	{
		protected readonly string m_SaveFolder;
		private readonly CultureInfo m_Culture = CultureInfo.CurrentCulture;

		protected EngineTest()
		{
			m_SaveFolder = Path.Combine(Path.GetTempPath(), "games-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(m_SaveFolder);
			Application.persistentDataPath = m_SaveFolder;
			Application.systemLanguage = SystemLanguage.English;
			Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			Screen.width = 1024;
			Screen.height = 768;
			Engine.Reset();
		}

		/// <summary>A new object under _parent (null for the root), as a scene holds it.</summary>
		protected static GameObject Make(string _name, GameObject _parent = null)
		{
			GameObject go = new GameObject(_name);
			if (_parent != null)
			{
				go.transform.parent = _parent.transform;
			}
			return go;
		}

		/// <summary>A message as the inspector would set it: send _method with _arguments to _target.</summary>
		protected static ComponentMessenger.MessageData Message(Component _target, string _method, string _arguments = "", _ObjectFunction _type = _ObjectFunction.None)
		{
			return CGameScene.Message(_target, _method, _arguments, _type);
		}

		/// <summary>Runs the rest of the test in a locale whose decimal separator is a comma.</summary>
		protected static void UseCommaDecimals()
		{
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		}

		/// <summary>What _run writes to the console: Debug.Log lines and what a frame throws.</summary>
		protected static string ConsoleOutput(Action _run)
		{
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try { _run(); } finally { Console.SetOut(console); }
			return log.ToString();
		}

		public void Dispose()
		{
			CultureInfo.CurrentCulture = m_Culture;
			Engine.Reset();
			try { Directory.Delete(m_SaveFolder, true); } catch (IOException) { }
		}
	}
}
