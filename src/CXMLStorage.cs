/*
 * Keeps settings in XML files under Application.persistentDataPath. It uses either one shared
 * file, whose root element holds one child element per group (tagged with an id attribute), or one
 * file per group named after the group. OnEnable runs CreateLoadXMLFile and then
 * CheckAndCreateRoot, which finds the root, fills in missing group nodes, fires the on-loaded
 * messages, marks the data loaded and saves auto-create groups. The public methods take a group's
 * index in m_Groups and read or change the child elements and attributes of that group's m_Node.
 * Only SaveLoadData writes changes to disk.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class CXMLStorage : MonoBehaviour 
{
	[System.Serializable]
	public class CGroup
	{
		/// <summary>
		/// When true, CheckAndCreateRoot saves this group if its file is not found on disk.
		/// </summary>
		public bool m_AutoCreate = true;
		public string m_Name = string.Empty;
		/// <summary>
		/// Written as the group element's id attribute in single-file mode; the _groupId parameters
		/// below are list indexes into m_Groups, not this value.
		/// </summary>
		public int m_ID;
		/// <summary>
		/// Set only in split mode, to persistentDataPath/&lt;m_Name&gt;.xml.
		/// </summary>
		public string m_ActualFilename = string.Empty;
		public XmlDocument m_XMLDocument;
		/// <summary>
		/// Parent of the group's entries: the group element under the shared root in single-file
		/// mode, or the document's first child in split mode.
		/// </summary>
		public XmlNode m_Node;
		/// <summary>
		/// Index of the child FindData last matched; -1 makes the next search start at the first
		/// child.
		/// </summary>
		private int m_ContinueNodeId;
		
		public int ContinueNodeId
		{
			get{return m_ContinueNodeId;}
			set{m_ContinueNodeId = value;}
		}
	}
	
	public bool m_SplitGroupsIntoFiles;
	public List<CGroup> m_Groups = new List<CGroup>();
	public string m_Filename = "playerprefs";
	public string m_RootName = "settings";
	private XmlNode m_RootNode;
	private XmlDocument m_XmlDocument;
	/// <summary>
	/// Path of the shared file, set only in single-file mode.
	/// </summary>
	private string m_ActualFilename = string.Empty;
	private bool m_IsDataLoaded;
	private static CXMLStorage m_Instance = null;
	/// <summary>
	/// Handed to Util.ProcessMessages once every group has a node, while IsDataLoaded is still
	/// false.
	/// </summary>
	public List<ComponentMessenger.MessageData> m_OnDataLoadedMessages = new List<ComponentMessenger.MessageData>();
	
	/// <summary>
	/// Label and value pair that AddNodeData turns into an attribute of a new element.
	/// </summary>
	public class CAttributeData
	{
		public string m_Label = string.Empty;
		public string m_Value = string.Empty;
		
		public CAttributeData()
		{}
		
		public CAttributeData(string _label, string _value)
		{
			m_Label = _label;
			m_Value = _value;
		}
	}
	
	public static CXMLStorage Instance
	{
		get
		{
			return m_Instance;
		}
	}
	
	public bool IsDataLoaded
	{
		get{return m_IsDataLoaded;}
	}
	
	/// <summary>
	/// Unity calls Start after the first OnEnable, so Instance is still null while the first load
	/// and its on-loaded messages run.
	/// </summary>
	void Start()
	{
		m_Instance = this;
	}
	
	/// <summary>
	/// Runs again on each re-enable, and XmlDocument.Load replaces the in-memory content, so
	/// unsaved changes are dropped.
	/// </summary>
	void OnEnable()
	{
		CreateLoadXMLFile();
		
		CheckAndCreateRoot();
	}
	
	/// <summary>
	/// Adds a root only when the search in CheckAndCreateRoot found none.
	/// </summary>
	private void CheckAndCreateRootNode()
	{
		if(m_RootNode == null)
		{
			if(m_XmlDocument != null)
			{
				m_RootNode = m_XmlDocument.CreateNode(XmlNodeType.Element, m_RootName, null);
				m_XmlDocument.AppendChild(m_RootNode);
			}
		}
	}
	
	/// <summary>
	/// In single-file mode each group is looked up by name under the root, or created there, and is
	/// then pointed at the shared document.
	/// </summary>
	private void CheckAndCreateGroupNodes()
	{
		if(!m_SplitGroupsIntoFiles)
		{
			for(int i = 0; i < m_Groups.Count; ++i)
			{
				XmlNode node = Util.GetNode(m_RootNode, m_Groups[i].m_Name);
				if(node == null)
				{
					node = m_XmlDocument.CreateNode(XmlNodeType.Element, m_Groups[i].m_Name, null);
					// The id is written only when the element is created, so a later change to
					// m_ID does not reach an existing element.
					XmlAttribute attri = m_XmlDocument.CreateAttribute("id");
					attri.Value = m_Groups[i].m_ID.ToString();
					node.Attributes.Append(attri);
					m_RootNode.AppendChild(node);
				}
				
				m_Groups[i].m_Node = node;
				// In single-file mode a group's nodes live in the shared document.
				m_Groups[i].m_XMLDocument = m_XmlDocument;
			}
		}
		else
		{
			for(int i = 0; i < m_Groups.Count; i++)
			{
				// A group whose document has no children keeps its previous m_Node.
				if(m_Groups[i].m_XMLDocument.ChildNodes.Count > 0)
				{
					m_Groups[i].m_Node = m_Groups[i].m_XMLDocument.ChildNodes[0];
				}
			}
		}
	}
	
	public bool DoesGroupFileExist(int _groupId)
	{
		if(File.Exists(m_Groups[_groupId].m_ActualFilename))
		{
			return true;
		}
		
		return false;
	}
	
	public int ChildCount(int _groupId)
	{
		return m_Groups[_groupId].m_Node.ChildNodes.Count;
	}
	
	/// <summary>
	/// Pass -1 (or any negative) to save the shared file; in split mode a group index saves that
	/// group's own file, after m_Node is reset to the document's first child. In single-file mode
	/// every group saves the shared file.
	/// </summary>
	public void SaveLoadData(int _groupId)
	{
		XmlDocument document = m_XmlDocument;
		string fileName = m_ActualFilename;
		
		if(_groupId > -1 && m_SplitGroupsIntoFiles)
		{
			document = m_Groups[_groupId].m_XMLDocument;
			fileName = m_Groups[_groupId].m_ActualFilename;
			m_Groups[_groupId].m_Node = document.ChildNodes[0];
		}
		
		// Nothing is written while the chosen document is still null.
		if(document != null)
		{
			document.Save(fileName);
		}
	}
	
	private bool DoesUserAttributeExist(XmlNode _node, string _name)
	{
		for(int i = 0; i < _node.Attributes.Count; i ++)
		{
			if(_node.Attributes[i].Name == _name)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// A missing file is written straight away with only an empty root. In split mode every group
	/// file therefore exists before the auto-create check runs. Setting XmlResolver to null stops
	/// Load from fetching external DTDs or entities.
	/// </summary>
	private void CreateLoadXMLFile()
	{
		if(!m_SplitGroupsIntoFiles)
		{
			// With the default name this gives persistentDataPath + "/playerprefs.xml".
			m_ActualFilename = Application.persistentDataPath + "/" + m_Filename + ".xml";
			if(!File.Exists(m_ActualFilename))
			{
				m_XmlDocument = new XmlDocument();
				m_RootNode = m_XmlDocument.CreateNode(XmlNodeType.Element, m_RootName, null);
				m_XmlDocument.AppendChild(m_RootNode);
				m_XmlDocument.Save(m_ActualFilename);
			}
			else
			{
				if(m_XmlDocument == null)
				{
					m_XmlDocument = new XmlDocument();
				}
				m_XmlDocument.XmlResolver = null;
				m_XmlDocument.Load(m_ActualFilename);
			}
		}
		else
		{
			for(int i = 0; i < m_Groups.Count; ++i)
			{
				m_Groups[i].m_ActualFilename = Application.persistentDataPath + "/" + m_Groups[i].m_Name + ".xml";
				if(!File.Exists(m_Groups[i].m_ActualFilename))
				{
					m_Groups[i].m_XMLDocument = new XmlDocument();
					// Split files use the same m_RootName for their top element, so every group
					// file has the same root name.
					m_Groups[i].m_Node = m_Groups[i].m_XMLDocument.CreateNode(XmlNodeType.Element, m_RootName, null);
					m_Groups[i].m_XMLDocument.AppendChild(m_Groups[i].m_Node);
					m_Groups[i].m_XMLDocument.Save(m_Groups[i].m_ActualFilename);
				}
				else
				{
					if(m_Groups[i].m_XMLDocument == null)
					{
						m_Groups[i].m_XMLDocument = new XmlDocument();
					}
					m_Groups[i].m_XMLDocument.XmlResolver = null;
					m_Groups[i].m_XMLDocument.Load(m_Groups[i].m_ActualFilename);
				}
			}
		}
	}
	
	private void CheckAndCreateRoot()
	{
		if(m_XmlDocument != null)
		{
			// Cleared so that, after a reload, a root node from the earlier document content is
			// not reused.
			m_RootNode = null;
			
			for(int i = 0; i < m_XmlDocument.ChildNodes.Count; ++i)
			{
				if(m_XmlDocument.ChildNodes[i].Name == m_RootName)
				{
					m_RootNode = m_XmlDocument.ChildNodes[i];
					break;
				}
			}
		}
		CheckAndCreateRootNode();
		CheckAndCreateGroupNodes();
		
		
		// Group nodes are set up first so that message handlers can already read group data.
		Util.ProcessMessages(ref m_OnDataLoadedMessages);
		
		m_IsDataLoaded = true;
		
		// In single-file mode the group filenames stay empty, so File.Exists fails and each
		// auto-create group saves the shared file through SaveLoadData.
		for(int i = 0; i < m_Groups.Count; ++i)
		{
			// In split mode this test is false for every group, since CreateLoadXMLFile has
			// already written any missing file.
			if(!File.Exists(m_Groups[i].m_ActualFilename) && m_Groups[i].m_AutoCreate)
			{
				SaveLoadData(i);
			}
		}
	}
	
	/// <summary>
	/// With _continue true, searches after the remembered index to the end, then wraps to the start
	/// and back to that index, so it returns the next node with that name. A miss resets the index
	/// to 0.
	/// </summary>
	public XmlNode FindData(int _groupId, string _name, bool _continue)
	{
		if(!_continue)
		{
			m_Groups[_groupId].ContinueNodeId = -1;
		}
		
		// Example: with children [a, b, a, c], a fresh search for "a" returns index 0. A continued
		// search returns 2. The next continued search finds nothing from 3 onward, wraps, and
		// returns 0.
		for(int i = m_Groups[_groupId].ContinueNodeId + 1; i < m_Groups[_groupId].m_Node.ChildNodes.Count; ++ i)
		{
			XmlNode nodeTemp = m_Groups[_groupId].m_Node.ChildNodes[i];
			if(nodeTemp.Name == _name)
			{
				m_Groups[_groupId].ContinueNodeId = i;
				return nodeTemp;
			}
		}
		
		for(int i = 0; i <= m_Groups[_groupId].ContinueNodeId; ++ i)
		{
			XmlNode nodeTemp = m_Groups[_groupId].m_Node.ChildNodes[i];
			if(nodeTemp.Name == _name)
			{
				m_Groups[_groupId].ContinueNodeId = i;
				return nodeTemp;
			}
		}

		// After a miss the next continued search starts at index 1, and index 0 is checked only in
		// the wrap-around pass.
		m_Groups[_groupId].ContinueNodeId = 0;
		return null;
	}
	
	public XmlNode GetRootNodeForGroup(int _groupId)
	{
		return m_Groups[_groupId].m_Node;
	}
	
	/// <summary>
	/// Changes every child with that name and every matching attribute on it, but creates no
	/// missing attribute; it saves only when _save is true.
	/// </summary>
	public void UpdateAttribute(int _groupId, string _name, string _attribute, string _value, bool _save)
	{
		for(int i = 0; i < m_Groups[_groupId].m_Node.ChildNodes.Count; ++ i)
		{
			XmlNode nodeTemp = m_Groups[_groupId].m_Node.ChildNodes[i];
			if(nodeTemp.Name == _name)
			{
				for(int j = 0; j < nodeTemp.Attributes.Count; j++)
				{
					if(nodeTemp.Attributes[j].Name == _attribute)
					{
						nodeTemp.Attributes[j].InnerText = _value;
					}
				}
			}
		}
		
		if(_save)
		{
			SaveLoadData(_groupId);
		}
	}
	
	/// <summary>
	/// The attribute is created from the group's document, so _userdata must belong to that same
	/// document for Append to accept it.
	/// </summary>
	public void CreateAttribute(int _groupId, XmlNode _userdata, string _attribute, string _value)
	{
		if(_userdata.Attributes[_attribute] == null)
		{
			XmlAttribute attri = m_Groups[_groupId].m_XMLDocument.CreateAttribute(_attribute);
			attri.Value = _value;
			_userdata.Attributes.Append(attri);
		}
		else
		{
			UpdateAttribute(_groupId, _userdata, _attribute, _value);
		}
	}
	
	/// <summary>
	/// Only the first attribute with that name is overwritten; a missing one is appended, which
	/// makes this behave like CreateAttribute.
	/// </summary>
	public void UpdateAttribute(int _groupId, XmlNode _userdata, string _attribute, string _value)
	{
		bool found = false;
		for(int i = 0; i < _userdata.Attributes.Count; i++)
		{
			XmlAttribute attributeNode = _userdata.Attributes[i];
			if(attributeNode.Name == _attribute)
			{
				found = true;
				attributeNode.InnerText = _value;
				break;
			}
		}
		
		if(!found)
		{
			XmlAttribute attri = m_Groups[_groupId].m_XMLDocument.CreateAttribute(_attribute);
			attri.Value = _value;
			_userdata.Attributes.Append(attri);
		}
	}
	
	/// <summary>
	/// An existing child with this name is returned unchanged and _attributes is ignored; a new
	/// element is not saved to disk.
	/// </summary>
	public XmlNode AddNodeData(int _groupId, string _name, List<CAttributeData> _attributes)
	{
		// The length is read once, before any element is appended.
		for(int i = 0, length = m_Groups[_groupId].m_Node.ChildNodes.Count; i < length; ++i)
		{
			XmlNode node = m_Groups[_groupId].m_Node.ChildNodes[i];
			if(node.Name == _name)
			{
				return node;
			}
		}

		XmlNode rootNode = m_Groups[_groupId].m_Node;
		XmlNode newNode = m_Groups[_groupId].m_XMLDocument.CreateNode(XmlNodeType.Element, _name, null);
		rootNode.AppendChild(newNode);

		for(int i = 0; i < _attributes.Count; i++)
		{
			CAttributeData itemData = _attributes[i];
			CreateAttribute(_groupId, newNode, itemData.m_Label, itemData.m_Value);
		}
		return newNode;
	}
	
	/// <summary>
	/// Returns false for a null node.
	/// </summary>
	public bool AttributeExist(XmlNode _node, string _name)
	{
		if(_node != null)
		{
			for(int i = 0; i < _node.Attributes.Count; ++i)
			{
				if(_node.Attributes[i].Name == _name)
				{
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// An absent attribute and an empty value both give string.Empty.
	/// </summary>
	public string GetAttributeValue(XmlNode _userdata, string _attribute)
	{
		if(_userdata.Attributes[_attribute] != null)
		{
			return _userdata.Attributes[_attribute].InnerText;
		}
		
		return string.Empty;
	}
	
	public string GetAttributeValue(int _groupId, string _name, string _attribute)
	{
		// SelectSingleNode reads _name as an XPath relative to the group's node; a plain name
		// finds the first child element of that name.
		XmlNode node = m_Groups[_groupId].m_Node.SelectSingleNode(_name);
		if(node != null)
		{
			// Rejects matches whose name differs from _name, such as the result of a path like
			// "a/b".
			if(node.Name == _name)
			{
				return node.Attributes[_attribute].InnerText;
			}
		}
		
		return string.Empty;
	}
}
