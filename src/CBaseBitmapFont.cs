/*
 * Renders a text string as textured quads, one per character, laid out on one or more lines from a
 * bitmap font's glyph table. After Start, FixedUpdate resolves an optional '@' localisation key
 * and calls Generate on each tick until a counter of five runs out. Generate fetches the font from
 * CFontManager and builds the quad object, then UpdateObjectFromInspector hands the text to Text.
 * Text can strip colour tags and sizes the quad list to the text. ProcessString then splits the
 * text into lines with CalculateLetterPositions and places, sizes and UV-maps each quad.
 * UpdateTransformFromInspector places the whole object from the anchor and offset.
 */
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
[AddComponentMenu("Scripts/evolve/UI/BaseBitmapFont")]
public class CBaseBitmapFont : MonoBehaviour 
{
	/// <summary>
	/// One laid-out line: its trimmed text, that text's length, and its width. The width is
	/// measured by CalculateStringWidth, or for the last line taken from the width built up during
	/// layout.
	/// </summary>
	public class CStringData
	{
		public int m_Length = 0;
		public string m_Text = string.Empty;
		/// <summary>
		/// Index in the displayed text of the line's first character, which is also its first quad.
		/// </summary>
		public int m_Start = 0;
		public float m_PixelWidth = 0;
	}
	
	/// <summary>
	/// One colour tag found by StripColourData: the tag's span in the tagged text, its colour, and
	/// the index in the stripped text from which that colour applies.
	/// </summary>
	public class CColourPositionID
	{
		public int m_StartID = -1;
		public int m_EndID = -1;
		public int m_Length = 0;
		public int m_CalculatedStart = 0;
		public Color m_Colour = new Color();
	}

	public enum _Alignment
	{
        LEFT,
        CENTER,
        RIGHT
	}
	
	public float m_Padding = 0;
	/// <summary>
	/// Zero turns word wrap off, so lines break only at '|'.
	/// </summary>
	public float m_MaxWordWrapWidth = 0;
	public float m_ZOrder = 0;
    /// <summary>
    /// When set, UpdateTransformFromInspector discards the anchor result and reads m_OffsetPosition
    /// as percentages of the camera width and height.
    /// </summary>
    public bool m_PositionAsPercentage = false;
	public GameObject m_Parent = null;
	
    [HideInInspector]
    public GameObject m_ActualGameObject = null;
	
	public CFontManager.CFontData m_FontData = null;
	public UIQuadObject m_InternalQuadData = null;	
	
	private List<CColourPositionID> m_ColourChangePositionIDs = new List<CColourPositionID>();
	private List<CStringData> m_Strings = new List<CStringData>();
	
	[HideInInspector]
	public string m_FontName = string.Empty;
	/// <summary>
	/// When non-empty, every call to Text also stores its argument here and strips colour tags from
	/// the displayed copy in m_DefaultText.
	/// </summary>
	public string m_UnmodifiedText = string.Empty;
	/// <summary>
	/// The displayed text; a leading '@' marks a localisation key that FixedUpdate replaces once
	/// localised strings are loaded.
	/// </summary>
	public string m_DefaultText = string.Empty;	
	/// <summary>
	/// -1 means each glyph uses its own width; any other value replaces every glyph width during
	/// layout.
	/// </summary>
	public float m_DefaultLetterWidth = -1;
	public float m_DefaultLetterHeight = -1;
	public float m_Scale = 1.0f;

	[HideInInspector]
	public string m_TextureName = string.Empty;
	
	public string m_SortingLayer = "Default";
	public Color m_Colour = Color.white;
	public _Alignment m_Alignment = _Alignment.CENTER;
	public enums._ORIGIN m_Anchor = enums._ORIGIN.WorldSpace;
	public Vector3 m_OffsetPosition = Vector3.zero;
	public Vector2 m_UVOffset = Vector2.zero;
	
	public CMaxValues m_MaxValues = new CMaxValues ();
	
	[HideInInspector]
	public float m_PixelStringWidth = 0;

    [HideInInspector]
    public int m_SelectedIndex = 0;
	
	/// <summary>
	/// x scales every advance in the width sums; y is used only when a space moves the pen in
	/// ProcessString.
	/// </summary>
	private Vector3 m_Direction = new Vector3 (1,0,0);
	private Vector2 m_SizeScale = Vector2.one;

