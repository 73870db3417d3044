/*
 * Plays the example scene from CGameScene.Build through taps, keyboard entry and engine frames or
 * time, then inspects CBallManager, the ball components, sprite file names and labels. A round
 * goes from a mode tap, through spawning until the manager reaches Playing, to pairs of draw taps
 * and then quit. Balls come from a pool in CBallObjects that is reused across rounds. Engine.Reset
 * inside a test keeps the save folder, so the second StartGame sees the saved range and counts, as
 * a new start of the program would.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// The ball-drawing game (jobs 1 to 5), played through the example's own scene with taps and
	/// frames, as its users play it.
	/// </summary>
	public class GameTests : EngineTest
	{
		/// <summary>
		/// Ball colour by tens of the number: index (n - 1) / 10, and 0 for n up to 10.
		/// </summary>
		private static readonly string[] BallColours = { "white", "aqua", "purple", "green", "yellow", "blue", "red", "orange", "gray", "black" };

		private static CGameScene StartGame()
		{
			CGameScene scene = CGameScene.Build();
			Engine.Frame();
			return scene;
		}

		/// <summary>Taps a mode button and waits until the spawning is over.</summary>
		private static void PlayMode(CGameScene _scene, int _mode)
		{
			CGameScene.Tap(CGameScene.ModeButtons[_mode]);
			// Capped at 1000 frames so a spawn that never ends fails a later assertion instead of
			// hanging.
			for (int i = 0; i < 1000 && _scene.m_Manager.m_State != CBallManager._State.Playing; ++i)
			{
				Engine.Frame();
			}
		}

		/// <summary>
		/// Ball count per mode button. Mode 3 follows the user range, which is 1 - 49 at start.
		/// </summary>
		[Theory]
		[InlineData(0, 49)]
		[InlineData(1, 80)]
		[InlineData(2, 99)]
		[InlineData(3, 49)]
		[InlineData(4, 60)]
		[InlineData(5, 30)]
		[InlineData(6, 30)]
		public void ChoosingAModeSpawnsItsBallsOverTimeIntoTheDrum(int _mode, int _count)
		{
			CGameScene scene = StartGame();
			CBallManager manager = scene.m_Manager;
			string mode = CGameScene.ModeNames[_mode];
			Vector3 centre = manager.m_Center.transform.position;

			CGameScene.Tap(CGameScene.ModeButtons[_mode]);
			Assert.False(scene.m_Menu.activeSelf);
			// After one second only about 8 to 11 balls exist, so spawning is spread over time.
			// The draw button stays off until Playing.
			Engine.Run(1.0f);
			Assert.InRange(manager.m_Balls.Count, 8, 11);
			Assert.False(manager.m_PressButtonOn.activeSelf);

			bool bounced = false;
			while (manager.m_State != CBallManager._State.Playing)
			{
				int before = manager.m_Balls.Count;
				Engine.Frame();
				// A new ball appears at a spawn point and takes one step.
				Assert.All(manager.m_Balls.Skip(before), b => Assert.Contains(manager.m_SpawnPoints, p => Vector3.Magnitude(p.transform.position - b.transform.position) < 12f));
				foreach (GameObject ball in manager.m_Balls)
				{
					// Every ball stays inside the drum radius, plus 0.01 for float error. At least
					// one must move upward at some point, which shows a bounce.
					Assert.True(Vector3.Magnitude(ball.transform.position - centre) <= manager.m_Radius + 0.01f);
					bounced |= ball.GetComponent<CBall>().m_Direction.y > 0;
				}
			}

			Assert.True(bounced);
			Assert.Equal(_count, manager.m_Balls.Count);
			Assert.True(manager.m_PressButtonOn.activeSelf);
			Assert.Equal("main_gametype_" + mode + ".png", manager.m_Title.m_Misc.m_Filename);
			Assert.Equal(_mode < 4, manager.m_DrawenUI.activeSelf);
			// The gametype event is recorded twice, and mode 3 is recorded as "userdefined".
			Assert.Equal(2, Engine.DeviceCalls.Count(c => c == "Analytics.CustomEvent(gametype, " + (_mode == 3 ? "userdefined" : mode) + "=1)"));

			List<CBall> balls = manager.m_Balls.Select(b => b.GetComponent<CBall>()).ToList();
			Assert.Equal(Enumerable.Range(1, _count), balls.Select(b => b.m_ActualNumber).OrderBy(n => n));
			// The sorted numbers are 1 to _count but the spawn order is not, so the numbers are
			// shuffled.
			Assert.NotEqual(Enumerable.Range(1, _count), balls.Select(b => b.m_ActualNumber));
			foreach (CBall ball in balls)
			{
				int n = ball.m_ActualNumber;
				string face, colour;
				switch (_mode)
				{
					case 4:
						// Dice faces cycle through six: n = 7 gives dice_2 and colour index 1,
						// blue.
						face = "dice_" + (n % 6 + 1);
						colour = new[] { "red", "blue", "gray", "aqua", "yellow", "black" }[n % 6];
						break;
					case 5:
						// Modes 5 and 6 choose face and colour by the parity of the number.
						face = n % 2 == 0 ? "true" : "false";
						colour = n % 2 == 0 ? "white" : "purple";
						break;
					case 6:
						face = n % 2 == 0 ? "tick" : "cross";
						colour = n % 2 == 0 ? "green" : "red";
						break;
					default:
						face = n.ToString();
						// Example: n = 10 gives white, n = 11 gives (11 - 1) / 10 = 1, aqua, n =
						// 21 gives purple and n = 99 gives 9, black.
						colour = BallColours[n <= 10 ? 0 : (n - 1) / 10];
						break;
				}
				Assert.True(ball.gameObject.activeSelf);
				Assert.Equal("numbers/" + face + ".png", ball.m_Number.m_Misc.m_Filename);
				Assert.Equal("ball_" + colour + ".png", ball.m_Ball.m_Misc.m_Filename);
			}
		}

		/// <summary>Every vertex of the ball's four sprite layers is drawn at full alpha.</summary>
		private static void AssertDrawnAtFullAlpha(GameObject _ball)
		{
			CBall ball = _ball.GetComponent<CBall>();
			foreach (CSpriteQuad layer in new[] { ball.m_Shadow, ball.m_Ball, ball.m_Number, ball.m_Highlight })
			{
				// Checks the vertex colours of each layer's mesh, not the quad's colour setting.
				Assert.All(layer.m_InternalQuadData.m_GameObject.GetComponent<MeshFilter>().sharedMesh.colors, c => Assert.Equal(1f, c.a));
			}
		}

		[Fact]
		public void DrawingMovesTheNextBallToTheHoleAndEarlierOnesIntoTheTubeNewestFirst()
		{
			CGameScene scene = StartGame();
			CBallManager manager = scene.m_Manager;
			PlayMode(scene, 0);

			List<GameObject> drawn = new List<GameObject>();
			for (int i = 0; i < 49; ++i)
			{
				CGameScene.Tap(CGameScene.DrawButton);
				// Single fails unless each tap selects exactly one new ball.
				GameObject ball = manager.m_Balls.Single(b => b.GetComponent<CBall>().m_State == CBall._State.Selected && !drawn.Contains(b));
				drawn.Add(ball);
				Assert.Equal(manager.m_CenterDrawHole.transform.position, ball.transform.position);
				Assert.Equal(ball.GetComponent<CBall>().m_ActualNumber.ToString(), scene.m_NumberLabel.m_DefaultText);
				Assert.Equal("1", scene.m_CountLabel.m_DefaultText);
				Assert.Equal(i == 48 ? "ALL DRAWN" : string.Empty, scene.m_AllDrawnLabel.m_DefaultText);
				Assert.False(manager.m_PressButtonOn.activeSelf);
				Assert.True(manager.m_PressButtonOff.activeSelf);
				AssertDrawnAtFullAlpha(ball);

				// The tube shows the earlier draws, newest in slot 0; older ones are hidden.
				for (int d = 0; d < i; ++d)
				{
					// The newest earlier draw (d = i - 1) sits in slot 0. Only slots 0 to 7 exist,
					// so with i = 10 and d = 1, slot 8 is hidden.
					int slot = i - 1 - d;
					Assert.Equal(slot < 8, drawn[d].activeSelf);
					if (slot < 8)
					{
						Assert.Equal(manager.m_TubeBallCenters[slot].transform.position, drawn[d].transform.position);
						AssertDrawnAtFullAlpha(drawn[d]);
					}
				}

				// The second tap leaves the number label unchanged. After one second the button is
				// back on, except after the last ball.
				CGameScene.Tap(CGameScene.DrawButton);
				Assert.Equal(ball.GetComponent<CBall>().m_ActualNumber.ToString(), scene.m_NumberLabel.m_DefaultText);
				Engine.Run(1.0f);
				Assert.Equal(i < 48, manager.m_PressButtonOn.activeSelf);
			}
			Assert.Equal(Enumerable.Range(1, 49), drawn.Select(b => b.GetComponent<CBall>().m_ActualNumber).OrderBy(n => n));

			// Quitting the finished round clears the "ALL DRAWN" label from the screen.
			CGameScene.Tap(CGameScene.QuitButton);
			// Quitting leaves the label's mesh with no vertices.
			Assert.Empty(scene.m_AllDrawnLabel.m_ActualGameObject.GetComponent<MeshFilter>().sharedMesh.vertices);
		}

		[Fact]
		public void CountsAndTheUserRangePersistAcrossRuns()
		{
			CGameScene scene = StartGame();
			Assert.Equal("1 - 49", scene.m_RangeLabel.m_DefaultText);
			CGameScene.Tap(CGameScene.RangeButton);
			// Typing "1" limits the user range to a single ball, which makes the draw result
			// certain.
			Engine.FinishKeyboard("1");
			Engine.Frame();
			Assert.Equal("1 - 1", scene.m_RangeLabel.m_DefaultText);
			PlayMode(scene, 3);
			CGameScene.Tap(CGameScene.DrawButton);
			Assert.Equal("1", scene.m_NumberLabel.m_DefaultText);
			Assert.Equal("1", scene.m_CountLabel.m_DefaultText);

			// A second run on the same save folder.
			Engine.Reset();
			scene = StartGame();
			Assert.Equal("1 - 1", scene.m_RangeLabel.m_DefaultText);
			PlayMode(scene, 3);
			Assert.Single(scene.m_Manager.m_Balls);
			CGameScene.Tap(CGameScene.DrawButton);
			Assert.Equal("1", scene.m_NumberLabel.m_DefaultText);
			// The count grows across runs, from "1" to "2", because it is saved.
			Assert.Equal("2", scene.m_CountLabel.m_DefaultText);
		}

		/// <summary>
		/// Typed values are clamped to 1..99: 150 gives 99 and 0 gives 1.
		/// </summary>
		[Theory]
		[InlineData("150", "1 - 99", 99)]
		[InlineData("0", "1 - 1", 1)]
		[InlineData("42", "1 - 42", 42)]
		public void TheTypedUserRangeIsClampedToTheBallPool(string _typed, string _label, int _balls)
		{
			CGameScene scene = StartGame();
			CGameScene.Tap(CGameScene.RangeButton);
			Engine.FinishKeyboard(_typed);
			Engine.Frame();
			Assert.Equal(_label, scene.m_RangeLabel.m_DefaultText);
			PlayMode(scene, 3);
			Assert.Equal(_balls, scene.m_Manager.m_Balls.Count);
		}

		[Fact]
		public void QuittingIsRefusedWhileSpawningThenShowsTheAdAndReturnsTheBalls()
		{
			CGameScene scene = StartGame();
			CBallManager manager = scene.m_Manager;
			CGameScene.Tap(CGameScene.ModeButtons[2]);
			Engine.Run(1.5f);
			// 1.5 s into spawning 99 balls, the quit tap is ignored: the manager stays active and
			// still spawning.
			CGameScene.Tap(CGameScene.QuitButton);
			Assert.True(manager.gameObject.activeSelf);
			Assert.False(scene.m_Menu.activeSelf);
			Assert.Equal(CBallManager._State.Spawning, manager.m_State);

			PlayMode(scene, 2);
			CGameScene.Tap(CGameScene.DrawButton);
			Engine.Run(1.0f);
			CGameScene.Tap(CGameScene.DrawButton);
			// A fullscreen ad is loaded after two draw taps, and quitting shows it, so it is no
			// longer loaded.
			Assert.True(CGoogleAds.Instance.isFullscreenLoaded());
			CGameScene.Tap(CGameScene.QuitButton);
			Assert.False(CGoogleAds.Instance.isFullscreenLoaded());
			Assert.False(manager.gameObject.activeSelf);
			Assert.True(scene.m_Menu.activeSelf);
			Assert.Empty(manager.m_Balls);
			Assert.Empty(manager.m_BallsInTheTube);
			// Every pooled ball is inactive and Hidden, so the next round starts from a clean
			// pool.
			Assert.All(CBallObjects.Instance.m_Balls, b => Assert.False(b.activeSelf));
			Assert.All(CBallObjects.Instance.m_Balls, b => Assert.Equal(CBall._State.Hidden, b.GetComponent<CBall>().m_State));

			// A mode button starts the next round afresh.
			PlayMode(scene, 1);
			Assert.True(manager.gameObject.activeSelf);
			Assert.Equal(80, manager.m_Balls.Count);
			Assert.Equal(80, manager.m_Balls.Count(b => b.activeSelf));
			Assert.False(manager.m_PressButtonOff.activeSelf);
			CGameScene.Tap(CGameScene.DrawButton);
			// The first draw of the new round has draw id 1, so the counter restarts with each
			// round.
			Assert.Equal(1, manager.m_DrawBallID);
		}

		[Fact]
		public void TheStatsPanelPicksItsImagesHidesAMissingNumberAndFadesOut()
		{
			StartGame();
			GameObject root = new GameObject("StatsRoot");
			root.SetActive(false);
			// The stats parts are wired up under an inactive root, and the six frames let them
			// start.
			CBallStatsData stats = CGameScene.Make("Stats", root).AddComponent<CBallStatsData>();
			stats.m_Ball = CGameScene.Sprite("StatsBall", root, new Vector2(512, 384), "large_red_ball.png");
			stats.m_Number = CGameScene.Sprite("StatsNumber", root, new Vector2(512, 384), "1.png");
			stats.m_ActualNumber = CGameScene.Label("Actual", root, new Vector2(512, 300));
			stats.m_DrawnNumber = CGameScene.Label("Drawn", root, new Vector2(512, 260));
			stats.m_FadeOut = CGameScene.Make("Fade", root).AddComponent<CLegacyArrayFade>();
			stats.m_FadeOut.m_Quads.Add(stats.m_Ball);
			stats.m_FadeOut.m_Quads.Add(stats.m_Number);
			stats.m_FadeOut.m_Time = 0.5f;
			root.SetActive(true);
			Engine.Frames(6);

			int[] ids = { 10, 11, 42, 90, 91, 99 };
			// The large images use their own colour names, such as cyan and grey. Id 90 is grey
			// while 91 and 99 are black, so these ids test the edges of the bands.
			string[] balls = { "white", "cyan", "yellow", "grey", "black", "black" };
			for (int i = 0; i < ids.Length; ++i)
			{
				stats.UpdateGraphics(ids[i]);
				Assert.Equal("large_" + balls[i] + "_ball.png", stats.m_Ball.m_Misc.m_Filename);
				Assert.Equal(ids[i] + ".png", stats.m_Number.m_Misc.m_Filename);
			}

			stats.UpdateValues(7, 3);
			Assert.True(stats.m_ActualNumber.gameObject.activeSelf);
			Assert.Equal("7", stats.m_ActualNumber.m_DefaultText);
			// A negative actual number hides its label, but the drawn number still updates.
			stats.UpdateValues(-1, 5);
			Assert.False(stats.m_ActualNumber.gameObject.activeSelf);
			Assert.Equal("5", stats.m_DrawnNumber.m_DefaultText);

			// Destroy starts the 0.5 s fade: alpha is about half at 0.25 s and 0 on every quad and
			// mesh colour by 0.55 s.
			stats.Destroy();
			Engine.Run(0.25f);
			Assert.InRange(stats.m_Ball.m_ColourAndMaterial.m_Colour.a, 0.4f, 0.6f);
			Engine.Run(0.3f);
			foreach (CSpriteQuad quad in stats.m_FadeOut.m_Quads)
			{
				Assert.Equal(0.0f, quad.m_ColourAndMaterial.m_Colour.a);
				Assert.All(quad.m_ActualGameObject.GetComponent<MeshFilter>().sharedMesh.colors, c => Assert.Equal(0.0f, c.a));
			}
		}
	}
}
