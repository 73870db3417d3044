/*
 * Checks placement components on AnimTest quads and labels: each test configures them, calls
 * Start, then runs enough frames for the quads to be built and placed before checking world
 * positions, angles, sizes or text. Covered are following another quad at a turned offset,
 * orbiting a centre, facing the 3D camera, pinning transforms, resetting quads, and a wrapping
 * text window.
 */
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	public class PlacementTests : AnimTest
	{
		[Fact]
		public void QuadOffsetTransformKeepsQuadsAtTheTurnedOffset()
		{
			CSpriteQuad source = Quad("Arm", "frame0.png");
			source.transform.position = new Vector3(100, 50, 0);
			source.m_Transforms.m_Rotation = 90;
			CSpriteQuad hand = Quad("Hand", "frame1.png");
			CQuadOffsetTransform follow = Make("Follow", m_Root).AddComponent<CQuadOffsetTransform>();
			follow.m_SourceQuad = source;
			follow.m_DestinationQuad = hand;
			follow.m_OffsetDistance = new Vector2(10, 0);
			// With m_MatchRotation the hand also takes the summed angle, 180 degrees, and its
			// position is the source's (100, 50) plus the turned offset.
			follow.m_MatchRotation = true;
			follow.m_RotationOffset = 90;
			Start();
			Engine.Frames(8);
			// 90 + 90 degrees turns (10, 0) to (-10, 0).
			Near(new Vector3(90, 50, 0), hand.m_ActualGameObject.transform.position);
			Near(180, hand.m_ActualGameObject.transform.eulerAngles.z);
		}

		[Fact]
		public void RadiusOffsetPlacesTheQuadOnItsCircle()
		{
			CSpriteQuad quad = Quad("Planet", "frame0.png", enums._ORIGIN.ScreenPosition);
			CRadiusOffset orbit = quad.gameObject.AddComponent<CRadiusOffset>();
			orbit.m_Quad = quad;
			orbit.m_RadiusCenter = new Vector3(5, 5, 0);
			orbit.m_Radius = new Vector2(20, 0);
			// Angle 90 on radius 20 puts the quad at (5, 5 + 20) = (5, 25); at 180 it moves to (5
			// - 20, 5) = (-15, 5).
			orbit.m_ActualAngle = 90;
			// Equal minimum and maximum fix the size factor at 2, and the test expects a drawn
			// width of 64.
			orbit.m_MinMaxSize = new Vector2(2, 2);
			Start();
			Engine.Frames(8);
			Near(new Vector3(5, 25, 0), quad.m_ActualGameObject.transform.position);
			Near(64, BoundsOf(quad).size.x);
			orbit.m_ActualAngle = 180;
			Engine.Frames(1);
			Near(new Vector3(-15, 5, 0), quad.m_ActualGameObject.transform.position);
		}

		[Fact]
		public void FaceCameraTurnsTheObjectAsTheCamera()
		{
			Camera camera = Make("Camera3D", m_Root).AddComponent<Camera>();
			camera.transform.rotation = Quaternion.Euler(20, 30, 0);
			m_Game.m_Camera3DComponent = camera;
			GameObject tree = Make("Tree", m_Root);
			tree.transform.position = new Vector3(3, 4, 5);
			tree.AddComponent<FaceCamera>();
			Start();
			Engine.Frames(1);
			// Forward and up both match the camera's, so the object copies the camera's rotation
			// rather than turning towards its own position.
			Near(camera.transform.forward, tree.transform.forward, 0.001f);
			Near(camera.transform.up, tree.transform.up, 0.001f);
		}

		[Fact]
		public void SetTransformHoldsItsPlaceAndMovesAnotherOnMessage()
		{
			GameObject pin = Make("Pin", m_Root);
			GameObject other = Make("Other", m_Root);
			CSetTransform set = pin.AddComponent<CSetTransform>();
			set.m_Position = new Vector3(1, 2, 3);
			set.m_Object = other;
			Start();
			Engine.Frames(1);
			// Moved by hand after the first frame; the next frame puts it back, so m_Position is
			// applied every frame.
			pin.transform.position = new Vector3(9, 9, 9);
			Engine.Frames(1);
			Near(new Vector3(1, 2, 3), pin.transform.position);
			// m_Object is left alone until ProcessMessages arrives.
			Near(Vector3.zero, other.transform.position);
			Message(set, "ProcessMessages").Send(null);
			Near(new Vector3(1, 2, 3), other.transform.position);
		}

		[Fact]
		public void SetSpriteQuadInfoPutsEveryQuadBack()
		{
			CSpriteQuad a = Quad("A", "frame0.png");
			CSpriteQuad b = Quad("B", "frame1.png");
			a.transform.position = new Vector3(40, 0, 0);
			a.m_Transforms.m_Rotation = 30;
			b.m_Transforms.m_ScaleOverride = 3;
			CSetSpriteQuadInfo info = Make("Info", m_Root).AddComponent<CSetSpriteQuadInfo>();
			info.m_QuadList.Add(a);
			info.m_QuadList.Add(b);
			info.m_Position = new Vector3(7, 8, 0);
			info.m_Rotation = 15;
			info.m_Scale = 2;
			info.m_Alpha = 0.5f;
			Start();
			Engine.Frames(8);
			// Reset overrides each quad's own rotation (30 on A) and scale override (3 on B) with
			// the component's values.
			Message(info, "Reset").Send(null);
			foreach (CSpriteQuad quad in new[] { a, b })
			{
				Near(new Vector3(7, 8, 0), quad.m_ActualGameObject.transform.position);
				Near(15, quad.m_ActualGameObject.transform.eulerAngles.z);
				// Scale 2 doubles the original height whatever the quad's earlier override.
				Near(quad.m_InternalQuadData.m_OriginalSize.y * 2, quad.m_InternalQuadData.m_RenderedSize.y);
				Near(0.5f, quad.m_ActualGameObject.GetComponent<MeshFilter>().sharedMesh.colors[0].a);
			}
		}

		[Fact]
		public void ScrollTextShowsAWrappingWindowOfTheText()
		{
			CBaseBitmapFont label = Label("Ticker");
			CScrollText scroll = label.gameObject.AddComponent<CScrollText>();
			scroll.m_Font = label;
			scroll.m_TextToScroll = "ABCDE";
			scroll.m_MaxCharacters = 7;
			// At 0.05 s a step the seven-character window moves one character along the repeating
			// five-character text: one shift by frame 7, four by frame 16, and back to "ABCDEAB"
			// after five by frame 19.
			scroll.m_ScrollSpeed = 0.05f;
			Start();
			Engine.Frames(4);
			Assert.Equal("ABCDEAB", label.m_DefaultText);
			Engine.Frames(2);
			Assert.Equal("ABCDEAB", label.m_DefaultText);
			Engine.Frames(1);
			Assert.Equal("BCDEABC", label.m_DefaultText);
			Engine.Frames(9);
			Assert.Equal("EABCDEA", label.m_DefaultText);
			// Seven quads of four vertices: one quad per shown character.
			Assert.Equal(7, label.m_ActualGameObject.GetComponent<MeshFilter>().sharedMesh.vertices.Length / 4);
			Engine.Frames(3);
			Assert.Equal("ABCDEAB", label.m_DefaultText);
		}
	}
}