	[HideInInspector]
	public bool m_Dirty = false;
	[HideInInspector]
	public float m_ZOverride = 0;
	
	/// <summary>
	/// Counts the Generate passes still to run. It is 1 before Start, so IsIntialised stays false
	/// until Start sets 5 and FixedUpdate counts down to 0.
	/// </summary>
	private int m_FreshInstall = 1;
	
	public bool IsIntialised
	{
		get
		{
			if (m_FreshInstall <= 0 )
			{
				return true;
			}
			return false;
		}
	}

    void Start()
    {
		m_FreshInstall = 5;
    }

    /// <summary>
    /// While a localisation key waits for data, ticks pass without counting down. Once resolved,
    /// the text no longer starts with '@' unless the localised string does, so later ticks take the
    /// plain Generate path.
    /// </summary>
    void FixedUpdate()
    {
        if (m_FreshInstall > 0)
        {
            Game.Instance.CheckOrientation();

            if (m_DefaultText.Length > 0 && m_DefaultText[0] == '@')
            {
                if (CLocalizedStrings.Instance.DataLoaded)
                {
                    m_DefaultText = m_DefaultText.Remove(0, 1);
                    m_DefaultText = CLocalizedStrings.Instance.Get(m_DefaultText);
                    Generate();
                    m_FreshInstall--;
                }
            }
            else
            {
                Generate();
                m_FreshInstall--;
            }
        }
    }

    /// <summary>
    /// Any previous quad object is destroyed first, so repeated calls leave a single one. The font
    /// named by m_FontName must exist, because its material is read without a check.
    /// </summary>
    public void Generate()
    {
        if (m_ActualGameObject != null)
        {
            DeleteObject();

        }
        m_FontData = CFontManager.Instance.Get(m_FontName);
        Util.BuildQuadViaFont(ref m_InternalQuadData, "font [" + m_FontName +"]", m_FontData.m_Material, m_ZOrder, enums._ORIGIN.Center);
        m_InternalQuadData.m_MaxValues.m_Alpha = m_MaxValues.m_Alpha;
        UpdateObjectFromInspector ();
        UpdateTransformFromInspector();
    }

    /// <summary>
    /// Does nothing when no object is built, so it can be called more than once.
    /// </summary>
    public void DeleteObject()
    {
        if (m_ActualGameObject != null)
        {
            m_InternalQuadData.ClearQuads();
            m_InternalQuadData.Destroy();
            DestroyImmediate(m_ActualGameObject);
            m_ActualGameObject = null;
        }
    }

