/*
 * Checks CProgressBar resizing a sprite quad to its value. The constructor builds a 200 by 20 bar
 * offset 10 right and 5 up, a label, and a bar at 50 on 0 to 100 whose limit messages record "min"
 * and "max" hits. Send delivers a message and waits the two frames the bar needs, and Width checks
 * both the stored size and offset and the drawn bounds.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	public class ProgressBarTests : AnimTest
	{
		private CSpriteQuad m_Bar;
		private CProgressBar m_Progress;
		private CBaseBitmapFont m_Label;

		/// <summary>A bar sprite drawn 200x20, placed 10 right of its object, a label and a bar from 0 to 100 at 50.</summary>
		public ProgressBarTests()
		{
			m_Bar = Quad("Bar", "bar.png", enums._ORIGIN.ScreenPosition);
			m_Bar.m_Transforms.m_OffsetPosition = new Vector3(10, 5, 0);
			m_Bar.m_Transforms.m_SetAsActualSize = true;
			// The tests treat this size with m_SetAsActualSize as the full bar, 200 by 20.
			m_Bar.m_Transforms.m_AddToSize = new Vector2(200, 20);
			m_Label = Label("BarLabel");
			m_Progress = Make("Progress", m_Root).AddComponent<CProgressBar>();
			m_Progress.m_Bar = m_Bar;
			m_Progress.m_Label = m_Label;
			m_Progress.m_Value = 50;
			m_Progress.m_OnValueMinReached = Hit("min");
			m_Progress.m_OnValueMaxReached = Hit("max");
			Start();
			Engine.Frames(6);
		}

		/// <summary>Sends the message; the bar takes it in one frame and is drawn in the next.</summary>
		private void Send(string _method, string _arguments = "")
		{
			Message(m_Progress, _method, _arguments).Send(null);
			Engine.Frames(2);
		}

		/// <summary>The bar is _width x 20 and its centre sits _width / 2 right of the bar's left end (-90), as drawn.</summary>
		private void Width(float _width)
		{
			Near(new Vector3(_width, 20, 0), m_Bar.m_InternalQuadData.m_RenderedSize);
			// The left end is fixed at 10 - 200 / 2 = -90, so a bar of width w is centred at -90 +
			// w / 2; at 50 of 100, w = 100 and the centre is -40.
			Near(new Vector3(-90 + _width / 2, 5, 0), m_Bar.m_Transforms.m_OffsetPosition);
			Bounds drawn = m_Bar.m_ActualGameObject.GetComponent<Renderer>().bounds;
			Near(new Vector3(_width, 20, 0), drawn.size);
			Near(new Vector3(-90 + _width / 2, 5, 0), drawn.center);
		}

		[Fact]
		public void SetAddAndDeductSizeTheBarAndSendEachLimitOnce()
		{
			Width(100);
			Send("Set", "25");
			Width(50);
			Send("Add", "30");
			Width(110);
			// Add stops at the maximum: 55 + 100 gives 100 and width 200, and the max message is
			// sent once; the further Add of 10 does not repeat it.
			Send("Add", "100");
			Width(200);
			Send("Add", "10");
			Assert.Equal(new List<string> { "max" }, m_Probe.m_Hits);
			Send("Deduct", "200");
			// At zero the bar keeps a width of 0.002 rather than vanishing, which keeps its centre
			// at -90 + 0.001.
			Width(0.002f);
			Send("Deduct", "5");
			Assert.Equal(new List<string> { "max", "min" }, m_Probe.m_Hits);
			// ResetValue brings the bar back to full width, and after it the later drop to zero
			// sends min a second time.
			Send("ResetValue");
			Engine.Frames(1);
			Width(200);
			Send("Deduct", "100");
			Assert.Equal(new List<string> { "max", "min", "min" }, m_Probe.m_Hits);
		}

		[Fact]
		public void ABarOfItsImageSizeWithNoOffsetKeepsItsLeftEndThroughAReset()
		{
			CSpriteQuad bar = Quad("Plain", "bar.png", enums._ORIGIN.ScreenPosition);
			CProgressBar progress = Make("PlainProgress", m_Root).AddComponent<CProgressBar>();
			progress.m_Bar = bar;
			// With no offset or size set, the bar uses its image size, 100 by 10, centred on its
			// object.
			progress.m_Value = 100;
			Engine.Frames(8);
			Message(progress, "Set", "25").Send(null);
			Engine.Frames(2);
			Message(progress, "ResetValue").Send(null);
			Engine.Frames(2);
			// The image is 100 wide, so the full bar spans -50 to 50.
			Bounds drawn = bar.m_ActualGameObject.GetComponent<Renderer>().bounds;
			Near(new Vector3(100, 10, 0), drawn.size);
			Near(Vector3.zero, drawn.center);
		}

		[Fact]
		public void TheBarFollowsItsObjectAcrossAndUp()
		{
			// The object's position is added to the bar's offset: 30 across and 40 up.
			m_Progress.transform.position = new Vector3(30, 40, 0);
			Send("Set", "25");
			Near(new Vector3(-90 + 25 + 30, 5 + 40, 0), m_Bar.m_Transforms.m_OffsetPosition);
			Send("Deduct", "25");
			Near(new Vector3(-90 + 0.001f + 30, 5 + 40, 0), m_Bar.m_Transforms.m_OffsetPosition);
		}

		[Fact]
		public void TheLabelShowsTheValueAndRange()
		{
			// The argument is value, min, max; the label shows "value / max", and 30 of 60 is half
			// width, 100. No limit is reached, so no hit is recorded.
			Send("SetValueAndMinMaxValues", "30,0,60");
			Assert.Equal("30 / 60", m_Label.m_DefaultText);
			Width(100);
			Send("SetLabel", "ABBA");
			Assert.Equal("ABBA", m_Label.m_DefaultText);
			Assert.Empty(m_Probe.m_Hits);
		}
	}
}
