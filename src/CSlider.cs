/*
 * Turns a touch on a sprite into a value within the slider's limits and shows it on a label.
 * FixedUpdate measures the clickable graphic's edges and a percent-per-unit scale.
 * ProcessGenericClicks passes touches inside the graphic to OffsetPosition. OffsetPosition turns
 * the touch's distance from the left edge into a value and moves the optional handle.
 */
using UnityEngine;
using UnityEngine.Assertions.Must;
using static enums;


public class CSlider : MonoBehaviour
{
    public _DIRECTION m_Axis;
	public int m_StartValue = 0;
	public CSpriteQuad m_ClickableGraphic = null;
	
	public UnityEngine.Vector2 m_MinMaxValues = new UnityEngine.Vector2(0f, 100f);
	public float m_ActualValue = 0;
	public bool m_WholeNumbers = true;
	
	public GameObject m_GraphicSlider;
	public CBaseBitmapFont m_Label;
	
	public Vector2 m_GraphicPadding = Vector2.zero;
	
	private Vector2 m_PercentageSize = Vector2.one;
	private Vector3 m_PercentageDiff = Vector2.one;
	private Vector3 m_OriginalPosition = Vector3.zero;
	
	private Vector3 m_CalculatedOffset = Vector3.zero;
	public Vector2 m_MinMaxWidth = Vector2.zero;
	
	private int m_InitialiseCounter = 10;
	
    /// <summary>
    /// Measures the clickable graphic's bounds over the first ten physics frames.
    /// </summary>
	private void FixedUpdate()
	{
		// This runs for the first ten physics frames that find quad data, so a size that settles
		// in that time is caught. After that the measures stay fixed.
		if (m_InitialiseCounter > 0 && m_ClickableGraphic != null && m_ClickableGraphic.m_InternalQuadData != null)
		{
			m_CalculatedOffset = m_ClickableGraphic.m_InternalQuadData.m_OriginalSize * m_ClickableGraphic.m_Transforms.m_ScaleOverride;
			// Each edge is the graphic's centre x plus or minus half its scaled width, moved
			// inwards by the padding.
			m_MinMaxWidth.x = (m_ClickableGraphic.m_InternalQuadData.m_GameObject.transform.position.x - (m_CalculatedOffset.x / 2)) + m_GraphicPadding.x;
			m_MinMaxWidth.y = (m_ClickableGraphic.m_InternalQuadData.m_GameObject.transform.position.x + (m_CalculatedOffset.x / 2)) - m_GraphicPadding.x;
			float _widthDiff = m_MinMaxWidth.y - m_MinMaxWidth.x;
			// This is percent per world unit: a 200-wide span with no padding gives 100 / 200 =
			// 0.5.
			m_PercentageSize.x = 100 / (_widthDiff - m_GraphicPadding.x);
            m_PercentageSize.y = 100 / (_widthDiff - m_GraphicPadding.y);
			
			if (m_GraphicSlider != null)
			{
				m_OriginalPosition = m_GraphicSlider.transform.position;
			}
			m_InitialiseCounter--;
		}
	}
	
    /// <summary>
    /// Offsets the position.
    /// </summary>
    /// <param name="_pos">Position.</param>
	private void OffsetPosition(Vector2 _pos)
	{	
		// The position used is always the first converted touch, whatever is passed in.
		_pos = CGame_Controller.Instance.m_ConvertedPos[0];
		
		// The graphic's scaled size, as the bounds use, so the value matches the handle.
		Vector2 _offsetValue = m_CalculatedOffset;
		_offsetValue.x += m_GraphicPadding.x * 2;
		_offsetValue /= 2;
		Vector3 _objectPosition = m_ClickableGraphic.m_InternalQuadData.m_GameObject.transform.position;
		Vector2 _startPoint = new Vector2(_objectPosition.x - _offsetValue.x, _objectPosition.y + _offsetValue.y);
		
		// Example: with the graphic centred at 0, a scaled width of 200, no padding and a range of
		// 0 to 100, start x is -100. A touch at 50 gives |-150| * 0.5 * 0.01 = 0.75, so the value
		// is 75.
		m_PercentageDiff = _startPoint - _pos + m_GraphicPadding;
		m_PercentageDiff.x = Mathf.Abs(m_PercentageDiff.x) * m_PercentageSize.x * 0.01f;
		m_PercentageDiff.y = Mathf.Abs(m_PercentageDiff.y) * m_PercentageSize.y * 0.01f;
		
		if (m_GraphicSlider != null)
		{
			// The handle follows the touch x within the measured edges, keeping its starting y, at
			// z zero.
			_pos.x = Mathf.Clamp(_pos.x, m_MinMaxWidth.x, m_MinMaxWidth.y);
			m_GraphicSlider.transform.position = new Vector3(_pos.x, m_OriginalPosition.y, 0f);
		}
		
		float _valueDiff = m_MinMaxValues.y - m_MinMaxValues.x;
		
		float _actualValue = m_MinMaxValues.x + (_valueDiff * m_PercentageDiff.x);
		_actualValue = Mathf.Clamp(_actualValue, m_MinMaxValues.x, m_MinMaxValues.y);
		
		if (m_WholeNumbers == true)
		{
			// The cast truncates toward zero, so 74.9 shows as 74.
			_actualValue = (int)_actualValue;
		}
		
		m_ActualValue = _actualValue;
		
		m_Label.Text(_actualValue.ToString());
	}
	
    /// <summary>
    /// Processes the generic clicks.
    /// </summary>
	public void ProcessGenericClicks()
	{
		if (Util.AllowedTouchCheck() && m_ClickableGraphic.m_InternalQuadData.IsClickWithinArea(CGame_Controller.Instance.m_ConvertedPos[0]))
		{
			OffsetPosition(CGame_Controller.Instance.m_ConvertedPos[0]);
		}
	}
}