    /// <summary>
    /// Starts from the design-screen centre, so anchors not handled below, such as Center, end
    /// there and ignore m_OffsetPosition. The result is added to this component's own world
    /// position.
    /// </summary>
    public void UpdateTransformFromInspector()
    {
        Vector3 pos = Vector3.zero;

        Vector3 centre = new Vector3();
        centre.x = Game.Instance.m_UIData.m_DesignedScreenWidth / 2f;
        centre.y = Game.Instance.m_UIData.m_DesignedScreenHeight / 2f;
        pos.x = centre.x;
        pos.y = centre.y;

        switch (m_Anchor)
        {
            case enums._ORIGIN.LeftCenter:
                pos.x = -Game.Instance.m_UIData.m_CameraWidth / 2f;
                pos.y = 0;
                pos.x += m_OffsetPosition.x;
                pos.y += m_OffsetPosition.y;
                break;
            // Here the offset is subtracted on both axes, so a positive x moves left from the
            // right edge and a positive y moves down.
            case enums._ORIGIN.RightCenter:
                pos.x = Game.Instance.m_UIData.m_CameraWidth / 2f;
                pos.x -= m_OffsetPosition.x;
                pos.y = -m_OffsetPosition.y;
                break;
            case enums._ORIGIN.TopRight:
                {
                    pos.x = Game.Instance.m_UIData.m_CameraWidth / 2f;
                    // centre.y minus a negative half of the extra camera height reaches the
                    // camera's top edge. With design height 640 and camera height 720, this gives
                    // 320 - (-40) = 360, half the camera height.
                    float nScreenHeightDiff = -(Game.Instance.m_UIData.m_CameraHeight - Game.Instance.m_UIData.m_DesignedScreenHeight) / 2f;
                    pos.y = centre.y - nScreenHeightDiff;
                    pos.x += m_OffsetPosition.x;
                    pos.y += m_OffsetPosition.y;
                }
                break;
            case enums._ORIGIN.TopLeft:
                {
                    pos.x = -Game.Instance.m_UIData.m_CameraWidth / 2f;
                    float nScreenHeightDiff = -(Game.Instance.m_UIData.m_CameraHeight - Game.Instance.m_UIData.m_DesignedScreenHeight) / 2f;
                    pos.y = centre.y - nScreenHeightDiff;
                    pos.x += m_OffsetPosition.x;
                    pos.y += m_OffsetPosition.y;
                }
                break;
            case enums._ORIGIN.TopCenter:
                {
                    // Uses the orthographic size directly as the top edge and the offset directly
                    // as x, without the design centre.
                    float nScreenHeight = Game.Instance.m_UIData.m_OrthographicSize;
                    pos.x = m_OffsetPosition.x;
                    pos.y = (nScreenHeight) + m_OffsetPosition.y;
                }
                break;
            case enums._ORIGIN.BottomLeft:
                {
                    pos.x = -Game.Instance.m_UIData.m_CameraWidth / 2f;
                    // Mirrors the top anchors: with design height 640 and camera height 720, this
                    // gives -(320 + 40) = -360, the camera's bottom edge.
                    float nScreenHeightDiff = (Game.Instance.m_UIData.m_CameraHeight - Game.Instance.m_UIData.m_DesignedScreenHeight) / 2f;
                    pos.y = -(centre.y + nScreenHeightDiff);
                    pos.x += m_OffsetPosition.x;
                    pos.y += m_OffsetPosition.y;
                }
                break;
            case enums._ORIGIN.BottomRight:
                {
                    pos.x = Game.Instance.m_UIData.m_CameraWidth / 2f;
                    float nScreenHeightDiff = (Game.Instance.m_UIData.m_CameraHeight - Game.Instance.m_UIData.m_DesignedScreenHeight) / 2f;
                    pos.y = -(centre.y + nScreenHeightDiff);
                    pos.x += m_OffsetPosition.x;
                    pos.y += m_OffsetPosition.y;

                }
                    break;
            case enums._ORIGIN.BottomCenter:
                {
                    float nScreenHeight = -Game.Instance.m_UIData.m_OrthographicSize;
                    pos.x = m_OffsetPosition.x;
                    pos.y = (nScreenHeight) + m_OffsetPosition.y; ;
                }
                break;
            // Both modes use the offset as the position with no screen adjustment.
            case enums._ORIGIN.ScreenPosition:
                pos = m_OffsetPosition;
                break;
            case enums._ORIGIN.WorldSpace:
                pos = m_OffsetPosition;
                break;
        }

        // Overrides every anchor above, and the offset is subtracted again after scaling. With
        // camera width 1000 and x = 50: -500 + 10 * 50 - 50 = -50. With camera height 720 and y =
        // 25: 360 - 7.2 * 25 - 25 = 155, so y runs downward from the top.
        if (m_PositionAsPercentage)//0-100
        {
            
            float nMinX = -Game.Instance.m_UIData.m_CameraWidth / 2f;
            float nXRange = (Game.Instance.m_UIData.m_CameraWidth / 2f) - nMinX;
            float nXPercent = nXRange / 100f;

            pos.x = nMinX + (nXPercent * m_OffsetPosition.x);
            pos.x -= m_OffsetPosition.x;

            float nMinY = -Game.Instance.m_UIData.m_CameraHeight / 2f;
            float nYRange = (Game.Instance.m_UIData.m_CameraHeight / 2f) - nMinY;
            float nYPercent = nYRange / 100f;

            pos.y = (Game.Instance.m_UIData.m_CameraHeight / 2f) - (nYPercent * m_OffsetPosition.y);
            pos.y -= m_OffsetPosition.y;
        }
        m_InternalQuadData.m_GameObject.transform.position = (pos + transform.position);
    }
	
