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

		/// <summary>A swiper and a pan controller moving one object (speed 2) from (-1000, -1000, 5).</summary>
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
			CPanPinchZoomController.CObjectsToMove move = new CPanPinchZoomController.CObjectsToMove();
			move.m_Object = m_Map;
			move.m_Speed = 2;
			m_Pan.m_ObjectsToMove.Add(move);
			Activate();
			m_Swiper.m_ReleaseSwipeEvent += () => m_Releases++;
		}

		/// <summary>Finger down at 500,400, held a frame, then dragged by 20,10 pixels a frame.</summary>
		private static void Drag(int _steps)
		{
			Finger(TouchPhase.Began, 500, 400);
			Finger(TouchPhase.Stationary, 500, 400);
			for (int i = 1; i <= _steps; ++i)
			{
				Finger(TouchPhase.Moved, 500 + 20 * i, 400 + 10 * i);
			}
		}

		[Fact]
		public void DragMovesObjectsClampedAndInertiaEndsWithRelease()
		{
			Build();
			Drag(3);
			Assert.Equal(CSwiper._DragState.Dragging, m_Swiper.m_DragState);
			Near(new Vector3(-880, -940, 5), m_Map.transform.position);

			Finger(TouchPhase.Ended, 560, 430);
			Engine.Frames(3);
			Assert.Equal(0, m_Releases);
			Assert.True(m_Map.transform.position.y > -940.0f);

			Engine.Frames(20);
			Assert.Equal(1, m_Releases);
			Assert.Equal(CSwiper._DragState.None, m_Swiper.m_DragState);

			// A long drag stops at the clamp.
			Drag(25);
			Near(new Vector3(-640, -400, 5), m_Map.transform.position);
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
			m_Pan.AllowMovement(_allow);
			Drag(3);
			Near(new Vector3(_x, _y, 5), m_Map.transform.position);
		}

		[Fact]
		public void NewTouchDuringGlideStartsAFreshDrag()
		{
			Build();
			Drag(3);
			Finger(TouchPhase.Ended, 560, 430);
			Engine.Frames(2);
			Assert.Equal(CSwiper._DragState.CalcInertia, m_Swiper.m_DragState);

			Finger(TouchPhase.Began, 500, 400);
			Vector3 glide = m_Map.transform.position;
			Finger(TouchPhase.Stationary, 500, 400);
			Finger(TouchPhase.Moved, 520, 410);
			Assert.Equal(CSwiper._DragState.Dragging, m_Swiper.m_DragState);
			Assert.Equal(0, m_Releases);
			Near(glide + new Vector3(40, 20, 0), m_Map.transform.position);
		}
	}
}
