using UnityEngine;
using System.Collections.Generic;
using System.Globalization;


public class CProgressBar : MonoBehaviour
{
	public CSpriteQuad m_Bar = null;
	public CBaseBitmapFont m_Label;
	
	public float m_Value = 0f;
	public bool m_AutoDeductTime = false;
	
	public Vector2 m_MinMaxValues = new Vector2(0, 100);
	public Vector2 m_MaxSize = Vector2.zero;
	
	public bool m_AllowTracking = true;
	
	public List<ComponentMessenger.MessageData> m_OnValueMinReached = new List<ComponentMessenger.MessageData>();
    public List<ComponentMessenger.MessageData> m_OnValueMaxReached = new List<ComponentMessenger.MessageData>();
	
	private Vector3 m_OriginalOffset = Vector3.zero;
	private Vector3 m_CalculatedStartPosition = Vector3.zero;
	
	private float m_BarDivide = 0;
	
	private float m_NewWidth = 0;
	private bool m_SentMinMessages = false;
	private bool m_SentMaxMessages = false;
	
	private int m_UpdateCounter = 2;
	private bool m_Dirty = true;
	[HideInInspector]
	public bool m_Initialised = false;
	
    /// <summary>
    /// Resets the value.
    /// </summary>
    /// <param name="_arguments">Arguments.</param>
	public void ResetValue(string _arguments)
	{
		m_SentMinMessages = false;
		// Refills the bar to its maximum and arms the min message again, but not the max one.
		m_Value = m_MinMaxValues.y;
		m_Dirty = true;
	}
	
    /// <summary>
    /// Deduct the specified _arguments.
    /// </summary>
    /// <param name="_arguments">Arguments.</param>
	public void Deduct(string _arguments)
	{
		// Reads a dotted decimal in any locale; throws on text it cannot parse.
		m_Value -= float.Parse(_arguments, CultureInfo.InvariantCulture);
		m_Dirty = true;
	}
    
    /// <summary>
    /// Add the specified _arguments.
    /// </summary>
    /// <param name="_arguments">Arguments.</param>
	public void Add(string _arguments)
	{
		m_Value += float.Parse(_arguments, CultureInfo.InvariantCulture);
		m_Dirty = true;
	}
    
    /// <summary>
    /// Set the specified _arguments.
    /// </summary>
    /// <param name="_arguments">Arguments.</param>
	public void Set(string _arguments)
	{
		m_Value = float.Parse(_arguments, CultureInfo.InvariantCulture);
		m_Dirty = true;
	}
    
    /// <summary>
    /// Sets the label.
    /// </summary>
    /// <param name="_arguments">Arguments.</param>
	public void SetLabel(string _arguments)
	{
		if (m_Label != null)
		{
			m_Label.Text(_arguments);
		}
		m_Dirty = true;
	}
    
    /// <summary>
    /// Sets the value and min max values.
    /// </summary>
    /// <param name="_arguments">Arguments.</param>
	public void SetValueAndMinMaxValues(string _arguments)
	{
		string[] _split = _arguments.Split(',');
		m_Value = float.Parse(_split[0], CultureInfo.InvariantCulture);
		m_MinMaxValues.x = float.Parse(_split[1], CultureInfo.InvariantCulture);
		m_MinMaxValues.y = float.Parse(_split[2], CultureInfo.InvariantCulture);
		
		if (m_Label != null)
		{
			// The label shows the raw argument text, such as "30 / 100".
			m_Label.Text(_split[0] + " / " + _split[2]);
		}
		
		m_Dirty = true;
	}
    
    /// <summary>
    /// Sets the value and min max values.
    /// </summary>
    /// <param name="_value">_value.</param>
    /// <param name="_minvalue">_minvalue.</param>
    /// <param name="_maxvalue">_maxvalue.</param>
	public void SetValueAndMinMaxValues(float _value, float _minvalue, float _maxvalue)
	{
		m_Value = _value;
		m_MinMaxValues.x = _minvalue;
		m_MinMaxValues.y = _maxvalue;
		m_Dirty = true;
	}
	