	/// <summary>
	/// Resets the quad list to one quad per character of m_DefaultText, which ProcessString needs
	/// to index quads by character. The final displayed text must therefore be set before this
	/// runs.
	/// </summary>
	public void ClearInternalData()
	{
        m_InternalQuadData.ClearQuads();
		
		m_InternalQuadData.AddQuads (m_DefaultText.Length);
	
		m_InternalQuadData.m_Offset = m_OffsetPosition;
		m_InternalQuadData.m_Anchor = m_Anchor;
		m_InternalQuadData.m_RenderedSize = new Vector2 (0,0);
		m_InternalQuadData.m_Renderer.sortingLayerName = m_SortingLayer;
		m_InternalQuadData.m_AllowScreenPositionCalculation = false;
		m_InternalQuadData.m_Colour = m_Colour;
	}

    public void UpdateObjectFromInspector()
    {
        m_ActualGameObject = m_InternalQuadData.m_GameObject;
        ClearInternalData();
        m_InternalQuadData.m_GameObject.layer = LayerMask.NameToLayer(m_SortingLayer);
		if ( m_Parent != null )
		{
			m_InternalQuadData.SetParent(m_Parent.transform);
		}
		// The unmodified copy goes through colour-tag stripping. Otherwise old colour entries are
		// cleared so the plain text is drawn in m_Colour alone.
		if (m_UnmodifiedText.Length > 0)
		{
			UnmodifiedText (m_UnmodifiedText,true);
		}
		else
		{
			m_ColourChangePositionIDs.Clear();
			Text (m_DefaultText, true);
		}
		
		m_InternalQuadData.RebuildMeshViaFont ();
		UpdateTransformFromInspector ();
    }

    /// <summary>
    /// Returns the live line list, which each dirty ProcessString rebuilds.
    /// </summary>
    public List<CStringData> Strings
    {
    	get
		{
			return m_Strings;
		}
    }
	
	public Vector3 Direction
	{
		get
		{
			return m_Direction;
		}
		set
		{
			m_Direction = value;
		}
	}
	
	public Vector2 SizeScale
	{
		get
		{
			return m_SizeScale;
		}
		set
		{
			m_SizeScale = value;
		}
	}
	
	/// <summary>
	/// Linear search of the glyph table by character code; returns null for a character the font
	/// lacks.
	/// </summary>
	private CBaseFontLibraryData.Letter FindLetter( int _code )
	{
		int nSize = m_FontData.m_BaseFontData.m_LetterData.Count;
		CBaseFontLibraryData.Letter letter = null;
		for ( int i=0;i<nSize;i++)
		{
			letter = m_FontData.m_BaseFontData.m_LetterData[i];
			if ( letter.m_Code == _code)
			{					
				return letter;
			}
		}
		return null;
	}

    /// <summary>
    /// Sums each character's advance times m_Direction.x. A space takes the first glyph's width
    /// plus m_Padding. A found glyph adds its width (or m_DefaultLetterWidth) plus m_Padding, with
    /// no padding when the text is a single character. A missing glyph adds nothing, since its 16
    /// fallback is never scaled in. With glyphs 10 wide, padding 2 and unit scales, "ab" gives 24
    /// and "a b" gives 36.
    /// </summary>
    public float CalculateStringWidth( string _text )
    {        
        CBaseFontLibraryData.Letter letter = null;
        float nX = 0;
        float nLetterWidth = 0;

        for ( int i=0;i<_text.Length;i++)
        {
            if ( _text[i] == ' ')
            {
                float nSpaceScale = ( ( m_FontData.m_BaseFontData.m_LetterData[0].m_Size.x * 2.0f ) / 2.0f + m_Padding ) * m_Scale * m_SizeScale.x;
                nX += m_Direction.x * nSpaceScale;
                continue;
            }
            else
            {
                letter = FindLetter (_text[i]);
            }
			if (m_DefaultLetterWidth != -1)
			{
				nLetterWidth = m_DefaultLetterWidth;
			}
			else 
			{
				if ( letter != null )
				{
					nLetterWidth = letter.Size.x;
				}
				else
				{
					nLetterWidth = 16.0f;
				}
			}
			
            float nScale = 0;
            if ( letter != null )
            {
                if ( _text.Length == 1)
                {
                    nScale = (nLetterWidth  * m_Scale) * m_SizeScale.x;
                }
                else
                {
                    nScale = ( nLetterWidth + m_Padding ) * m_Scale * m_SizeScale.x;
                }
            }
            nX += m_Direction.x * nScale;
        }
        return nX;
    }

