using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;
#if(UNITY_EDITOR)
using UnityEditor;
#endif

/// <summary>
/// This class lets you communicate to other 
/// GameObject's scripts directly from the Unity
/// FrameWork
/// </summary>
public class ComponentMessenger : MonoBehaviour
{
	/// <summary>
	/// A class containing user definable messages
	/// </summary>
	[System.Serializable]
	public class MessageData
	{
		#region public_members
		
		// Inspector references
#if(UNITY_EDITOR)
		public MonoScript m_TempMonoScript;
#endif
		/// <summary>
		/// Script containing the message to send
		/// </summary>
		public Component m_Script;

		public _ObjectFunction m_Type;
		
		public _MessageType m_MessageType;

		[HideInInspector]
		public int m_SelectedID = 0;

		[HideInInspector]
		public int m_InputVariableSelectedID;

		[HideInInspector]
		public int m_OutputVariableSelectedID;

		[HideInInspector]
		public bool m_Error;

		/// <summary>
		/// Whether to expand inspector list or collapse it
		/// </summary>
		[HideInInspector]
		public bool m_Expanded = true;

		public bool m_Enabled = true;
		
		[HideInInspector]
		public List<string> m_Methods = new List<string>();
		
		[HideInInspector]
		public List<string> m_InputVariables = new List<string>();

		[HideInInspector]
		public List<string> m_OutputVariables = new List<string>();

		[HideInInspector]
		public int m_PrevSelectedID = -1;

		[HideInInspector]
		public string m_Component = String.Empty;

		[HideInInspector]
		public string m_Variable = string.Empty;

		/// <summary>
		/// Name of the message to send
		/// </summary>
		public string m_Method = String.Empty;

		public FieldInfo m_InputVariableField;

		public FieldInfo m_OutputVariableField;

		public object m_InputObject;

		[HideInInspector]
		public List<string> m_DefaultArguments = new List<string>();
		
		/// <summary>
		/// If the message requires extra user defined data then
		/// supply it here
		/// </summary>
		public string m_Arguments = String.Empty;
		
		public List<string> Methods
		{
			get
			{
				return m_Methods;
			}
			set
			{
				m_Methods = value;
			}
		}
		
		public List<string> InputVariables
		{
			get
			{
				return m_InputVariables;
			}
			set
			{
				m_InputVariables = value;
			}
		}

		public List<string> OutputVariables
		{
			get
			{
				return m_OutputVariables;
			}
			set
			{
				m_OutputVariables = value;
			}
		}
		
		public int SelectedID
		{
			get
			{
				return m_SelectedID;
			}
			set
			{
				m_SelectedID = value;
			}
		}
		
		public int PrevSelectedID
		{
			get
			{
				return m_PrevSelectedID;
			}
			set
			{
				m_PrevSelectedID = value;
			}
		}
		
		public int InputVariableSelectedID
		{
			get
			{
				return m_InputVariableSelectedID;
			}
			set
			{
				m_InputVariableSelectedID = value;
			}
		}

		public int OutputVariableSelectedID
		{
			get
			{
				return m_OutputVariableSelectedID;
			}
			set
			{
				m_OutputVariableSelectedID = value;
			}
		}
		#endregion

		#region public_methods
		/// <summary>
		/// Send the specified message to the supplied script
		/// </summary>
		public void Send(Component _component)
		{
			if(m_Enabled)
			{
				if(m_Type == _ObjectFunction.Enable && m_Script != null)
				{
					m_Script.gameObject.SetActive(true);
				}
				
				// destroy it!
				if(m_Type == _ObjectFunction.Delete && m_Script != null)
				{
					UnityEngine.Object.Destroy(m_Script.gameObject);
					return;
				}
				
				if ( m_Script != null)
				{
					if( m_Type == _ObjectFunction.Variable )
					{
						if(m_InputVariableField != null && m_OutputVariableField != null)
						{
							m_InputObject = m_InputVariableField.GetValue(_component);
							m_OutputVariableField.SetValue(m_Script, m_InputObject);
						}
					}
					else
					{
						m_Script.SendMessage(m_Method, m_Arguments, SendMessageOptions.DontRequireReceiver);
						if(m_Type == _ObjectFunction.Disable)
						{
							m_Script.gameObject.SetActive(false);
						}
					}
				}

				if(m_MessageType == _MessageType.Single)
				{
					m_Enabled = false;
				}
			}
		}
		
		/// <summary>
		/// Send the message with the supplied arguments
		/// </summary>
		public void SendWithArguments(string _arguments)
		{
			if(m_Enabled && m_Script != null)
			{
				if(m_Type == _ObjectFunction.Enable)
				{
					m_Script.gameObject.SetActive(true);
				}
				m_Script.SendMessage(m_Method, _arguments, SendMessageOptions.DontRequireReceiver);
				if(m_Type == _ObjectFunction.Disable)
				{
					m_Script.gameObject.SetActive(false);
				}

				if(m_MessageType == _MessageType.Single)
				{
					m_Enabled = false;
				}
			}
		}
		#endregion
	}
}
