using System.Linq;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>Job 28: the on-screen log (Util.Log, Game.OnGUI, Debug.Logging) and CDebugDataDisplay.</summary>
	public class DebugDisplayTests : EngineTest
	{
		private Game m_Game;

		private void Scene()
		{
			GameObject root = Make("Scene");
			root.SetActive(false);
			m_Game = Make("Game", root).AddComponent<Game>();
			root.SetActive(true);
			Engine.Frame();
		}

		private void Log(int _from, int _to)
		{
			for (int i = _from; i < _to; ++i) Message(m_Game, "DebugMessage", "line " + i).Send(null);
		}

		private static void Key(KeyCode _key)
		{
			Engine.PressKey(_key);
			Engine.Frame();
		}

		private static string First { get { return Engine.Labels.Count > 0 ? Engine.Labels[0].text : null; } }

		[Fact]
		public void LogLinesShowOnScreenNewestLast()
		{
			Scene();

			// 768 / 20 = 38.4 rows: from the 39th line on each new line moves the view down one.
			Log(0, 45);
			Engine.Frame();

			Assert.Equal(38, Engine.Labels.Count);
			Assert.Equal((new Rect(0, 0, 800, 20), "Game:DebugMessage:line 7"), Engine.Labels[0]);
			Assert.Equal((new Rect(0, 37 * 20, 800, 20), "Game:DebugMessage:line 44"), Engine.Labels[37]);
		}

		[Fact]
		public void KeysLockScrollJumpAndHideTheLog()
		{
			Scene();
			Key(KeyCode.End);	// on an empty log: the view stays at the top
			Log(0, 1);
			Engine.Frame();
			Assert.Equal(new[] { "Game:DebugMessage:line 0" }, Engine.Labels.Select(l => l.text));
			Log(1, 45);

			Key(KeyCode.Home);
			Key(KeyCode.Home);	// inside the 0.32 s guard: ignored, still locked
			Log(45, 46);
			Engine.Frame();
			Assert.Equal("Game:DebugMessage:line 7", First);

			Engine.Run(0.4f);
			Key(KeyCode.Home);	// unlocked: the next line moves the view again
			Log(46, 47);
			Engine.Frame();
			Assert.Equal("Game:DebugMessage:line 8", First);

			Key(KeyCode.PageUp);
			Assert.Equal("Game:DebugMessage:line 7", First);
			Key(KeyCode.PageDown);
			Key(KeyCode.PageDown);
			Assert.Equal("Game:DebugMessage:line 9", First);

			Key(KeyCode.PageUp);
			Key(KeyCode.PageUp);
			Key(KeyCode.End);	// the last screenful: lines 9 to 46
			Assert.Equal(Enumerable.Range(9, 38).Select(n => "Game:DebugMessage:line " + n), Engine.Labels.Select(l => l.text));

			Engine.Run(0.4f);
			Key(KeyCode.F1);
			Assert.Empty(Engine.Labels);
			Message(m_Game, "DebugMessage", "hidden").Send(null);	// not kept while off
			Engine.Run(0.4f);
			Key(KeyCode.F1);
			Assert.Equal(Enumerable.Range(9, 38).Select(n => "Game:DebugMessage:line " + n), Engine.Labels.Select(l => l.text));
		}

		[Fact]
		public void DataDisplayShowsLabelsAndLiveFields()
		{
			GameObject root = Make("Scene");
			root.SetActive(false);
			Debug.CDebugDataDisplay display = Make("DebugData", root).AddComponent<Debug.CDebugDataDisplay>();
			Game game = Make("Game", root).AddComponent<Game>();
			root.SetActive(true);
			Engine.Frame();

			Debug.CDebugDataDisplay.Instance.AddLabel(new Rect(10, 10, 200, 20), "Stats");
			Debug.CDebugDataDisplay.Instance.AddData(new Rect(10, 30, 200, 20), "Drag", game, "MinDistance");
			Engine.Frame();
			Assert.Equal(new[] { (new Rect(10, 10, 200, 20), "Stats"), (new Rect(10, 30, 200, 20), "Drag : 10") }, Engine.Labels);

			game.m_MinDistanceDraggedClick = 25.0f;
			Engine.Frame();
			Assert.Equal("Drag : 25", Engine.Labels[1].text);

			display.m_Enable = false;
			Debug.CDebugDataDisplay.Instance.AddLabel(new Rect(10, 50, 200, 20), "Ignored");
			Engine.Frame();
			Assert.Empty(Engine.Labels);

			display.m_Enable = true;
			Engine.Frame();
			Assert.Equal(new[] { "Stats", "Drag : 25" }, Engine.Labels.Select(l => l.text));

			// A name matching no field adds nothing; a field holding null shows empty; later entries still draw.
			display.AddData(new Rect(10, 50, 200, 20), "Missing", game, "NoSuchField");
			display.AddData(new Rect(10, 70, 200, 20), "Clicks", game, "GlobalClickList");
			display.AddLabel(new Rect(10, 90, 200, 20), "End");
			Engine.Frame();
			Assert.Equal(new[] { "Stats", "Drag : 25", "Clicks : ", "End" }, Engine.Labels.Select(l => l.text));
		}
	}
}
