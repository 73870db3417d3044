using UnityEngine;
using Xunit;

namespace Games.Tests
{
	public class SliderTests : UITest
	{
		/// <summary>A slider whose 200 wide bar is centred at world (-200, 50), so it spans x -300 to -100.</summary>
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

		/// <summary>Screen pixel of world x on the bar's line (the camera maps 512,384 to the origin).</summary>
		private static void Touch(TouchPhase _phase, float _worldX, float _worldY = 50)
		{
			Finger(_phase, _worldX + 512, _worldY + 384);
		}

		[Fact]
		public void DraggingAcrossTheBarSetsValueHandleAndLabel()
		{
			CSlider slider = Build();
			Activate();

			Touch(TouchPhase.Began, -250);
			Assert.Equal(25.0f, slider.m_ActualValue);
			Touch(TouchPhase.Moved, -150);
			Assert.Equal(75.0f, slider.m_ActualValue);
			Near(new Vector3(-150, 50, 0), slider.m_GraphicSlider.transform.position);
			Assert.Equal("75", slider.m_Label.m_DefaultText);

			// Off the bar the slider keeps its value.
			Touch(TouchPhase.Moved, -150, 200);
			Touch(TouchPhase.Ended, -150, 200);
			Touch(TouchPhase.Began, 0);
			Assert.Equal(75.0f, slider.m_ActualValue);
			Assert.Equal("75", slider.m_Label.m_DefaultText);
		}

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
			Touch(TouchPhase.Began, _x);
			Assert.Equal(_expected, slider.m_ActualValue, 3);
			Assert.Equal(_x, slider.m_GraphicSlider.transform.position.x, 3);
		}
	}
}
