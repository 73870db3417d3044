/*
 * Keeps the fonts listed in the inspector and serves them by name to bitmap-font components. Each
 * font's glyph table and texture are loaded into a new material on the first FixedUpdate after
 * Start and on each OnValidate. Instance points at the last manager whose Start or OnValidate ran.
 */
using UnityEngine;
using System.Collections.Generic;

public class CFontManager : MonoBehaviour
{
	[System.Serializable]
	public class CFontData
	{
		public Material m_Material = null;
		
		public string m_Name = string.Empty;
	    public TextAsset m_FontXmlFile = new TextAsset();
	    public string m_BaseFolder = string.Empty;
        public CBaseFontLibraryData m_BaseFontData = new CBaseFontLibraryData();
	}
	
	public static CFontManager Instance = null;

	[HideInInspector]
	public bool m_Loaded = false;

    public List<CFontData> m_Fonts = new List<CFontData>();

	
	[HideInInspector]
	public List<string> m_FontNames = new List<string>();

    void Start()
    {
        Instance = this;
		// Reset so the next FixedUpdate loads the fonts again, even if OnValidate already did.
		m_Loaded = false;
    }
	
	private void LoadFontData()
	{
		m_FontNames.Clear();
	    foreach ( CFontData current in m_Fonts )
	    {
			m_FontNames.Add ( current.m_Name );
			// This shader is replaced by Game's default shader whenever one is set.
			Shader lTextShader = Shader.Find ("Mobile/Particles/Alpha Blended");
			if ( Game.Instance != null && Game.Instance.m_TextureSettings.m_DefaultShader != null )
			{
				lTextShader = Game.Instance.m_TextureSettings.m_DefaultShader;
			}
			current.m_Material = new Material(lTextShader);
			// Cleared first because InitialiseFromXml appends to the letter list.
			current.m_BaseFontData.m_LetterData.Clear();
			current.m_BaseFontData.InitialiseFromXml(current.m_BaseFolder + current.m_FontXmlFile.name);
			current.m_Material.mainTexture = (Texture2D)Resources.Load(current.m_BaseFontData.m_TextureName, typeof(Texture2D));
	    }
	}
	
	void FixedUpdate()
	{
		if ( !m_Loaded )
		{
	        LoadFontData();
			m_Loaded = true;
		}
	}

    void OnValidate()
    {
        LoadFontData();
        Instance = this;
    }

    /// <summary>
    /// Returns the first font whose name matches, or null when none does.
    /// </summary>
    public CFontData Get(string _fontname)
    {
        foreach (CFontData font in m_Fonts)
        {
            // Names match whole, ignoring case, so a short name cannot pick a longer one's font.
            if (string.Equals(font.m_Name, _fontname, System.StringComparison.InvariantCultureIgnoreCase))
            {
                return font;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same match as Get but returns only the glyph table.
    /// </summary>
    public CBaseFontLibraryData Find(string _name)
    {
        foreach (CFontData font in m_Fonts)
        {
            if (string.Equals(font.m_Name, _name, System.StringComparison.InvariantCultureIgnoreCase))
            {
                return font.m_BaseFontData;
            }
        }
        return null;
    }

    void OnDestroy()
    {
        m_Fonts.Clear();
    }

    public void LoadLibrary()
    {
		LoadFontData ();
    }

    /// <summary>
    /// Rebuilds every bitmap font in the scene that already has a built object; fonts never
    /// generated are left alone.
    /// </summary>
    public void RefreshGameObjects()
    {
        CBaseBitmapFont nTempFont = null;
        List<GameObject> nObjects = Util.GetAllObjectsInScene(false);
        int nSize = nObjects.Count;
        for (int i = 0; i < nSize; i++)
        {
            if (nObjects[i] != null)
            {
                nTempFont = nObjects[i].GetComponent<CBaseBitmapFont>();
                if (nTempFont != null)
                {
                    if (nTempFont.m_ActualGameObject != null)
                    {
                        nTempFont.DeleteObject();
                        nTempFont.Generate();
                        nTempFont.UpdateObjectFromInspector();
                    }
                }
            }
        }
    }

}
