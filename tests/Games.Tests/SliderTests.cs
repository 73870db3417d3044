/*
 * Drives CSlider with touches through the inherited scene helpers: Build puts a bar sprite, a
 * handle sprite and a value label under one object added to the click list, Activate starts the
 * scene, and Finger sends a touch in the given phase at a screen point. Each test checks the value
 * taken from where the touch falls along the bar, and the handle position and label text that
 * follow that value.
 */
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	public class SliderTests : UITest
	{
		/// <summary>A slider whose 200 wide bar is centred at (-200, 50), spanning x -300 to -100.</summary>
		private CSlider Build()
		{
			Atlas();
			Fonts();
			GameObject go = Make("Slider", m_Root);
			CSlider slider = go.AddComponent<CSlider>();
			slider.m_ClickableGraphic = Sprite("Bar", go, "bar", new Vector3(-200, 50, 0));
			slider.m_GraphicSlider = Sprite("Handle", go, "handle", new Vector3(-200, 50, 0)).gameObject;
			slider.m_Label = Label("Value", go, "0");
			m_ClickList.Add(go);
			return slider;
		}

		[Fact]
		public void DraggingAcrossTheBarSetsValueHandleAndLabel()
		{
			CSlider slider = Build();
			Activate();
			Finger(TouchPhase.Began, -250, 50);
			// -250 is 50 into the 200 wide bar from its left end at -300, a quarter of the way, so
			// the value is 25.
			Assert.Equal(25.0f, slider.m_ActualValue);
			Finger(TouchPhase.Moved, -150, 50);
			Assert.Equal(75.0f, slider.m_ActualValue);
			Near(new Vector3(-150, 50, 0), slider.m_GraphicSlider.transform.position);
			Assert.Equal("75", slider.m_Label.m_DefaultText);

			// Off the bar the slider keeps its value.
			Finger(TouchPhase.Moved, -150, 200);
			Finger(TouchPhase.Ended, -150, 200);
			// x 0 lies beyond the bar's right end at -100, so this press leaves the value at 75.
			Finger(TouchPhase.Began, 0, 50);
			Assert.Equal(75.0f, slider.m_ActualValue);
			Assert.Equal("75", slider.m_Label.m_DefaultText);
		}

		[Fact]
		public void AScaledBarMapsItsWholeWidthAndTheHandleIsOptional()
		{
			// Scaled twice, this bar spans x -400 to 0.
			CSlider scaled = Build();
			scaled.m_ClickableGraphic.m_Transforms.m_ScaleOverride = 2;
			// This one, over the same span as Build's, has no handle.
			GameObject go = Make("Bare", m_Root);
			CSlider bare = go.AddComponent<CSlider>();
			bare.m_ClickableGraphic = Sprite("BareBar", go, "bar", new Vector3(-200, 50, 0));
			bare.m_Label = Label("BareValue", go, "0");
			m_ClickList.Add(go);
			// The engine logs what a frame throws; no frame may throw.
			Assert.Equal("", ConsoleOutput(() =>
			{
				Activate();
				Finger(TouchPhase.Began, -250, 50);
			}));
			// -250 is 150 into the 400 wide span, giving 37.5, which is expected with its fraction
			// dropped as 37.
			Assert.Equal(37.0f, scaled.m_ActualValue);
			Assert.Equal(-250, scaled.m_GraphicSlider.transform.position.x, 3);
			Assert.Equal(25.0f, bare.m_ActualValue);
			Assert.Equal("25", bare.m_Label.m_DefaultText);
		}

		/// <summary>
		/// -245 lies 55/200 = 0.275 along the bar, giving 27.5, or 27 with whole numbers; on the 10
		/// to 20 range, -150 gives 10 + 0.75 * 10 = 17.5, which becomes 17.
		/// </summary>
		[Theory]
		[InlineData(0, 100, true, -245, 27)]
		[InlineData(0, 100, false, -245, 27.5f)]
		[InlineData(10, 20, true, -150, 17)]
		public void ValueMapsOntoTheRange(float _min, float _max, bool _whole, float _x, float _expected)
		{
			CSlider slider = Build();
			slider.m_MinMaxValues = new Vector2(_min, _max);
			slider.m_WholeNumbers = _whole;
			Activate();
			Finger(TouchPhase.Began, _x, 50);
			Assert.Equal(_expected, slider.m_ActualValue, 3);
			Assert.Equal(_x, slider.m_GraphicSlider.transform.position.x, 3);
		}
	}
}