	void AutoSplitTextUntilWordWrapFits()
	{		
		int nLength = m_DefaultText.Length;
		for ( int i=nLength-1;i>=0;i-- )
		{
			if ( i < m_DefaultText.Length && m_DefaultText[i] == ' ' )
			{
				
			}
		}
	}

	/// <summary>
	/// Splits m_DefaultText into m_Strings. nStringLength holds the current line's start index, and
	/// nStringStart the index just after the latest break point (a '|', or a space while wrapping).
	/// nX is the scaled width of the current line; nXCurrentSize is the unscaled width of the word
	/// since the last space. Empty text returns early and leaves m_Strings as it was.
	/// </summary>
	void CalculateLetterPositions()
	{
		if ( m_DefaultText.Length == 0 )
			return;

        m_Strings.Clear();

		string  nString = string.Empty;

		CBaseFontLibraryData.Letter nLetter = null;

        float nLetterWidth = 0;
        float nX = 0;
        float nXCurrentSize = 0;
		
		int nStringStart = 0;
		int nStringEnd = 0;

        int nStringLength = 0;
		int nFailSafe = 0;
		
		// if mwww < 100 then we want to set it to 100
		// cause that means the value was never set
		if ( m_MaxWordWrapWidth > 0 && m_MaxWordWrapWidth <= 100)
		{
			m_MaxWordWrapWidth = 100;
		}
		
		if ( m_MaxWordWrapWidth > 0 )//word wrap in use
		{
			float nStringWidth = CalculateStringWidth ( m_DefaultText );
			if ( nStringWidth >= m_MaxWordWrapWidth )//we need to split it
			{
				AutoSplitTextUntilWordWrapFits ();
			}
		}//end word wrap
		
        do
        {
            
            nString += m_DefaultText[nStringEnd];
            bool nForceWrap = false;
            // '|' forces a line break; the character itself is left out of the lines.
            if (m_DefaultText[nStringEnd] == '|')
            {
                nStringStart = nStringEnd + 1;
                nForceWrap = true;
            }
            if (m_DefaultText[nStringEnd] == ' ')
            {
                // A space ends the current word, so the word-width count restarts.
                nXCurrentSize = 0;
                if (m_MaxWordWrapWidth > 0)
                {
                    nStringStart = nStringEnd + 1;
                }
                
                float nScale = ((m_FontData.m_BaseFontData.m_LetterData[0].m_Size.x * 2.0f) / 2.0f + m_Padding) * m_Scale * m_SizeScale.x;
				
                nX += m_Direction.x * nScale;
            }
            else
            {
                nLetter = FindLetter(m_DefaultText[nStringEnd]);

				if ( m_DefaultLetterWidth != -1 )
				{
					nLetterWidth = m_DefaultLetterWidth;
				}
				else if ( nLetter != null )
				{
					nLetterWidth = nLetter.Size.x;
				}
				else
				{
					nLetterWidth = 16.0f;
				}

                float nScale = 0;
                if ( nLetter != null )
                {
                    if ( m_DefaultText.Length ==  1 )
                    {
                        nScale = (nLetterWidth  * m_Scale) * m_SizeScale.x;
                    }
                    else
                    {
                        // Padding follows every glyph except the text's last character, so the
                        // final line's built-up width carries no trailing padding.
                        float nInnerPadding = 0;
                        if (nStringEnd < m_DefaultText.Length - 1)
                        {
                            nInnerPadding = m_Padding;
                        }
                        nScale = (nLetterWidth + nInnerPadding) * m_Scale * m_SizeScale.x;
                    }
                }
				
                nX += m_Direction.x * nScale;
                // Raw glyph width, not scaled, feeds the per-word check below.
                nXCurrentSize += nLetterWidth;
            }
			
            // With wrap off the limit is 0, so only a space (which resets the word count) or a '|'
            // passes here, and the inner test then needs the '|'.
            if (nXCurrentSize <= m_MaxWordWrapWidth || nForceWrap )
            {                
                // A wrapped line is cut only at a space or after one, so a line holding one word
                // wider than the wrap is not cut and runs on to its next space.
                if ( (m_MaxWordWrapWidth > 0 && nX >= m_MaxWordWrapWidth && (m_DefaultText[nStringEnd] == ' ' || nStringStart > nStringLength)) || nForceWrap )
                {

					// Breaking mid-word rewinds nStringEnd to the last break point, so the partial
					// word is scanned again at the start of the next line. For a '|' this leaves
					// nStringEnd where it is. The break character at nStringEnd is left out of the
					// substring.
					if ( m_DefaultText[nStringEnd] != ' ' && nStringEnd > 0 )
					{
						nStringEnd = nStringStart - 1;
					}
        			
        			// A break at index 0 emits no line.
        			if ( nStringEnd > 0 )
					{
						CStringData lData = new CStringData();
						lData.m_Text = m_DefaultText.Substring(nStringLength, nStringEnd - nStringLength);
						lData.m_Start = nStringLength;
						// Leading and trailing single spaces are trimmed so line width measures
						// visible glyphs only; a line left empty by two breaks in a row stays empty.
						if ( lData.m_Text.Length > 0 && lData.m_Text[0] == ' ' )
						{
						    lData.m_Text = lData.m_Text.Remove(0, 1);
						    lData.m_Start++;
 						}
						
						if ( lData.m_Text.Length > 0 && lData.m_Text[lData.m_Text.Length-1] == ' ' )
						{
						    lData.m_Text = lData.m_Text.Remove(lData.m_Text.Length-1, 1);
 						}
						
						lData.m_Length = lData.m_Text.Length;
						lData.m_PixelWidth = CalculateStringWidth(lData.m_Text);
						m_Strings.Add(lData);
						nX = 0;
						
						nString = string.Empty;
						// The next line begins after the break character. After a rewind,
						// ++nStringEnd below lands on that same index. For example, wrapping "ab
						// cd" at 'c': the break point is 3, nStringEnd rewinds to 2, the line is
						// "ab", and scanning resumes at 'c'.
						nStringLength = nStringStart;
						nXCurrentSize = 0;
					}
                }
            }
			
            ++nStringEnd;
			nFailSafe++;
			// Passes are counted including rescans. After 500, the loop stops and everything from
			// the current line start becomes the last line.
			if ( nFailSafe >= 500 )
			{
				Util.Log (this, "Failed String: " + m_DefaultText);
				nStringEnd = m_DefaultText.Length;
			}
        }
        while (nStringEnd < m_DefaultText.Length );
        //do the final bit
        CStringData _Data = new CStringData();
        // The final line takes the rest of the text with carriage returns and line feeds removed
        // and no trimming. Its width is the layout's own nX rather than a fresh measurement.
        _Data.m_Text = m_DefaultText.Substring(nStringLength, m_DefaultText.Length - nStringLength);
        _Data.m_Start = nStringLength;
        _Data.m_Text = _Data.m_Text.Replace("\r", string.Empty);
        _Data.m_Text = _Data.m_Text.Replace("\n", string.Empty);
        _Data.m_Length = _Data.m_Text.Length;
        _Data.m_PixelWidth = nX;
        m_Strings.Add(_Data);
    }

