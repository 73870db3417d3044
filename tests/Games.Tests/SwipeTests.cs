/*
 * Tests a swiper feeding a pan controller, which moves one map object by each finger move times
 * its speed of 2 and keeps its z. Drag presses a finger at the world origin, holds it for a frame,
 * then moves it a further 20, 10 each frame. On release the move glides on with inertia until the
 * swiper fires its release event, which m_Releases counts. Axis locks and AllowMovement decide
 * which parts of a drag reach the map.
 */
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	public class SwipeTests : UITest
	{
		private CSwiper m_Swiper;
		private CPanPinchZoomController m_Pan;
		private GameObject m_Map;
		private int m_Releases;

		/// <summary>A swiper and a pan controller moving one object at speed 2 from (-1000, -1000, 5).</summary>
		private void Build()
		{
			GameObject go = Make("Swipe", m_Root);
			m_Swiper = go.AddComponent<CSwiper>();
			m_Swiper.m_InertiaDamping = 0.5f;
			m_Pan = go.AddComponent<CPanPinchZoomController>();
			m_Pan.m_Swiper = m_Swiper;
			m_Pan.m_AllowMovement = true;
			m_Map = Make("Map", m_Root);
			m_Map.transform.position = new Vector3(-1000, -1000, 5);
			m_Pan.m_ObjectsToMove.Add(new CPanPinchZoomController.CObjectsToMove { m_Object = m_Map, m_Speed = 2 });
			Activate();
			// Subscribed after activation; each fired release event adds one.
			m_Swiper.m_ReleaseSwipeEvent += () => m_Releases++;
		}

		/// <summary>Finger down and held a frame, then dragged by 20,10 a frame.</summary>
		private static void Drag(int _steps)
		{
			Finger(TouchPhase.Began, 0, 0);
			Finger(TouchPhase.Stationary, 0, 0);
			for (int i = 1; i <= _steps; ++i)
			{
				Finger(TouchPhase.Moved, 20 * i, 10 * i);
			}
		}

		[Fact]
		public void DragMovesObjectsClampedAndInertiaEndsWithRelease()
		{
			Build();
			Drag(3);
			Assert.Equal(CSwiper._DragState.Dragging, m_Swiper.m_DragState);
			// Three steps drag the finger 60, 30, so at speed 2 the map moves 120, 60 from (-1000,
			// -1000).
			Near(new Vector3(-880, -940, 5), m_Map.transform.position);

			Finger(TouchPhase.Ended, 60, 30);
			// Three frames after release the glide is still running: no release event yet, and y
			// has moved on past -940.
			Engine.Frames(3);
			Assert.Equal(0, m_Releases);
			Assert.True(m_Map.transform.position.y > -940.0f);
			Engine.Frames(20);
			Assert.Equal(1, m_Releases);
			Assert.Equal(CSwiper._DragState.None, m_Swiper.m_DragState);

			// A long drag ends at the clamped position rather than moving the full 1000, 500 that
			// 25 steps give at speed 2.
			Drag(25);
			Near(new Vector3(-640, -400, 5), m_Map.transform.position);
		}

		[Fact]
		public void ALockedAxisAddsNothingFromTheFirstMoveAway()
		{
			Build();
			m_Swiper.m_LockX = true;
			// The finger starts at x 100 with x locked, and the move to (100, 10) gives a
			// direction of (0, 1), with no x part.
			Finger(TouchPhase.Began, 100, 0);
			Finger(TouchPhase.Stationary, 100, 0);
			Finger(TouchPhase.Moved, 100, 10);
			Near(new Vector3(0, 1, 0), m_Swiper.m_Direction);
			Finger(TouchPhase.Ended, 100, 10);
			Engine.Frames(40);
			// The glide runs its full length along y, as the same move from x 0 would.
			Assert.Equal(1, m_Releases);
			Assert.InRange(m_Map.transform.position.y, -863.4f, -863.2f);
		}

		[Theory]
		[InlineData(true, false, "1", -1000, -940)]
		[InlineData(false, true, "1", -880, -1000)]
		[InlineData(false, false, "0", -1000, -1000)]
		public void LocksAndAllowMovementLimitTheMove(bool _lockX, bool _lockY, string _allow, float _x, float _y)
		{
			Build();
			m_Swiper.m_LockX = _lockX;
			m_Swiper.m_LockY = _lockY;
			// With x locked only y moves, by 60; with y locked only x moves, by 120; AllowMovement
			// "0" keeps the map still.
			m_Pan.AllowMovement(_allow);
			Drag(3);
			Near(new Vector3(_x, _y, 5), m_Map.transform.position);
		}
	}
}
