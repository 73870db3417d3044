/*
 * Holds one bitmap font's glyph table, read from an XML text asset in Resources: each character's
 * code, size, vertical offset and texture rectangle, plus the sheet details. CFontManager clears
 * m_LetterData, calls InitialiseFromXml, then loads the texture named in m_TextureName.
 * CBaseBitmapFont searches m_LetterData by code and uses its first entry to size spaces.
 */
using System;

using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

[Serializable]
public class CBaseFontLibraryData
{
    /// <summary>
    /// One glyph: character code, size, offset and UV rectangle, with Top and Bottom flipped when
    /// read. m_Scale is not set from the XML.
    /// </summary>
    [Serializable]
    public class Letter
    {
		public int m_Code = -1;
		public Vector2 m_Offset = new Vector2(0, 0);
		public Vector2 m_Size = new Vector2(0, 0);
		public float m_Scale = 1.0f;
		public float m_Top = 0;
		public float m_Bottom = 0;
		public float m_Left = 0;
		public float m_Right = 0;
    	
		public int Code
		{
		    get
		    {
		        return m_Code;
		    }
	
		    set
		    {
		        m_Code = value;
		    }
		}

		public Vector2 Offset
		{
		    get
		    {
		        return m_Offset;
		    }
	
		    set
		    {
		        m_Offset = value;
		    }
		}

		public Vector2 Size
		{
		    get
		    {
		        return m_Size;
		    }
	
		    set
		    {
		        m_Size = value;
		    }
		}

		public float Scale
		{
		    get
		    {
		        return m_Scale;
		    }
	
		    set
		    {
		        m_Scale = value;
		    }
		}

		public float Top
		{
		    get
		    {
		        return m_Top;
		    }
	
		    set
		    {
		        m_Top = value;
		    }
		}

		public float Bottom
		{
		    get
		    {
		        return m_Bottom;
		    }
	
		    set
		    {
		        m_Bottom = value;
		    }
		}

		public float Left
		{
		    get
		    {
		        return m_Left;
		    }
	
		    set
		    {
		        m_Left = value;
		    }
		}

		public float Right
		{
		    get
		    {
		        return m_Right;
		    }
	
		    set
		    {
		        m_Right = value;
		    }
		}
    }

    /// <summary>
    /// Sheet details from the XML's details node: glyph count, image size and the string of usable
    /// characters.
    /// </summary>
    [Serializable]
	public class CharacterData
	{
		private int m_SheetWidth = 0;
	    private int m_SheetHeight = 0;
	    private int m_Amount = 0;
	    private string m_UsableCharacters = string.Empty;
		
	    
	    public string UsableCharacters
	    {
	        get
	        {
	            return m_UsableCharacters;
	        }
	
	        set
	        {
	            m_UsableCharacters = value;
	        }
	    }

	    public int SheetWidth
	    {
	        get
	        {
	            return m_SheetWidth;
	        }
	
	        set
	        {
	            m_SheetWidth = value;
	        }
	    }

	    public int SheetHeight
	    {
	        get
	        {
	            return m_SheetHeight;
	        }
	
	        set
	        {
	            m_SheetHeight = value;
	        }
	    }

	    public int Amount
	    {
	        get
	        {
	            return m_Amount;
	        }
	
	        set
	        {
	            m_Amount = value;
	        }
	    }
		
		public CharacterData() {}
    }
    
    public string m_TextureName = string.Empty;
  	private CharacterData m_Data = new CharacterData();
    
  	public List<Letter> m_LetterData = new List<Letter>();
	
	public CBaseFontLibraryData(){}
	
    public CharacterData Data
    {
        get
        {
            return m_Data;
        }

        set
        {
            m_Data = value;
        }
    }

    /// <summary>
    /// Appends one Letter per child of the characters node to m_LetterData, without clearing the
    /// list first. If the resource is not found, Resources.Load returns null and reading its text
    /// throws. A missing required attribute or an unparsable number also throws.
    /// </summary>
    public void InitialiseFromXml(string _resource)
    {
        TextAsset nAssetXml = (TextAsset)Resources.Load(_resource, typeof(TextAsset));
        XmlDocument nDocument = new XmlDocument();
        // With no resolver, the parser resolves no external references.
        nDocument.XmlResolver = null;
        nDocument.LoadXml(nAssetXml.text);


        XmlNode nRootNode = Util.GetNode(nDocument, "root");

        m_TextureName = _resource;
    	// The texture path is the resource path with every "fontdata" replaced by "fontImage"; for
    	// example, "Fonts/fontdata_main" becomes "Fonts/fontImage_main".
    	m_TextureName = m_TextureName.Replace("fontdata","fontImage");

        
        XmlNode nDetailsNode = Util.GetNode(nRootNode, "details");
        Data.Amount = int.Parse( nDetailsNode.Attributes["count"].InnerText );
        Data.SheetWidth = int.Parse(nDetailsNode.Attributes["imagewidth"].InnerText);
        Data.SheetHeight = int.Parse(nDetailsNode.Attributes["imageheight"].InnerText);
        Data.UsableCharacters = nDetailsNode.Attributes["characters"].InnerText;


        XmlNode nCharactersNode = Util.GetNode(nRootNode, "characters");
        foreach (XmlNode eachCharacter in nCharactersNode)
        {
			Letter lLetter = new Letter();
			lLetter.Code = int.Parse(eachCharacter.Attributes["ascii"].InnerText);
			lLetter.Size = Util.Parse2(eachCharacter.Attributes["size"].InnerText);
			float nOffsetY = 0;
			if ( eachCharacter.Attributes["offset"] != null )
			{
				// The file's decimals use a point, whatever the device's locale.
				nOffsetY = float.Parse(eachCharacter.Attributes["offset"].InnerText, CultureInfo.InvariantCulture);
			}
			string nUV = eachCharacter.Attributes["uv"].InnerText;
			// The uv attribute holds left, top, right and bottom separated by commas. Top and
			// bottom are stored as 1 - v, so a v of 0.25 becomes 0.75.
			string[] nUVs = nUV.Split(","[0]);
			lLetter.Left = float.Parse(nUVs[0], CultureInfo.InvariantCulture);
			lLetter.Top = 1.0f - float.Parse(nUVs[1], CultureInfo.InvariantCulture);
			lLetter.Right = float.Parse(nUVs[2], CultureInfo.InvariantCulture);
			lLetter.Bottom = 1.0f - float.Parse(nUVs[3], CultureInfo.InvariantCulture);
			// Only a vertical offset is read; x stays 0.
			lLetter.Offset = new Vector2(0, nOffsetY);
			m_LetterData.Add(lLetter);
			
        }
    }
}