    /// <summary>
    /// Places one quad per character. When m_Dirty is set, lines are recomputed first; otherwise
    /// the previous m_Strings are reused. Each line starts at x = 0, shifted left by its full width
    /// for RIGHT or half of it for CENTER, so lines share a right edge or a centre at the object
    /// origin.
    /// </summary>
    private void ProcessString()
    {
        if (m_DefaultText.Length <= 0)
        {
            return;
        }
        
        Vector2 nStartPosition = Vector3.zero;
		
		if ( m_Dirty )
		{		
            CalculateLetterPositions();
            // Only the first line's width is kept, so multi-line text reports its first line.
            m_PixelStringWidth = m_Strings[0].m_PixelWidth;
		}
		
        float nLetterWidth = m_DefaultLetterWidth;
        CBaseFontLibraryData.Letter nLetter = null;
		Vector3 nPosition = new Vector3();
		
        int nInstanceCurrent = 0;
		
				
		for ( int j = 0;j<m_Strings.Count;j++ )
		{
			nPosition = nStartPosition;

			if ( m_Alignment == _Alignment.CENTER )
			{
                nPosition.x -= m_Strings[j].m_PixelWidth / 2.0f;                
			}
			else
			if ( m_Alignment == _Alignment.RIGHT )
			{
                nPosition.x -= m_Strings[j].m_PixelWidth;				
			}
			
			// Each line moves down by m_DefaultLetterHeight, or when that is unset (-1) by the
			// drawn height of the font's first letter, as a space takes the first letter's width.
			float nLineHeight = m_DefaultLetterHeight;
			if ( nLineHeight == -1 )
			{
				nLineHeight = m_FontData.m_BaseFontData.m_LetterData[0].m_Size.y * m_Scale;
			}
			nPosition.y -= j * nLineHeight;
			
			// Characters dropped at a line break (the '|' or the space the line wrapped at) keep
			// their index with a disabled quad, so quad indices stay on character indices.
			for ( ; nInstanceCurrent < m_Strings[j].m_Start; ++nInstanceCurrent )
			{
				m_InternalQuadData.m_Quads[nInstanceCurrent].m_Enabled = false;
			}
			
	        for (int i = 0; i < m_Strings[j].m_Text.Length; i++)
	        {	        	
	            nLetter = FindLetter( m_Strings[j].m_Text[i] );
				
	            // With m_DefaultLetterWidth set, nLetterWidth keeps that value. A character with
	            // no glyph gets a disabled quad but still advances by whatever width nLetterWidth
	            // holds from earlier.
	            if (m_InternalQuadData != null && nLetter != null)
	            {						
					if ( m_DefaultLetterWidth == -1 )
					{
						nLetterWidth = nLetter.Size.x;
					}
					
	                if (nInstanceCurrent < m_InternalQuadData.m_Quads.Count)
	                {
						m_InternalQuadData.m_Quads[nInstanceCurrent].m_Enabled = true;
						m_InternalQuadData.SetQuadPosition(nInstanceCurrent, nPosition);
						// UV rectangle from the glyph table, shifted by m_UVOffset.
						m_InternalQuadData.SetUV(nInstanceCurrent, nLetter.m_Left + m_UVOffset.x, nLetter.m_Top + m_UVOffset.y, nLetter.m_Right + m_UVOffset.x, nLetter.m_Bottom + m_UVOffset.y);
						// Quad size is the glyph size times half of m_Scale, without m_SizeScale.
						m_InternalQuadData.SetQuadSize(nInstanceCurrent, nLetter.Size.x * (m_Scale / 2.0f), nLetter.Size.y * (m_Scale / 2.0f));
	                }
	            }
				else
	            if (m_InternalQuadData != null && nInstanceCurrent < m_InternalQuadData.m_Quads.Count)
	            {
					m_InternalQuadData.m_Quads[nInstanceCurrent].m_Enabled = false;
					string nDebugMissing = m_Strings[j].m_Text[i].ToString();
					if ( nDebugMissing == " " )
					{
						nDebugMissing = "[SPACE]";
					}
	            }
					
	            // Spaces advance along m_Direction on both axes and include m_SizeScale; glyphs
	            // advance along +x by m_Scale only.
	            if (m_Strings[j].m_Text[i] == ' ')
	            {
					float nScale = ((m_FontData.m_BaseFontData.m_LetterData[0].m_Size.x * 2.0f) / 2.0f + m_Padding) * m_Scale * m_SizeScale.x;
					nPosition.x += m_Direction.x * nScale;
					nPosition.y += m_Direction.y * nScale;
	            }
	            else
	            {  
					try {
						nPosition.x += (nLetterWidth + m_Padding) * m_Scale;
					}
					catch { Util.Log(this, "ERROR"); } 
				}
				
				// The quad index advances once per emitted character.
				++nInstanceCurrent;
	        }
		}		
		// Cleared so a later ProcessString without a new Text call reuses these lines.
		m_Dirty = false; 
    }	

