/*
 * Tests the curve-driven animation components, each built from straight-line AnimationCurves made
 * by Line. Time is advanced with Engine.Run, then positions, rotations, scales, mesh bounds, UVs,
 * camera values or graph points are checked. Finish messages go to the probe's Hit, so each
 * finished run adds one entry to m_Hits. Every component is set up before Start() activates the
 * scene root, so options that run on create or enable start at activation.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	public class CurveAnimationTests : AnimTest
	{
		[Fact]
		public void TransformAnimateMovesAlongItsCurvesAndBack()
		{
			GameObject go = Make("Panel", m_Root);
			go.transform.localPosition = new Vector3(1, 1, 0);
			CTransformAnimate anim = go.AddComponent<CTransformAnimate>();
			anim.m_HorizontalAnimate = Line(0, 0, 1, 2);
			anim.m_VerticalAnimate = Line(0, 0, 1, 1);
			anim.m_OnFinishedAnim = Hit("moved");
			Start();
			UseCommaDecimals();
			// The scale doubles both curves. At 0.5 s x is 1 + 1 × 2 = 3 and y is 1 + 0.5 × 2 = 2;
			// at the end they are 1 + 2 × 2 = 5 and 1 + 1 × 2 = 3.
			Message(anim, "SetScale", "2.0").Send(null);
			Message(anim, "Play").Send(null);
			Engine.Run(0.5f);
			Near(new Vector3(3, 2, 0), go.transform.localPosition);
			Engine.Run(1.0f);
			Near(new Vector3(5, 3, 0), go.transform.localPosition);
			Assert.True(anim.IsFinished);
			Assert.Single(m_Probe.m_Hits);
			// Playing "Back" returns the panel to its start (1,1) and sends the finish message
			// again.
			Message(anim, "Play", "Back").Send(null);
			Engine.Run(1.1f);
			Near(new Vector3(1, 1, 0), go.transform.localPosition);
			Assert.Equal(new List<string> { "moved", "moved" }, m_Probe.m_Hits);
		}

		[Fact]
		public void RotateAndScaleTransformAnimateWorkFromTheStartPose()
		{
			GameObject go = Make("Badge", m_Root);
			go.transform.rotation = Quaternion.Euler(0, 0, 10);
			go.transform.localScale = new Vector3(2, 1, 1);
			CRotateTransformAnimate spin = go.AddComponent<CRotateTransformAnimate>();
			spin.m_Animate = Line(0, 0, 1, 90);
			spin.m_RunOnEnable = true;
			spin.m_OnFinishedAnim = Hit("spin");
			CScaleTransformAnimate grow = go.AddComponent<CScaleTransformAnimate>();
			grow.m_Animate = Line(0, 1, 1, 0.5f);
			grow.m_Loop = false;
			grow.m_RunOnCreate = true;
			grow.m_OnFinishedAnim = Hit("grow");
			Start();
			Engine.Run(0.5f);
			// At 0.5 s the spin adds 45 to the starting 10 degrees. The grow curve reads 0.75 and
			// scales only x and y of (2,1,1).
			Near(55, go.transform.eulerAngles.z, 0.1f);
			Near(new Vector3(1.5f, 0.75f, 1), go.transform.localScale, 0.02f);
			Engine.Run(1.0f);
			// The spin loops, dropping at most one step at its end.
			Near(54, go.transform.eulerAngles.z, 2.0f);
			Near(new Vector3(1, 0.5f, 1), go.transform.localScale);
			Assert.True(grow.IsFinished);
			// Only the non-looping grow finishes, so only its message arrives.
			Assert.Equal(new List<string> { "grow" }, m_Probe.m_Hits);
		}

		[Fact]
		public void ScaleAnimScalesTheQuadMeshAndFinishesOnce()
		{
			CSpriteQuad quad = Quad("Star", "frame0.png");
			CScaleAnim anim = quad.gameObject.AddComponent<CScaleAnim>();
			anim.m_Quad = quad;
			anim.m_ModifyVertexBuffer = true;
			anim.m_Loop = false;
			anim.m_StartOnCreate = true;
			anim.m_ScaleAnimate = Line(0, 2, 1, 6);
			anim.m_Scale = 0.5f;
			anim.m_FinishedScale = Hit();
			Start();
			Engine.Run(0.5f);
			// At 0.5 s the curve is 4, times m_Scale 0.5 gives 2, and the 32-wide quad spans 64.
			// At the end 6 × 0.5 = 3 gives 96.
			Near(64, BoundsOf(quad).size.x, 0.7f);
			Engine.Run(1.0f);
			Near(96, BoundsOf(quad).size.x);
			Assert.Single(m_Probe.m_Hits);
			Message(anim, "SetScale", "2").Send(null);
			// SetScale values 2 and 0.5, each times m_Scale 0.5 on the 32 width, give 32 and 8.
			// The second is also parsed under comma decimals.
			Near(32, BoundsOf(quad).size.x);
			UseCommaDecimals();
			Message(anim, "SetScale", "0.5").Send(null);
			Near(8, BoundsOf(quad).size.x);
		}

		[Fact]
		public void SpriteQuadUVManipulationShiftsTheQuadUVsAndBack()
		{
			CSpriteQuad quad = Quad("Water", "frame0.png");
			CSpriteQuadUVManipulation anim = quad.gameObject.AddComponent<CSpriteQuadUVManipulation>();
			anim.m_Quad = quad;
			anim.m_UAnimate = Line(0, 0, 1, 0.5f);
			anim.m_RunOnCreate = true;
			anim.m_OnFinishedMessages = Hit();
			Start();
			Engine.Run(0.5f);
			System.Func<int, Vector3> uv = (_i) => quad.m_ActualGameObject.GetComponent<MeshFilter>().sharedMesh.uv[_i];
			// Halfway through, the U shift is 0.25, added to the UVs at indices 3 and 1, which
			// start at (0,0) and (1,1).
			Near(new Vector3(0.25f, 0, 0), uv(3));
			Near(new Vector3(1.25f, 1, 0), uv(1));
			// While paused, a further second neither moves the UVs to the end nor sends the finish
			// message.
			Message(anim, "Pause").Send(null);
			Engine.Run(1.0f);
			Assert.Empty(m_Probe.m_Hits);
			Message(anim, "Play").Send(null);
			Engine.Run(1.0f);
			Near(0.5f, uv(3).x);
			Assert.Single(m_Probe.m_Hits);
			// Lowercase "back" also reverses, returning U to 0 and sending a second finish
			// message.
			Message(anim, "Play", "back").Send(null);
			Engine.Run(1.1f);
			Near(0, uv(3).x);
			Assert.Equal(2, m_Probe.m_Hits.Count);
		}

		[Fact]
		public void RotateSpriteAnimTurnsTheQuadAndReplaysOnReset()
		{
			CSpriteQuad quad = Quad("Needle", "frame0.png");
			valnotec.CRotateSpriteAnim anim = quad.gameObject.AddComponent<valnotec.CRotateSpriteAnim>();
			anim.m_Quad = quad;
			anim.m_AnimCurve = Line(0, 0, 1, 90);
			anim.m_AngleOffset = 10;
			anim.m_OnStart = true;
			anim.m_OnFinishedAnim = Hit();
			Start();
			Engine.Run(0.5f);
			// The angle offset 10 plus the curve's 45 at 0.5 s; at the end 10 + 90 = 100.
			Near(55, quad.transform.eulerAngles.z, 0.1f);
			Engine.Run(1.0f);
			Near(100, quad.transform.eulerAngles.z, 0.1f);
			Assert.Single(m_Probe.m_Hits);
			// Reset replays from the start, so 0.5 s later the angle is back at 55.
			Message(anim, "Reset").Send(null);
			Engine.Run(0.5f);
			Near(55, quad.transform.eulerAngles.z, 0.1f);
			// With messages off, finishing the reverse run to 10 degrees adds no hit.
			Message(anim, "EnableMessages", "false").Send(null);
			Message(anim, "Play", "back").Send(null);
			Engine.Run(1.1f);
			Near(10, quad.transform.eulerAngles.z, 0.1f);
			Assert.Single(m_Probe.m_Hits);
		}

		[Fact]
		public void CameraModifierMovesTheCameraAndScalesItsView()
		{
			Camera camera = m_Game.m_Camera2DComponent;
			camera.transform.position = new Vector3(0, 0, -10);
			CCameraModifier shake = Make("Shake", m_Root).AddComponent<CCameraModifier>();
			shake.m_2DCameras.Add(camera);
			shake.m_Modifiers.Add(new CCameraModifier.CModifier { m_Type = CCameraModifier._Type.PositionX, m_DataCurve = Line(0, 0, 1, 10) });
			shake.m_Modifiers.Add(new CCameraModifier.CModifier { m_Type = CCameraModifier._Type.PositionY, m_DataCurve = Line(0, 0, 2, 4) });
			shake.m_Modifiers.Add(new CCameraModifier.CModifier { m_Type = CCameraModifier._Type.Orthographic, m_DataCurve = Line(0, 1, 1, 2) });
			shake.m_OnFinishedAnimMessages = Hit();
			Start();
			// Two frames settle the orthographic size at 384, half the 768-pixel height.
			Engine.Frames(2);
			Near(384, camera.orthographicSize);
			Message(shake, "Play").Send(null);
			Engine.Run(1.0f);
			// After 1 s X has reached 10, and Y, on a 2 s curve, is at 2. The orthographic factor
			// 2 doubles 384 to 768.
			Near(new Vector3(10, 2, -10), camera.transform.position);
			Near(768, camera.orthographicSize, 0.1f);
			// No message yet, since the Y curve runs for 2 s. Once it ends, Y is 4 and the message
			// arrives.
			Assert.Empty(m_Probe.m_Hits);
			Engine.Run(1.5f);
			Near(new Vector3(10, 4, -10), camera.transform.position);
			Assert.Single(m_Probe.m_Hits);
		}

		[Theory]
		[InlineData(false, 10)]
		[InlineData(true, 0)]
		public void LinearGraphComponentMovesAnObjectThroughItsNodes(bool _loop, float _xAfterEnd)
		{
			CLinearGraphComponent path = Make("Path", m_Root).AddComponent<CLinearGraphComponent>();
			Vector3[] nodes = { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 5, 0) };
			for (int i = 0; i < nodes.Length; ++i)
			{
				GameObject node = Make("Node" + i, m_Root);
				node.transform.position = nodes[i];
				// Node times 0, 1 and 2 put the mover at node 1 after one second.
				path.m_NodeKeyData.Add(new CLinearGraphComponent.CKeyData { m_Time = i, m_Object = node });
			}
			path.m_ObjectToMove = Make("Mover", m_Root);
			path.m_Loopable = _loop;
			Start();
			Engine.Run(1.0f);
			Near(nodes[1], path.m_ObjectToMove.transform.position, 0.05f);
			Engine.Run(1.1f);
			// Past the last node, a path that does not loop keeps the mover at x 10, while a
			// looping one brings it back near x 0.
			Near(_xAfterEnd, path.m_ObjectToMove.transform.position.x, 0.5f);
		}

		[Fact]
		public void LinearGraphUpdateInterpolatesByPercentageAndFinishes()
		{
			CLinearGraphComponentUpdate graph = Make("Graph", m_Root).AddComponent<CLinearGraphComponentUpdate>();
			Start();
			graph.Add(0, new Vector4(0, 0, 0, 0));
			graph.Add(1, new Vector4(4, 0, 0, 0));
			graph.Add(4, new Vector4(4, 6, 0, 1));
			graph.Calculate(false, 1);
			Message(graph, "Play").Send(null);
			Engine.Run(2.0f);
			// Two of four seconds is 50%: a third of the way from the 25% key to the 100% key.
			Near(new Vector3(4, 2, 0), graph.CalculatedPoint);
			Near(1 / 3.0f, graph.CalculatedPoint.w);
			Assert.Equal(CLinearGraphComponentUpdate._State.Animating, graph.m_State);
			Engine.Run(2.1f);
			Assert.Equal(CLinearGraphComponentUpdate._State.Finished, graph.m_State);
			Near(new Vector3(4, 6, 0), graph.CalculatedPoint);
			// After Clear, keys 0 and 1 with 2 as Calculate's second argument finish within 0.56
			// s, ending at the last key.
			graph.Clear();
			graph.Add(0, new Vector4(1, 1, 1, 1));
			graph.Add(1, new Vector4(3, 3, 3, 3));
			graph.Calculate(false, 2);
			Message(graph, "Play").Send(null);
			Engine.Run(0.56f);
			Assert.Equal(CLinearGraphComponentUpdate._State.Finished, graph.m_State);
			Near(new Vector3(3, 3, 3), graph.CalculatedPoint);
		}

		[Fact]
		public void ACurveClearedAfterItsEndIsNoLongerMarkedForDeletion()
		{
			Graph.CLinear curve = new Graph.CLinear();
			curve.Loopable = false;
			curve.Add(Vector4.zero, 0);
			curve.Add(new Vector4(1, 1, 1, 1), 1);
			curve.CalculatePercentages();
			Vector4 value = Vector4.zero;
			// Updating at 1.5, past the last key at 1, on a curve that does not loop marks it for
			// deletion.
			curve.Update(1.5f, ref value);
			Assert.True(curve.Delete);
			curve.Clear();
			curve.Add(Vector4.zero, 0);
			curve.Add(new Vector4(1, 1, 1, 1), 2);
			curve.CalculatePercentages();
			// After Clear and new keys up to 2, an update at 1 is inside the range, so the flag
			// must have been reset by Clear.
			curve.Update(1, ref value);
			Assert.False(curve.Delete);
		}
	}
}
