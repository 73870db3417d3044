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

		private void Send(string _method, string _arguments = "")
		{
			Message(m_Progress, _method, _arguments).Send(null);
			Engine.Frames(1);
		}

		/// <summary>The bar is _width x 20 and its centre sits _width / 2 right of the bar's left end (-90).</summary>
		private void Width(float _width)
		{
			Near(new Vector3(_width, 20, 0), m_Bar.m_InternalQuadData.m_RenderedSize);
			Near(new Vector3(-90 + _width / 2, 5, 0), m_Bar.m_Transforms.m_OffsetPosition);
		}

		[Fact]
		public void SetAddAndDeductSizeTheBarAndSendEachLimitOnce()
		{
			Send("Set", "25");
			Width(50);
			Send("Add", "30");
			Width(110);
			Send("Add", "100");
			Width(200);
			Send("Add", "10");
			Assert.Equal(new List<string> { "max" }, m_Probe.m_Hits);
			Send("Deduct", "200");
			Width(0.002f);
			Send("Deduct", "5");
			Assert.Equal(new List<string> { "max", "min" }, m_Probe.m_Hits);
			Send("ResetValue");
			Engine.Frames(1);
			Width(200);
			Send("Deduct", "100");
			Assert.Equal(new List<string> { "max", "min", "min" }, m_Probe.m_Hits);
		}

		[Fact]
		public void TheLabelShowsTheValueAndRange()
		{
			Send("SetValueAndMinMaxValues", "30,0,60");
			Assert.Equal("30 / 60", m_Label.m_DefaultText);
			Width(100);
			Send("SetLabel", "ABBA");
			Assert.Equal("ABBA", m_Label.m_DefaultText);
			Assert.Empty(m_Probe.m_Hits);
		}
	}
}