	/// <summary>
	/// Makes _text the tagged source, so this call and every later Text call strip colour tags.
	/// </summary>
	public void UnmodifiedText(string _text, bool _forceupdate)
	{
		m_UnmodifiedText = _text;
		m_DefaultText = _text;
		Text (m_DefaultText, _forceupdate);
	}
	
    /// <summary>
    /// Skips work when _text equals the displayed text and no update is forced. A tagged string
    /// whose tags were stripped never equals the displayed copy, so it is reprocessed on each call.
    /// </summary>
    public void Text( string _text, bool _forceupdate = false )  
    {
        if ( _text == m_DefaultText && !_forceupdate )
        {
            return;
        }

        m_Dirty = true;
        m_DefaultText = _text;
		
		if(m_UnmodifiedText.Length > 0)
		{
			m_UnmodifiedText = _text;
			m_DefaultText = m_UnmodifiedText;
			StripColourData ();
		}
        // Quads are sized after stripping, so there is one per visible character.
        ClearInternalData();
        ProcessString();
		if ( m_ColourChangePositionIDs.Count > 0)
		{
            int nLength = m_DefaultText.Length;
			m_InternalQuadData.EnableColourOverride (true, nLength);
			// Each quad starts in m_Colour, then takes every tag colour whose start it has
			// reached, in list order, so the last tag begun wins. In "ab[#255,0,0#]cd", indices 2
			// and 3 take the tag's colour.
			for ( int i=0;i<nLength;i++)
			{
				m_InternalQuadData.UpdateQuadColour(i,m_Colour);
				for ( int j = 0;j<m_ColourChangePositionIDs.Count;j++ )
				{
					if (i>=m_ColourChangePositionIDs[j].m_CalculatedStart)
					{
						m_InternalQuadData.UpdateQuadColour(i,m_ColourChangePositionIDs[j].m_Colour);
					}
				}                
            }			
		}
		else
		{
			m_InternalQuadData.EnableColourOverride (false, 0);
		}		
        m_InternalQuadData.RebuildMeshViaFont();
    }
	
