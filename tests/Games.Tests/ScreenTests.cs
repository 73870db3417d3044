using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>Job 29: Game.CheckOrientation, the F10 screenshot and double clicks.</summary>
	public class ScreenTests : EngineTest
	{
		private Camera m_Camera;
		private Camera m_Extra;
		private Game m_Game;

		/// <summary>The 2D camera, an extra camera, the controller and Game (designed 1024x768), as the game's scene holds them.</summary>
		private void Scene(bool _fitWidth, float _scale)
		{
			GameObject root = Make("Scene");
			root.SetActive(false);
			m_Camera = Make("Camera2D", root).AddComponent<Camera>();
			m_Camera.orthographic = true;
			m_Extra = Make("CameraExtra", root).AddComponent<Camera>();
			m_Extra.orthographic = true;
			Make("Controller", root).AddComponent<CGame_Controller>();
			CGenericClickList clicks = Make("Clicks", root).AddComponent<CGenericClickList>();
			m_Game = Make("Game", root).AddComponent<Game>();
			m_Game.m_Camera2DComponent = m_Camera;
			m_Game.m_Extra2DCameras.Add(m_Extra);
			m_Game.m_GlobalClickList = clicks;
			m_Game.m_UIData.m_DesignedScreenWidth = 1024;
			m_Game.m_UIData.m_DesignedScreenHeight = 768;
			m_Game.m_UIData.m_ScaleToFitWidth = _fitWidth;
			m_Game.m_UIData.m_OrthoSizeScale = _scale;
			root.SetActive(true);
			Engine.Frame();
		}

		[Fact]
		public void CamerasFitTheDesignedWidthOnAPortraitScreen()
		{
			Screen.width = 768;
			Screen.height = 1024;
			Scene(true, 1.0f);

			// 1024 * (1024 / 768) / 2: the whole designed width stays in view.
			Assert.Equal(682.667, m_Camera.orthographicSize, 3);
			Assert.Equal(m_Camera.orthographicSize, m_Extra.orthographicSize);
			Assert.Equal(1365.333, m_Game.m_UIData.m_CameraHeight, 3);
			Assert.Equal(1024.0, m_Game.m_UIData.m_CameraWidth, 3);
			Assert.Equal(m_Camera.orthographicSize, m_Game.m_UIData.m_OrthographicSize);
		}

		[Fact]
		public void FitHeightUsesHalfTheDesignedHeightScaledAndFollowsTheScreen()
		{
			Scene(false, 0.5f);
			Assert.Equal(192.0, m_Camera.orthographicSize, 3);
			Assert.Equal(512.0, m_Game.m_UIData.m_CameraWidth, 3);

			Screen.width = 768;
			Screen.height = 1024;
			Engine.Frame();
			Assert.Equal(192.0, m_Camera.orthographicSize, 3);
			Assert.Equal(288.0, m_Game.m_UIData.m_CameraWidth, 3);
		}

		[Fact]
		public void F10WritesAScreenshotSixTimesTheScreen()
		{
			Screen.width = 40;
			Screen.height = 30;
			string previous = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(m_SaveFolder);
			try
			{
				Scene(true, 1.0f);
				Engine.PressKey(KeyCode.F10);
				Engine.Frame();

				string[] files = Directory.GetFiles(Path.Combine(m_SaveFolder, "c:", "screenshots"), "screenshot_*.png");
				byte[] png = File.ReadAllBytes(Assert.Single(files));
				Assert.Equal(240, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
				Assert.Equal(180, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
			}
			finally
			{
				Directory.SetCurrentDirectory(previous);
			}
		}

		/// <summary>A finger taps the screen centre (press one frame, lift the next); true if Game saw a double click on the press.</summary>
		private bool Tap()
		{
			Engine.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(512, 384), tapCount = 1 });
			Engine.Frame();
			bool doubled = m_Game.isDoubleClicked;
			Engine.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = new Vector2(512, 384), tapCount = 1 });
			Engine.Frame();
			return doubled;
		}

		[Fact]
		public void ASecondReleaseWithinTheTimerIsADoubleClick()
		{
			Scene(true, 1.0f);

			// A release is taken up by Game on the next press: the first starts the 0.2 s timer,
			// a second one before it runs out is a double click.
			Assert.False(Tap());
			Engine.Run(0.5f);
			Assert.False(Tap());
			Assert.True(Tap());
			Engine.Run(0.3f);
			Assert.False(Tap());
		}
	}
}
