/*
 * Tests a sprite animation that swaps the image of a sprite quad from the test atlas, moving the
 * quad by each frame's trim offset. Build sets up four frames, frame0 to frame3, plus a finish
 * message to the probe, then starts the scene. The tests step the engine and read the quad's
 * filename, offset and bounds. At a frame every three steps, frame n shows after 3n steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	public class SpriteAnimTests : AnimTest
	{
		private CSpriteQuad m_Quad;
		private CSpriteAnim m_Anim;

		/// <summary>A quad on frame0 and an animation over frame0..frame3, a frame every 3 steps.</summary>
		private void Build(bool _loop)
		{
			m_Quad = Quad("Sprite", "frame0.png", enums._ORIGIN.ScreenPosition);
			m_Quad.transform.position = new Vector3(100, 50, 0);
			m_Anim = Make("Anim", m_Root).AddComponent<CSpriteAnim>();
			m_Anim.m_SpriteQuad = m_Quad;
			// Without looping the animation stops on frame3 and sends its finish message; with
			// looping, frame3 is followed by frame0.
			m_Anim.m_Loop = _loop;
			m_Anim.m_FrameTime = 0.05f;
			for (int f = 0; f < 4; ++f)
			{
				m_Anim.m_FrameData.Add(new CSpriteAnim.CFrameData { m_Resource = "frame" + f + ".png" });
			}
			m_Anim.m_OnFinishMessages = Hit("done");
			Start();
		}

		[Fact]
		public void StepsThroughAtlasFramesWithTrimOffsetsAndFinishesOnce()
		{
			Build(false);
			// Three steps reach frame1.
			Engine.Frames(3);
			Assert.Equal("frame1.png", m_Quad.m_Misc.m_Filename);
			// frame1 is trimmed 2 right and 1 lower (w 31 against 32) than frame0.
			Near(new Vector3(2, -1, 0), m_Quad.m_Transforms.m_OffsetPosition);
			// The trim offset moves the shown quad from the object's (100, 50) to (102, 49).
			Near(new Vector3(102, 49, 0), m_Quad.m_ActualGameObject.transform.position);
			Near(28, BoundsOf(m_Quad).size.x);
			// Six more steps, nine in all, reach frame3.
			Engine.Frames(6);
			Assert.Equal("frame3.png", m_Quad.m_Misc.m_Filename);
			Near(new Vector3(1, -3, 0), m_Quad.m_Transforms.m_OffsetPosition);
			Assert.Empty(m_Probe.m_Hits);
			// Thirty further steps leave the finished animation on frame3, and done is sent only
			// once.
			Engine.Frames(30);
			Assert.Equal("frame3.png", m_Quad.m_Misc.m_Filename);
			Assert.Equal(new List<string> { "done" }, m_Probe.m_Hits);
		}

		[Fact]
		public void PauseHoldsTheFrameAndResetJumpsToAFrame()
		{
			Build(true);
			Engine.Frames(3);
			Message(m_Anim, "Pause", "Enable").Send(null);
			Engine.Frames(12);
			Assert.Equal("frame1.png", m_Quad.m_Misc.m_Filename);
			// Reset with only a frame number moves to frame2 but leaves the pause on, so twelve
			// steps later frame2 is still shown.
			Message(m_Anim, "Reset", "2").Send(null);
			Engine.Frames(12);
			Assert.Equal("frame2.png", m_Quad.m_Misc.m_Filename);
			Near(new Vector3(4, -2, 0), m_Quad.m_Transforms.m_OffsetPosition);
			Message(m_Anim, "Reset", "3,Play").Send(null);
			Assert.Equal("frame3.png", m_Quad.m_Misc.m_Filename);
			// From frame3 the looping animation wraps to frame0 after three steps.
			Engine.Frames(3);
			Assert.Equal("frame0.png", m_Quad.m_Misc.m_Filename);
			// Lower-case enable and disable work too; once disabled, play resumes and moves from
			// frame0 to frame1.
			Message(m_Anim, "Pause", "enable").Send(null);
			Message(m_Anim, "Pause", "disable").Send(null);
			Engine.Frames(3);
			Assert.Equal("frame1.png", m_Quad.m_Misc.m_Filename);
			Assert.Empty(m_Probe.m_Hits);
		}
	}
}