	/// <summary>
	/// Finds tags written as "[#" ... "#]", records each one, removes them from m_DefaultText, and
	/// works out where each colour starts in the stripped text. For "ab[#255,0,0#]cd", the start is
	/// 2 and the '#' of "#]" is at 11. So m_EndID is 14 and m_Length is 12, and the body passed on
	/// is the 7 characters from index 4. The 11-character tag is removed, leaving "abcd", and
	/// m_CalculatedStart is 14 - 12 - 0 = 2.
	/// </summary>
	private void StripColourData()
	{
		m_ColourChangePositionIDs.Clear ();
		CColourPositionID lColourID = null;
		int nLength = m_DefaultText.Length;
		// Stops one short of the end so i + 1 stays in range. A second "[#" before a "#]" replaces
		// the open tag, and a "#]" with no open tag is ignored.
		for ( int i=0;i<nLength - 1;++i )
		{
			if ( m_DefaultText[i] == '[' && m_DefaultText[i + 1] == '#' )
			{
				lColourID = new CColourPositionID();
				lColourID.m_StartID = i;
			}
			else
			if ( m_DefaultText[i] == '#' && m_DefaultText[i + 1] == ']' && lColourID != null )
			{
				lColourID.m_EndID = i + 3;
				lColourID.m_Length = lColourID.m_EndID - lColourID.m_StartID;
                // If parsing throws, the tag is not recorded, so it stays in the text as ordinary
                // characters.
                try
                {
                    Vector3 nIntColour = Util.Parse3(m_DefaultText.Substring(lColourID.m_StartID + 2, lColourID.m_Length - 5));
                    lColourID.m_Colour.r = (nIntColour.x / 255.0f);
                    lColourID.m_Colour.g = (nIntColour.y / 255.0f);
                    lColourID.m_Colour.b = (nIntColour.z / 255.0f);
                    m_ColourChangePositionIDs.Add(lColourID);
                }
                catch (System.Exception)
                {
                   
                }
				lColourID = null;
			}
		}
		// Removing from the last tag backward keeps earlier tags' indices valid.
		for(int i=m_ColourChangePositionIDs.Count-1;i>=0;i-- )
		{
			m_DefaultText = m_DefaultText.Remove(m_ColourChangePositionIDs[i].m_StartID,m_ColourChangePositionIDs[i].m_Length-1);
		}
		
		int lAmSubtracted = 0;
		for (int i= 0;i<m_ColourChangePositionIDs.Count;i++)
		{
			// Each earlier tag shortened the text by m_Length - 1 characters, which is subtracted
			// from later starts.
			m_ColourChangePositionIDs[i].m_CalculatedStart = m_ColourChangePositionIDs[i].m_EndID - m_ColourChangePositionIDs[i].m_Length - lAmSubtracted;
			lAmSubtracted+=m_ColourChangePositionIDs[i].m_Length-1;
		}
	}

    /// <summary>
    /// Forces a rebuild even when the text is unchanged.
    /// </summary>
    public void SetText(string _arguments)
    {
        Text(_arguments, true);
    }
}
