/*
 * Builds a runtime atlas registry from XML text assets. Each registered atlas is parsed for its
 * sheets, and each sheet gets a new material plus a texture loaded from Resources. Each image
 * entry becomes a CImageData holding its UVs and trim metadata, tied to its sheet. LoadSheetData
 * rebuilds the shared lists from m_AtlasData, which AddSheetData extends; images and filenames are
 * appended together, so list indices act as image IDs. Lookups then match by filename, material
 * reference or sheet position. Sprite quads in the scene are regenerated on the first FixedUpdate
 * after m_RefreshGraphicsOnLoad is set.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

namespace fenrolio
{
    public class CAtlasManager : MonoBehaviour
    {
        // singleton *****************************************************************************
        private static CAtlasManager m_Instance = null;

        // member variables **********************************************************************
        private List<DocumentData> m_Documents = new List<DocumentData>();

        /// <summary>
        /// Starts true, so the first FixedUpdate regenerates the scene's non-unique sprite quads
        /// once; setting it again schedules another pass.
        /// </summary>
        public bool m_RefreshGraphicsOnLoad = true;

        public CFenrolioDetails m_FenrolioData = new CFenrolioDetails();

        /// <summary>
        /// Per-atlas inspector entry. On each load m_TotalSheets is overwritten from the Count
        /// attribute and m_TotalImages is summed over the sheets' image nodes; LoadSheetData zeroes
        /// both first, so repeated loads do not accumulate.
        /// </summary>
        [Serializable]
        public class AtlasData
        {
            public int m_TotalSheets = 0;
            public int m_TotalImages = 0;
            public TextAsset m_AtlasData = new TextAsset();
            public String m_BaseFolder = String.Empty;
        }
        /// <summary>
        /// Registered atlases, loaded in list order; null entries and entries without a text asset
        /// are skipped.
        /// </summary>
        public List<AtlasData> m_AtlasData = new List<AtlasData>();
        /// <summary>
        /// Images from the loaded atlases in load order; an index here is the image ID used by
        /// GetImageDataFromID.
        /// </summary>
        public List<CImageData> m_ImageData = new List<CImageData>();
        /// <summary>
        /// One material per sheet across all atlases, so a sheet's index is global, while names
        /// restart at Sheet_1 for each atlas and can repeat.
        /// </summary>
        public List<CAtlasSheetData> m_MaterialData = new List<CAtlasSheetData>();

        /// <summary>
        /// Resources-relative path of each sheet texture, appended for each sheet node that is
        /// present.
        /// </summary>
        [HideInInspector]
        public List<String> m_SheetFilename = new List<String>();
        [HideInInspector]
        public List<String> m_Filenames = new List<String>();
        // class definition **********************************************************************

        public class AtlasLoadData
        {
            /// <summary>
            /// Passed by reference through Load; LoadSheetData resets m_Error before each atlas.
            /// </summary>
            public Boolean m_Error = false;
            public int m_SheetCount = 0;
            public int m_ImageCount = 0;
        }

        /// <summary>
        /// Pairs a parsed XML document with its Settings node; each Load call appends one entry.
        /// </summary>
        private class DocumentData
        {
            public XmlDocument m_pDocument; 
            public XmlNode m_pRoot; 
        }

        // accessors *****************************************************************************
        public static CAtlasManager Instance
        {
            // Null until Start, OnValidate or LoadSheetData assigns it; whichever manager ran one
            // of these last is the one returned.
            get { return m_Instance; }
        }

        // unity functions ***********************************************************************
        private void Start()
        {
            m_Instance = this;
        }

        /// <summary>
        /// Unity calls this in the editor when inspector values change, so the singleton is set
        /// before play mode starts.
        /// </summary>
        private void OnValidate()
        {
            m_Instance = this;
        }

        private void FixedUpdate()
        {
            if (m_RefreshGraphicsOnLoad)
            {
                RefreshGameObjects();
                m_RefreshGraphicsOnLoad = false;
            }
        }

        // functions *****************************************************************************
        public void LoadSheetData()
        {
            // Assigned here as well, so Instance points at this manager right after a load even if
            // Start has not run.
            m_Instance = this;
            AtlasLoadData data = new AtlasLoadData();

            // The images are cleared with the filenames, so an image's ID is its filename's index.
            m_ImageData.Clear();
            m_Filenames.Clear();
            m_SheetFilename.Clear();
            m_MaterialData.Clear();
            
            for(int i = 0; i < m_AtlasData.Count; ++i)
            {
                if(m_AtlasData[i] != null)
                {
                    data.m_Error = false;
                    m_AtlasData[i].m_TotalImages = 0;
                    m_AtlasData[i].m_TotalSheets = 0;
                if (m_AtlasData[i].m_AtlasData != null)
                    Load(m_AtlasData[i].m_AtlasData, m_AtlasData[i].m_BaseFolder, true, ref data, m_AtlasData[i]);
            }
        }
        }

        /// <summary>
        /// Add another set of atlas data to the atlas manager.
        /// Call this function, then LoadSheetData.
        /// </summary>
        public void AddSheetData(TextAsset _asset, String _basefolder)
        {
            // The base folder is normalised before storage: "Art\UI" becomes "art/ui".
            _basefolder = _basefolder.ToLower();
            _basefolder = _basefolder.Replace("\\", "/");
            AtlasData data = new AtlasData();
            data.m_AtlasData = _asset;
            data.m_BaseFolder = _basefolder;

            m_AtlasData.Add(data);
        }

        /// <summary>
        /// Expects Settings whose first child carries Count and holds one child per sheet, each
        /// sheet holding one child per image. Count, not the number of child nodes, sets how many
        /// materials are made. If Count exceeds the children, XmlNodeList returns null for the
        /// extra indices, and those materials get no texture or images. A missing Count attribute
        /// throws.
        /// </summary>
        public void Load(TextAsset _textAsset, String _basefolder, Boolean _loadtextures, ref AtlasLoadData _data, AtlasData _doc)
        {
            DocumentData documentinfo = new DocumentData();

            documentinfo.m_pDocument = new XmlDocument();
            documentinfo.m_pDocument.LoadXml(_textAsset.text);
            m_Documents.Add(documentinfo);

            documentinfo.m_pRoot = Util.GetNode(documentinfo.m_pDocument, "Settings");

            if (documentinfo.m_pRoot != null)
            {
                XmlNode node = documentinfo.m_pRoot.ChildNodes[0];

                if (node != null)
                {
                    int count = int.Parse(node.Attributes["Count"].InnerText);
                    _doc.m_TotalSheets = count;
                    // Fallback shader, replaced when a Game instance supplies a default shader;
                    // all sheet materials of this atlas share the chosen shader.
                    Shader shader = Shader.Find("Mobile/Particles/Alpha Blended");

                    if(Game.Instance != null && Game.Instance.m_TextureSettings.m_DefaultShader != null)
                        shader = Game.Instance.m_TextureSettings.m_DefaultShader;


                    for (int i = 0; i < count; ++i)
                    {
                        CAtlasSheetData data = new CAtlasSheetData();
                        data.m_Material = new Material(shader);
                        // Names are 1-based per atlas: the third sheet is Sheet_3.
                        data.m_Material.name = "Sheet_" + (i + 1);
                        m_MaterialData.Add(data);

                        if (node != null)
                        {
                            LoadTextureSheet(node.ChildNodes[i], _basefolder, data);
                            LoadImages(node.ChildNodes[i], data, _doc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the Filename attribute into a Resources path by dropping ".png" and the
        /// "assets/resources/" prefix: "assets/resources/atlas/sheet1.png" becomes "atlas/sheet1".
        /// Replace is case-sensitive, so an upper-case prefix stays in the path. The path is
        /// recorded even when Resources.Load finds nothing; the texture is then null. A resource of
        /// another type makes the cast throw.
        /// </summary>
        void LoadTextureSheet(XmlNode _node, String _basefolder, CAtlasSheetData _data)
        {
            if(_node == null)
            {
                Util.Log(this, "NODE = NULL");
                return;
            }

            String filename = String.Empty;

            if(_node.Attributes["Filename"] != null)
                filename = _node.Attributes["Filename"].InnerText;

            filename = filename.Replace(".png", String.Empty);
            String newpath = filename;
            newpath = newpath.Replace("assets/resources/", String.Empty);

            m_SheetFilename.Add(newpath);

            _data.m_Texture = (Texture2D)Resources.Load(newpath);

            if(_data.m_Material != null)
                _data.m_Material.SetTexture("_MainTex", _data.m_Texture);
        }

        /// <summary>
        /// Reads each child as one image; Filename, Size, TrimSize, TrimPos, Rotated, Position and
        /// UV must all be present, or the lookup throws. Image and filename are appended in the
        /// same iteration, which GetImageIDFromFilename relies on.
        /// </summary>
        public void LoadImages(XmlNode _node, CAtlasSheetData _sheet, AtlasData _doc)
        {
            if(_node == null)
            {
                Util.Log(this, "NODE = NULL");
                return;
            }

            for(int i = 0; i < _node.ChildNodes.Count; ++i)
            {
                CImageData data = new CImageData();
                data.m_SheetData = _sheet;
                data.m_Filename = _node.ChildNodes[i].Attributes["Filename"].InnerText;
                // Drops a leading slash, so "/ui/a.png" is stored as "ui/a.png".
                data.m_Filename = data.m_Filename.TrimStart(new Char[] { '/' });

                data.m_MetaData.m_Size = Util.Parse2(_node.ChildNodes[i].Attributes["Size"].InnerText);
                data.m_MetaData.m_TrimSize = Util.Parse2(_node.ChildNodes[i].Attributes["TrimSize"].InnerText);
                data.m_MetaData.m_TrimPosition = Util.Parse4(_node.ChildNodes[i].Attributes["TrimPos"].InnerText);
                data.m_MetaData.m_Rotated = int.Parse(_node.ChildNodes[i].Attributes["Rotated"].InnerText);
                data.m_MetaData.m_Position = Util.Parse2(_node.ChildNodes[i].Attributes["Position"].InnerText);
                data.m_MetaData.m_UV = Util.Parse4(_node.ChildNodes[i].Attributes["UV"].InnerText);

                //*** ADDITIONAL NEW LINE: FLIPS THE V
                Vector4 newcoords = data.m_MetaData.m_UV;
                // Also swaps the bounds so y stays the lower edge: UV (0.1, 0.2, 0.3, 0.4) becomes
                // (0.1, 0.6, 0.3, 0.8).
                data.m_MetaData.m_UV = new Vector4(newcoords.x, 1 - newcoords.w, newcoords.z, 1 - newcoords.y);

                data.m_Filename = data.m_Filename.TrimStart(new Char[] { '/' });

                m_ImageData.Add(data);

                m_Filenames.Add(data.m_Filename);
            }

            // Accumulates across all sheets of the same atlas.
            _doc.m_TotalImages += _node.ChildNodes.Count;
        }
        
        /// <summary>
        /// IndexOf with OrdinalIgnoreCase plus equal length amounts to a case-insensitive exact
        /// match: "UI/Btn.png" finds "ui/btn.png". With _ignorelengthcheck set, the first filename
        /// containing the text wins, so "btn.png" may return "ui/btn.png" or "ui/bigbtn.png",
        /// whichever loaded first. Returns null when nothing matches.
        /// </summary>
        public CImageData Get(String _filename, Boolean _ignorelengthcheck)
        {
            int count = m_ImageData.Count;

            for(int i = 0; i < count; ++ i)
            {
                if(m_ImageData[i].m_Filename.IndexOf(_filename, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    if(!_ignorelengthcheck)
                    {
                        if(m_ImageData[i].m_Filename.Length == _filename.Length)
                            return m_ImageData[i];
                    }
                    else
                    {
                        return m_ImageData[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same exact, case-insensitive test as Get without the length override, reduced to a yes
        /// or no.
        /// </summary>
        public Boolean DoesImageExist(String _filename)
        {
            int count = m_ImageData.Count;

            for (int i = 0; i < count; ++i)
            {
                if (m_ImageData[i].m_Filename.IndexOf(_filename, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    if (m_ImageData[i].m_Filename.Length == _filename.Length)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rebuilds every atlas from scratch; scene quads are regenerated only if
        /// m_RefreshGraphicsOnLoad is set.
        /// </summary>
        public void LoadAtlasData()
        {
            m_MaterialData.Clear();
            m_ImageData.Clear();
            LoadSheetData();
        }

        /// <summary>
        /// Quads marked unique or lacking an actual game object are left as they are. The rest are
        /// deleted, regenerated from the current atlas data and reapplied from inspector settings.
        /// Their material override is cleared afterwards, so it does not survive a refresh.
        /// </summary>
        public void RefreshGameObjects()
        {
            CSpriteQuad image = null;
            List<GameObject> allobjects = Util.GetAllObjectsInScene(false);
            int total = allobjects.Count;

            for(int i = 0; i < total; ++ i)
            {
                if(allobjects[i] != null)
                {
                    image = allobjects[i].GetComponent<CSpriteQuad>();

                    if (image != null && image.m_ActualGameObject != null && image.m_Misc.m_IsQuadUnique == false)
                    {
                        // Force a delete from the game
                        image.DeleteObject();

                        // Reform the object
                        image.Generate();
                        image.UpdateObjectFromInspector();
                        image.m_ColourAndMaterial.m_MaterialOverride = null;
                    }
                }
            }
        }

        /// <summary>
        /// IDs are indices into m_ImageData; the -1 that GetImageIDFromFilename returns for an
        /// unknown name throws ArgumentOutOfRangeException here.
        /// </summary>
        public CImageData GetImageDataFromID(int _id)
        {
            return m_ImageData[_id];
        }

        /// <summary>
        /// Matches by reference, so two materials both named Sheet_1 stay distinct; returns the
        /// global sheet index or -1.
        /// </summary>
        public int GetMaterialIDFromImageMaterial(Material _material)
        {
            for(int i = 0; i < m_MaterialData.Count; ++ i)
            {
                if(m_MaterialData[i].m_Material == _material)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Returns the first image, in load order, whose rectangle from m_Position to m_Position +
        /// m_TrimSize contains the point, edges included, and whose sheet material is the one at
        /// _sheetId. With position (10, 20) and trim size (30, 40), point (40, 60) matches and (41,
        /// 60) does not. An out-of-range _sheetId throws once an image passes the rectangle test.
        /// </summary>
        public CImageData FindImageViaSheetPosition(Vector2 _position, int _sheetId)
        {
            CImageMetaData image = null;
            int count = m_ImageData.Count;

            for(int i = 0; i < count; ++ i)
            {
                image = m_ImageData[i].m_MetaData;

                if(image != null && _position.x >= image.m_Position.x && _position.y >= image.m_Position.y &&
                    _position.x <= image.m_Position.x + image.m_TrimSize.x && _position.y <= image.m_Position.y + image.m_TrimSize.y
                    && m_MaterialData[_sheetId].m_Material == m_ImageData[i].m_SheetData.m_Material)
                {
                    return m_ImageData[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Length is compared first, so the case-insensitive search runs only on same-length names;
        /// returns -1 when none match.
        /// </summary>
        public int GetImageIDFromFilename(String _filename)
        {
            for(int i = 0; i < m_Filenames.Count; ++ i)
            {
                if(m_Filenames[i].Length == _filename.Length && m_Filenames[i].IndexOf(_filename, StringComparison.OrdinalIgnoreCase) != -1) return i;
            }

            return -1;
        }

        public void BuildViaInspector()
        {

        }
    }
} // namespace fenrolio 