    /// <summary>
    /// Updates the size.
    /// </summary>
    /// <param name="_force">If set to <c>true</c> _force.</param>
	private void UpdateSize(bool _force)
	{
		if (_force == true)
		{
			// A value of zero or less is drawn as 0.001, so the width is never zero.
			m_NewWidth = m_BarDivide * Mathf.Max(m_Value, 0.001f);
			m_NewWidth = Mathf.Clamp(m_NewWidth, 0, m_MaxSize.x);
			// The bar is anchored at its left edge: with a max width of 200 and a width of 50, the
			// centre sits at -100 + 25 = -75 from the start position (the original offset plus any
			// tracked object position).
			Vector3 _position = m_CalculatedStartPosition;
			_position.x -= (m_MaxSize.x / 2);
			
			_position.x += (m_NewWidth / 2);
			
			m_Bar.m_Transforms.m_OffsetPosition = _position;
			
			if (m_UpdateCounter <= 0)
			{
				// Full alpha is set only once the update counter has run out.
				m_Bar.m_ColourAndMaterial.m_Colour.a = 1f;
			}
			
			m_Bar.m_InternalQuadData.SetSize(new Vector2(m_NewWidth, m_MaxSize.y));
		}
	}
	
    /// <summary>
    /// Sizes the bar once its sprite is built, then redraws it and sends limit messages after a change.
    /// </summary>
	private void FixedUpdate()
	{
		// The bar is read once its sprite has finished its first builds, which would overwrite it.
		if (m_Bar != null && m_Bar.IsIntialised)
		{
			if (m_Initialised == false)
			{
				m_MaxSize = m_Bar.m_InternalQuadData.m_OriginalSize;
                
                if (m_Bar.m_Transforms.m_SetAsActualSize == true)
                {
                    m_MaxSize = m_Bar.m_Transforms.m_AddToSize;
                }
				
				// Initial scale is width per unit of the maximum; it assumes the minimum is 0 and
				// the maximum is not 0.
				m_BarDivide = m_MaxSize.x / m_MinMaxValues.y;
				
				if (m_OriginalOffset.x == 0 && m_OriginalOffset.y == 0)
				{
					m_OriginalOffset = m_Bar.m_Transforms.m_OffsetPosition;
				}
				
				m_CalculatedStartPosition = m_OriginalOffset;
				
				m_Value = Mathf.Clamp(m_Value, m_MinMaxValues.x, m_MinMaxValues.y);
				
				UpdateSize(true);
				
				m_UpdateCounter = 2;
				m_Initialised = true;
				return;
			}
			
			if (m_Dirty == false)
			{
				return;
			}
			
			m_CalculatedStartPosition = m_OriginalOffset;
			
			if (m_AllowTracking == true)
			{
				m_CalculatedStartPosition += gameObject.transform.position;
			}
			
			m_BarDivide = m_MaxSize.x / m_MinMaxValues.y;
			m_Value = Mathf.Clamp(m_Value, m_MinMaxValues.x, m_MinMaxValues.y);
			
			UpdateSize(true);
			
			// Each limit message is sent once, until ResetValue clears the min flag.
			if (m_SentMaxMessages == false && m_Value >= m_MinMaxValues.y)
			{
				Util.ProcessMessages(ref m_OnValueMaxReached);
				
				m_SentMaxMessages = true;
			}
			
			if (m_UpdateCounter > 0)
			{
				m_UpdateCounter--;
			}
			
			if (m_Value <= m_MinMaxValues.x && m_SentMinMessages == false)
			{
				UpdateSize(true);
				Util.ProcessMessages(ref m_OnValueMinReached);
				m_SentMinMessages = true;
			}
			
			m_Dirty = false;
		}
	}
}
