/*
 * Rebuilds a layered image document as a scene hierarchy from exported XML descriptions.
 * LoadPSDData reads each CPSDDataFile's text from Resources and records the document size and
 * layer count. It then walks nested GroupStart and Layer nodes, keeping the open group names on
 * the file's Groups stack to form slash-joined paths. Those paths fill m_Groups, parents before
 * children, and each layer becomes a CLayerItem tagged with its path. BuildGroupObjects then
 * mirrors m_Groups as GameObjects under a root named PSD, BuildLayers trims item paths, and
 * ReparentGroups moves named objects.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

namespace fenrolio
{
    public class CPSDViewer : MonoBehaviour
    {
        // singleton *****************************************************************************
        private static CPSDViewer m_Instance = null;

        // class definitions *********************************************************************
        [Serializable]
        public class CPSDDataFile
        {
            /// <summary>
            /// Taken from the Count attribute of the Layers node as given, not counted from layer
            /// nodes.
            /// </summary>
            public int m_TotalLayers = 0;

            public String m_Name = String.Empty;
            /// <summary>
            /// Its name, prefixed by m_BaseFolder, is the Resources path that gets loaded; this
            /// asset's own text is not read.
            /// </summary>
            public TextAsset m_AtlasData = new TextAsset();
            /// <summary>
            /// Prepended as-is, so it needs its own trailing slash: "psd/" plus "menu" loads
            /// "psd/menu".
            /// </summary>
            public String m_BaseFolder = String.Empty;
            public Vector2 m_PSDSize = Vector2.zero;

            /// <summary>
            /// Group names open during parsing. A GroupStart pushes its name and pops it after its
            /// children, so the stack is empty again once a file has been read.
            /// </summary>
            private List<String> m_Groups = new List<String>();
            // accessors *************************************************************************
            public String Name
            {
                get { return m_Name; }
                set { m_Name = value; }
            }
            public TextAsset AtlasData
            {
                get { return m_AtlasData; }
                set { m_AtlasData = value; }
            }
            public String BaseFolder
            {
                get { return m_BaseFolder; }
                set { m_BaseFolder = value; }
            }
            public Vector2 PSDSize
            {
                get { return m_PSDSize; }
                set { m_PSDSize = value; }
            }
            public int TotalLayers
            {
                get { return m_TotalLayers; }
                set { m_TotalLayers = value; }
            }
            public List<String> Groups
            {
                get { return m_Groups; }
                set { m_Groups = value; }
            }
        }

        // member variables **********************************************************************
        private GameObject m_PSDRoot;
        /// <summary>
        /// When set, the PSD root is parented under it.
        /// </summary>
        public GameObject m_Parent;
        public Camera m_2DCameraObject;
        public List<CPSDDataFile> m_PSDData = new List<CPSDDataFile>(); 
        /// <summary>
        /// Full group paths such as "ui" and "ui/menu" in document order, parents before children;
        /// cleared at the start of each load.
        /// </summary>
        public List<String> m_Groups = new List<String>();
        /// <summary>
        /// Objects made by BuildGroupObjects and destroyed by DeletePSDData; the PSD root itself is
        /// not in this list.
        /// </summary>
        private List<GameObject> m_GameObjectGroup = new List<GameObject>();

        /// <summary>
        /// Both names go to GameObject.Find, so each can be a plain name or a slash path; a pair is
        /// skipped if either object is not found.
        /// </summary>
        [Serializable]
        public class CReparent
        {
            public String m_Child = String.Empty;
            public String m_NewParent = String.Empty;

            public String Child
            {
                get { return m_Child; }
                set { m_Child = value; }
            }
            public String NewParent
            {
                get { return m_NewParent; }
                set { m_NewParent = value; }
            }
        }
        public List<CReparent> m_ReparentGroups = new List<CReparent>();
        /// <summary>
        /// Non-excluded layers from all files, in document order.
        /// </summary>
        private List<CLayerItem> m_Items = new List<CLayerItem>();
        private List<CMaterial> m_MaterialList = new List<CMaterial>();

        /// <summary>
        /// Filename is the layer name plus ".png". ActualFilename and Reference come from the
        /// optional Filename and reference attributes and stay empty when those are absent.
        /// Position, Size and Opacity come from the integer X, Y, Width, Height and Opacity
        /// attributes, stored unscaled, so an Opacity of 100 stays 100.
        /// </summary>
        public class CLayerItem
        {
            private GameObject m_Object;
            private String m_Group = String.Empty;
            private String m_Filename = String.Empty;
            private String m_ActualFilename = String.Empty;
            private String m_Reference = String.Empty;
            private Vector2 m_Position = Vector2.zero;
            private Vector2 m_Size = Vector2.zero;
            private float m_Opacity = 1.0f;

            // accessors *************************************************************************
            public String Group
            {
                get { return m_Group; }
                set { m_Group = value; }
            }
            public String Filename
            {
                get { return m_Filename; }
                set { m_Filename = value; }
            }
            public String ActualFilename
            {
                get { return m_ActualFilename; }
                set { m_ActualFilename = value; }
            }
            public String Reference
            {
                get { return m_Reference; }
                set { m_Reference = value; }
            }
            public Vector2 Position
            {
                get { return m_Position; }
                set { m_Position = value; }
            }
            public Vector2 Size
            {
                get { return m_Size; }
                set { m_Size = value; }
            }
            public float Opacity
            {
                get { return m_Opacity; }
                set { m_Opacity = value; }
            }
            public GameObject GameObjectPtr
            {
                get { return m_Object; }
                set { m_Object = value; }
            }
        }

        private class CMaterial
        {
            String m_Name = String.Empty;
            private Material m_MaterialPtr;

            // accessors *************************************************************************
            public String Name
            {
                get { return m_Name; }
                set { m_Name = value; }
            }
            public Material MaterialPtr
            {
                get { return m_MaterialPtr; }
                set { m_MaterialPtr = value; }
            }
        }
        
        // functions *****************************************************************************
        private void BuildGroupObjects()
        {
            // GameObject.Find only sees active objects, so an inactive PSD root from an earlier
            // build is not removed, while any active object named PSD is destroyed.
            if (GameObject.Find("PSD") != null) GameObject.DestroyImmediate(GameObject.Find("PSD").gameObject);

            GameObject newParent = null;
            GameObject psdParent = new GameObject();
            psdParent.name = "PSD";
            m_PSDRoot = psdParent;

            if(m_Parent != null)
                m_PSDRoot.transform.parent = m_Parent.transform;

            // m_Groups lists each parent path before its children, so each parent already exists
            // when a child is created. The walk stops at the deepest existing segment, and the new
            // object takes the last segment's name; a path that exists to its end adds nothing.
            foreach(String groupName in m_Groups)
            {
                // With m_Groups "ui" and "ui/menu", "ui" finds no child at j = 0 and creates ui
                // under PSD; "ui/menu" walks to ui, stops at j = 1 and creates menu under it. A
                // lone "a/b" stops at j = 0, so b is created directly under PSD.
                newParent = psdParent;
                String[] subgroups = groupName.Split(new char[] { '/' });
                int j = 0;

                for(; j < subgroups.Length; ++ j)
                {
                    if(newParent.transform.FindChild(subgroups[j]) == null)
                        break;

                    newParent = newParent.transform.FindChild(subgroups[j]).gameObject;
                }
                
                if(newParent != null && j < subgroups.Length)
                {
                    GameObject child = new GameObject();
                    child.name = subgroups[subgroups.Length - 1];
                    child.transform.parent = newParent.transform;
                    m_GameObjectGroup.Add(child);
                }
            }
        }

        /// <summary>
        /// Needs the atlas manager singleton; without it nothing changes. Each item's group loses
        /// up to three trailing slashes, and only while the path is longer than two characters:
        /// "ui/menu//" becomes "ui/menu", while "a/" is left alone.
        /// </summary>
        private void BuildLayers()
        {
            if (CAtlasManager.Instance == null)
            {
                UnityEngine.Debug.Log("Atlas Manager Does Not Exist");
                return;
            }

            int zPos = -400;

            for (int i = 0; i < m_Items.Count; ++i)
            {
                // REMOVE any trailing '/' chars
                for (int j = 0; j < 3; ++ j)
                {
                    if (m_Items[i].Group.Length > 2 && m_Items[i].Group[m_Items[i].Group.Length - 1] == '/')
                        m_Items[i].Group = m_Items[i].Group.Remove(m_Items[i].Group.Length - 1);
                }

                zPos--;
            }
        }

        // accessors *****************************************************************************
        public static CPSDViewer Instance
        {
            // m_Instance is assigned only in LoadPSDData, so this stays null until a load has run.
            get { return m_Instance; }
        }

        // unity functions ***********************************************************************
        private void Start()
        {
        }

        private void Update()
        {
        }

        /// <summary>
        /// Item records are dropped before the PSD data and the group objects built from it.
        /// </summary>
        private void OnDestroy()
        {
            ClearItemData();
            DeletePSDData();
        }

        /// <summary>
        /// Destroys only the objects recorded in m_GameObjectGroup, so the PSD root stays in the
        /// scene, and leaves the list reference null.
        /// </summary>
        private void DeletePSDData()
        {
            foreach(CPSDDataFile data in m_PSDData)
            {
                data.Groups.Clear();
                data.m_AtlasData = null;
            }

            m_PSDData.Clear();
            
            foreach(GameObject obj in m_GameObjectGroup)
            {
                GameObject.DestroyImmediate(obj);
            }

            m_GameObjectGroup = null;
        }

        private void ClearItemData()
        {
            m_Items.Clear();
        }

        /// <summary>
        /// Walks from the PSD root one segment at a time: "ui/menu" finds ui, then menu under it.
        /// BuildGroupObjects must have set the root first. If a segment is not found, FindChild
        /// returns null and the .gameObject access throws.
        /// </summary>
        public GameObject GetGroup(String _group)
        {
            GameObject gameobj = m_PSDRoot;
            String[] subgroups = _group.Split(new char[] { '/' });

            for (int j = 0; j < subgroups.Length; ++j)
            {
                gameobj = gameobj.transform.FindChild(subgroups[j]).gameObject;
            }

            return gameobj;
        }

        public void EnableGroup(String _group, Boolean _enable)
        {
            foreach(CLayerItem item in m_Items)
            {
                // IndexOf plus equal length is a case-insensitive exact match: "UI/Menu" matches
                // "ui/menu" but not "ui/menu2".
                if (item.Group.IndexOf(_group, StringComparison.OrdinalIgnoreCase) != -1 && item.Group.Length == _group.Length)
                {
                    if (!_enable)
                    {
                    }
                }
            }
        }

        public void EnableLayer(String _group, String _filename, Boolean _enable)
        {
            foreach(CLayerItem item in m_Items)
            {
                // Both the group path and the layer filename must match exactly, ignoring case;
                // filenames include the ".png" added by ReadLayerData.
                if (item.Group.IndexOf(_group, StringComparison.OrdinalIgnoreCase) != -1 && item.Group.Length == _group.Length
                    && item.Filename.IndexOf(_filename, StringComparison.OrdinalIgnoreCase) != -1 && item.Filename.Length == _filename.Length)
                {
                    if (!_enable)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first item matching group and filename by the same rule as EnableLayer, or
        /// null; a layer outside any group is found with an empty group string.
        /// </summary>
        public CLayerItem GetLayer(String _group, String _filename)
        {
            foreach (CLayerItem item in m_Items)
            {
                if (item.Group.IndexOf(_group, StringComparison.OrdinalIgnoreCase) != -1 && item.Group.Length == _group.Length
                    && item.Filename.IndexOf(_filename, StringComparison.OrdinalIgnoreCase) != -1 && item.Filename.Length == _filename.Length)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Every file is parsed before any objects are built, so one hierarchy covers all files. A
        /// missing Resources text asset is logged and ends the method at once, skipping the
        /// remaining files and all three build steps. Entries without AtlasData are passed over.
        /// </summary>
        public void LoadPSDData()
        {
            m_Instance = this;
            m_Groups.Clear();
            ClearItemData();

            foreach(CPSDDataFile file in m_PSDData)
            {
                if(file.AtlasData != null)
                {
                    TextAsset asset = (TextAsset)Resources.Load(file.BaseFolder + file.AtlasData.name, typeof(TextAsset));

                    if (asset == null)
                    {
                        UnityEngine.Debug.Log("Missing Resource Text File for Atlas Manager: " + file.AtlasData.name);
                        return;
                    }

                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(asset.text);
                    
                    // Only Data and LayerData under Root are read; a missing Data node is logged
                    // by ReadPSDData, and a missing LayerData adds no groups or layers for this
                    // file.
                    XmlNode rootNode = Util.GetNode(doc, "Root");

                    if (rootNode != null)
                    {
                        XmlNode node = Util.GetNode(rootNode, "Data");
                        ReadPSDData(file, node);

                        node = Util.GetNode(rootNode, "LayerData");
                        if (node != null)
                            ReadLayerData(file, node);
                    }
                }
            }

            // Runs even with no groups, so every load that gets this far recreates the PSD root.
            BuildGroupObjects();

            if (m_Items.Count > 0)
                BuildLayers();

            // Reparenting comes last, so the group objects just created can be moved or used as
            // new parents.
            if (m_ReparentGroups.Count > 0)
                ReparentGroups();
        }

        /// <summary>
        /// Pairs apply in list order, so a later pair can move an object an earlier pair has just
        /// placed.
        /// </summary>
        private void ReparentGroups()
        {
            GameObject child = null;
            GameObject newparent = null;

            foreach(CReparent pair in m_ReparentGroups)
            {
                child = GameObject.Find(pair.Child);
                newparent = GameObject.Find(pair.NewParent);

                if(child != null && newparent != null)
                {
                    child.transform.parent = newparent.transform;
                }
            }
        }

        /// <summary>
        /// Sheet sets PSDSize from Width and Height, and Layers sets TotalLayers from Count; other
        /// child names are ignored. A repeated Sheet node overwrites the earlier size. A missing
        /// attribute or non-integer text throws.
        /// </summary>
        private void ReadPSDData(CPSDDataFile _psdfile, XmlNode _node)
        {
            if(_node == null)
            {
                UnityEngine.Debug.Log("Missing Data Node Within: " + _psdfile.AtlasData.name);
                return;
            }

            foreach(XmlNode childnode in _node)
            {
                 if(childnode.Name == "Sheet")
                {
                    Vector2 psdsize = Vector2.zero;
                    psdsize.x = int.Parse(childnode.Attributes["Width"].InnerText);
                    psdsize.y = int.Parse(childnode.Attributes["Height"].InnerText);
                    _psdfile.PSDSize = psdsize;
                }
                else if (childnode.Name == "Layers")
                {
                    _psdfile.TotalLayers = int.Parse(childnode.Attributes["Count"].InnerText);
                }
            }
        }

        /// <summary>
        /// Recursive: a GroupStart pushes its name, records the joined path, reads its own
        /// children, then pops. A group or layer whose name contains "*_" is skipped, and for a
        /// group this drops everything inside it too.
        /// </summary>
        private void ReadLayerData(CPSDDataFile _psdfile, XmlNode _node)
        {
            foreach (XmlNode childnode in _node)
            {
                if (childnode.Name == "GroupStart")
                {
                    // Add new group marker
                    if (childnode.Attributes["Name"].InnerText.IndexOf("*_", StringComparison.OrdinalIgnoreCase) == -1)
                    {
                        _psdfile.Groups.Add(childnode.Attributes["Name"].InnerText);

                        String nameholder = String.Empty;

                        // With stack [ui, menu] this builds "ui/menu/" and drops the final slash;
                        // the stack cannot be empty here because the name was just pushed.
                        foreach (String name in _psdfile.Groups)
                        {
                            nameholder += name + '/';
                        }

                        nameholder = nameholder.Remove(nameholder.Length - 1);
                        m_Groups.Add(nameholder);
                        ReadLayerData(_psdfile, childnode);
                        _psdfile.Groups.RemoveAt(_psdfile.Groups.Count - 1);
                    }
                }
                else if (childnode.Name == "Layer")
                {
                    if (childnode.Attributes["Name"].InnerText.IndexOf("*_", StringComparison.OrdinalIgnoreCase) == -1)
                    {
                        CLayerItem item = new CLayerItem();
                        // Layer "button" is stored as "button.png", the form GetLayer and
                        // EnableLayer expect for _filename.
                        item.Filename = childnode.Attributes["Name"].InnerText + ".png";

                        if (childnode.Attributes["reference"] != null)
                        {
                            item.Reference = childnode.Attributes["reference"].InnerText;
                        }

                        if (childnode.Attributes["Filename"] != null)
                        {
                            item.ActualFilename = childnode.Attributes["Filename"].InnerText;
                        }

                        item.Opacity = int.Parse(childnode.Attributes["Opacity"].InnerText);

                        Vector2 position = Vector2.zero;
                        position.x = int.Parse(childnode.Attributes["X"].InnerText);
                        position.y = int.Parse(childnode.Attributes["Y"].InnerText);

                        item.Position = position;

                        Vector2 size = Vector2.zero;
                        size.x = int.Parse(childnode.Attributes["Width"].InnerText);
                        size.y = int.Parse(childnode.Attributes["Height"].InnerText);

                        item.Size = size;

                        foreach (String name in _psdfile.Groups)
                        {
                            // Builds "ui/menu/" and then trims it to "ui/menu". A layer outside
                            // any group keeps an empty group.
                            item.Group = item.Group + name + '/';
                        }

                        if (item.Group.Length > 0)
                        {
                            item.Group = item.Group.Remove(item.Group.Length - 1);
                        }

                        m_Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first material whose name contains _name, ignoring case, so "btn" also finds
        /// "btn_hover"; null if none.
        /// </summary>
        private CMaterial FindMaterial(String _name)
        {
            foreach(CMaterial material in m_MaterialList)
            {
                if (material.Name.IndexOf(_name, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    return material;
                }
            }

            return null;
        }

        /// <summary>
        /// Destroy is deferred by Unity to the end of the frame, unlike the DestroyImmediate used
        /// for group objects.
        /// </summary>
        private void DeleteMaterials()
        {
            foreach (CMaterial material in m_MaterialList)
            {
                Destroy(material.MaterialPtr);
            }
        }
    }
} // namespace fenrolio 
