/*
 * Tests how sprite buttons and Game's 3D picking respond to simulated touches and mouse input.
 * Each click a button makes is recorded as a message to ClickRecorder. Button makes a sprite whose
 * click sends its own name, and adds it to the global click list so input reaches it. Finger sets
 * one touch for finger 0 and runs a single frame. Tap chains Began, optional Stationary frames and
 * Ended, so each phase is seen in its own frame. Every test builds its objects, runs Play(6), then
 * gives input.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>Receives the messages a click sends, and the 3D clicks Game hands out.</summary>
	public class ClickRecorder : MonoBehaviour
	{
		public List<string> m_Clicks = new List<string>();
		public List<RaycastHit> m_Hits = new List<RaycastHit>();

		void Clicked(string _arguments) { m_Clicks.Add(_arguments); }
		void ProcessClicks(RaycastHit _hit) { m_Hits.Add(_hit); }
	}

	public class ClickTests : SceneTest
	{
		private readonly ClickRecorder m_Recorder;

		public ClickTests()
		{
			m_Recorder = Make("Recorder", m_Root).AddComponent<ClickRecorder>();
		}

		/// <summary>A button sending "Clicked" with its name to the recorder, in the global click list.</summary>
		private CSpriteQuad Button(string _name, _ButtonType _type, Vector3 _position)
		{
			CSpriteQuad quad = Sprite(_name, "btn", _position);
			quad.m_ButtonData.m_ButtonType = _type;
			quad.m_ButtonData.m_ClickMessages.Add(Message(m_Recorder, "Clicked", _name));
			m_ClickList.m_ClickList.Add(quad.gameObject);
			return quad;
		}

		/// <summary>One frame with finger 0 at world point _x,_y (the 2D camera shows 1024x768 pixels centred on 0,0).</summary>
		private static void Finger(float _x, float _y, TouchPhase _phase)
		{
			// World point to screen pixel: the 2D camera is centred on 0,0 over 1024x768, so world
			// (100,50) is pixel (612,434).
			Engine.SetTouches(new Touch { fingerId = 0, phase = _phase, position = new Vector2(512 + _x, 384 + _y), tapCount = 1 });
			Engine.Frame();
		}

		/// <summary>Touches down, stays for _held more frames, and lifts.</summary>
		private static void Tap(float _x, float _y, int _held = 0)
		{
			Finger(_x, _y, TouchPhase.Began);
			for (int i = 0; i < _held; ++i) Finger(_x, _y, TouchPhase.Stationary);
			Finger(_x, _y, TouchPhase.Ended);
		}

		[Fact]
		public void TapOnButtonSendsItsMessages()
		{
			Button("Play", _ButtonType.Single, new Vector3(100, 50, 0));
			Button("Up", _ButtonType.Single, new Vector3(-200, 0, 0)).m_ButtonData.m_OnRelease = true;
			Play(6);
			// (120,60) counts as a hit on the Play button at (100,50). Neither of the two taps
			// that follow adds a click.
			Tap(120, 60);
			Assert.Equal(new[] { "Play" }, m_Recorder.m_Clicks);
			Tap(300, 300);
			Tap(100, 80);
			Assert.Single(m_Recorder.m_Clicks);
			// A button that clicks on release clicks too.
			Tap(-200, 0);
			// The release-clicking button gets two taps, and Up has to appear among the clicks.
			Tap(-200, 0);
			Assert.Contains("Up", m_Recorder.m_Clicks);
		}

		[Theory]
		[InlineData(_ButtonType.Single, 3)]
		[InlineData(_ButtonType.DoubleClick, 0)]
		[InlineData(_ButtonType.Draggable, 9)]
		[InlineData(_ButtonType.Checked, 2)]
		[InlineData(_ButtonType.UIBlocker, 0)]
		[InlineData(_ButtonType.None, 0)]
		public void ButtonTypesDecideWhenAHeldPressClicks(_ButtonType _type, int _clicks)
		{
			CSpriteQuad button = Button("B", _type, Vector3.zero);
			Play(6);
			// Three taps, each held two extra frames. Single gives 3, Checked 2 and Draggable 9,
			// which is one click for each of the three frames a finger is down. DoubleClick,
			// UIBlocker and None give none.
			Tap(0, 0, 2);
			Engine.Run(0.5f);
			Tap(0, 0, 2);
			// ResetClick comes between the second and third taps.
			Message(button, "ResetClick").Send(null);
			Engine.Run(0.5f);
			Tap(0, 0, 2);
			Assert.Equal(_clicks, m_Recorder.m_Clicks.Count);
		}

		[Fact]
		public void DoubleClickNeedsTwoPressesWithinTheTimer()
		{
			Button("Double", _ButtonType.DoubleClick, Vector3.zero);
			Play(6);
			Tap(0, 0);
			Engine.Run(0.5f);
			// Two separate taps 0.5 s apart make no click. The next press is within the timer, so
			// its Began frame clicks and sets isDoubleClicked.
			Tap(0, 0);
			Assert.Empty(m_Recorder.m_Clicks);
			Finger(0, 0, TouchPhase.Began);
			Assert.True(m_Game.isDoubleClicked);
			Assert.Single(m_Recorder.m_Clicks);
			Finger(0, 0, TouchPhase.Ended);
			// Waiting past m_DoubleClickTimer makes the next tap a first press again, so no second
			// click follows.
			Engine.Run(m_Game.m_DoubleClickTimer + 0.02f);
			Tap(0, 0);
			Assert.False(m_Game.isDoubleClicked);
			Assert.Single(m_Recorder.m_Clicks);
		}

		[Fact]
		public void DisableClickTimerRefusesClicksUntilItRunsOut()
		{
			CSpriteQuad button = Button("B", _ButtonType.Single, Vector3.zero);
			Play(6);
			// For 0.3 s both a tap and ForceClick are refused. Afterwards both count, giving 2.
			Message(button, "DisableClick", "0.3").Send(null);
			Tap(0, 0);
			Message(button, "ForceClick").Send(null);
			Assert.Empty(m_Recorder.m_Clicks);
			Engine.Run(0.3f);
			Message(button, "ForceClick").Send(null);
			Tap(0, 0);
			Assert.Equal(2, m_Recorder.m_Clicks.Count);

			// Game's own timer, as a chained dialog sets it, holds back every click.
			Message(m_Game, "DisableClickTimer", "0.3").Send(null);
			Tap(0, 0);
			Assert.Equal(2, m_Recorder.m_Clicks.Count);
			Engine.Run(0.3f);
			Tap(0, 0);
			Assert.Equal(3, m_Recorder.m_Clicks.Count);
		}

		[Theory]
		[InlineData(12)]
		[InlineData(8)]
		public void ClicksPick3DObjectsUnlessAUIBlockerIsHit(int _layer)
		{
			Camera camera3D = Make("Camera3D", m_Root).AddComponent<Camera>();
			camera3D.transform.position = new Vector3(0, 0, -10);
			m_Game.m_Camera3DComponent = camera3D;
			m_Game.m_Process3DClicks.Add(m_Recorder.gameObject);
			// A box collider sized by the mesh bounds, 100 × 100 × 10, so a box centred at z 20
			// has its front face at z 15.
			GameObject Box(string _name, float _z, int _boxLayer)
			{
				GameObject go = Make(_name, m_Root);
				go.transform.position = new Vector3(0, 0, _z);
				go.layer = _boxLayer;
				Mesh mesh = new Mesh();
				mesh.vertices = new[] { new Vector3(-50, -50, -5), new Vector3(50, 50, 5) };
				mesh.RecalculateBounds();
				go.AddComponent<MeshFilter>().sharedMesh = mesh;
				go.AddComponent<MeshRenderer>();
				go.AddComponent<BoxCollider>();
				return go;
			}
			GameObject box = Box("Box", 20, _layer);
			CSpriteQuad blocker = Sprite("Blocker", "btn", new Vector3(200, 0, 0));
			blocker.m_ButtonData.m_ButtonType = _ButtonType.UIBlocker;
			m_Game.m_UIData.m_UIBlockers.Add(blocker);
			Button("Button", _ButtonType.Single, new Vector3(-200, 0, 0));
			Play(6);

			// The centre tap hits the box on either layer. LastCollisionPoint is the box front
			// (0,0,15) only when the box is on layer 8, and zero on layer 12.
			Tap(0, 0);
			Assert.Single(m_Recorder.m_Hits);
			Assert.Same(box.GetComponent<Collider>(), m_Recorder.m_Hits[0].collider);
			Near(_layer == 8 ? new Vector3(0, 0, 15) : Vector3.zero, m_Game.LastCollisionPoint);
			// The tap on the UI blocker adds no 3D hit, and the tap on the button only clicks it.
			Tap(200, 0);
			Tap(-200, 0);
			Assert.Single(m_Recorder.m_Hits);
			Assert.Equal(new[] { "Button" }, m_Recorder.m_Clicks);

			// A wall (layer 8) behind the box gives the collision point but leaves the box as the hit.
			Box("Wall", 40, 8);
			Tap(0, 0);
			Assert.Equal(2, m_Recorder.m_Hits.Count);
			Assert.Same(box.GetComponent<Collider>(), m_Recorder.m_Hits[1].collider);
			// With the wall, the point is the front of whichever layer-8 object is hit: the box
			// face at 15, or the wall face at 35 when the box is on layer 12.
			Near(new Vector3(0, 0, _layer == 8 ? 15 : 35), m_Game.LastCollisionPoint);
		}

		[Fact]
		public void MouseFillsTheFirstSlotAsAFinger()
		{
			Button("B", _ButtonType.Single, Vector3.zero);
			Play(6);

			for (int i = 0; i < 3; ++i)
			{
				// The mouse held for three frames at pixel (520,390) fills touch slot 0 with that
				// raw position and clicks only once.
				Engine.SetMouse(true, new Vector3(520, 390, 0));
				Engine.Frame();
			}
			Assert.Equal(new Vector2(520, 390), m_Controller.TouchData(0).m_vPosition);
			Assert.Single(m_Recorder.m_Clicks);
			// Letting go marks the touch released, keeps Released as the previous state of slot 0
			// and leaves no current touch.
			Engine.SetMouse(false, Vector3.zero);
			Engine.Frame();
			Assert.True(m_Controller.TouchReleased);
			Assert.Equal(CGame_Controller._STATE.Released, m_Controller.TouchData(0).m_PrevState);
			Assert.Null(m_Controller.Touch);
		}
	}
}
