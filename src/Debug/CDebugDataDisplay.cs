/*
 * Draws on-screen debug text through OnGUI. Each registered entry is either a fixed label or a
 * public field of a component, read by reflection on every GUI pass and shown as "label : value".
 * AddLabel and AddData register entries only while m_Enable is true, and all entries share one
 * GUIStyle whose font size and colour are set at Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Debug
{
	public class CDebugDataDisplay : MonoBehaviour
	{
		private static CDebugDataDisplay m_Instance = null;
		
		public bool m_Enable = true;
		
		public Color m_TextColour = Color.white;
		public int m_FontSize = 10;
		private GUIStyle m_pStyle = new GUIStyle();
	
		public class CData
		{
			public bool m_IsLabel = false;
			public bool m_Enabled = true;
			public Rect m_Rect = new Rect( 0.0f, 0.0f, 0.0f, 0.0f );
			public string m_Label = string.Empty;
			public Component m_Component = null;

			public FieldInfo m_VariableField = null;
			/// <summary>
			/// Holds the value read on the latest GUI pass.
			/// </summary>
			public object m_Object = null;
		};
		private List<CData> m_DataVariables = new List<CData>();

		public static CDebugDataDisplay Instance
		{
			get{ return m_Instance; }
		}

		void Start ()
		{
			m_Instance = this;

			// Font size and colour are copied once, so changing the public fields later does not
			// restyle the text.
			m_pStyle.fontSize = m_FontSize;
			m_pStyle.normal.textColor = m_TextColour;
		}

		void  OnGUI ()
		{
			if ( m_Enable )
			{
				int i = 0;
				// Count is read once per pass, so entries added during a pass are drawn from the
				// next one.
				int count = m_DataVariables.Count;

				while( i < count ) 
				{
					if ( m_DataVariables[i].m_Enabled )
					{
						if ( !m_DataVariables[i].m_IsLabel )
						{
							// Reads the live value each pass; for a static field the stored
							// component plays no part in the read.
							m_DataVariables[i].m_Object = m_DataVariables[i].m_VariableField.GetValue( m_DataVariables[i].m_Component );

							GUI.Label( m_DataVariables[i].m_Rect, m_DataVariables[i].m_Label + " : " + m_DataVariables[i].m_Object, m_pStyle );
						}
						else
						{
							GUI.Label( m_DataVariables[i].m_Rect, m_DataVariables[i].m_Label, m_pStyle );
						}
					}

					i ++;
				}
			}
		}

		public void AddLabel( Rect _rect, string _label )
		{
			if ( m_Enable )
			{
				CData data = new CData();
				data.m_Enabled = true;
				data.m_IsLabel = true;
				data.m_Label = _label;
				data.m_Rect = _rect;
				data.m_Component = null;
				data.m_VariableField = null;

				m_DataVariables.Add( data );
			}
		}

		public void AddData( Rect _rect, string _label, Component _component, string _variablename )
		{
			if ( m_Enable )
			{
				CData data = new CData();
				data.m_Enabled = true;
				data.m_IsLabel = false;
				data.m_Label = _label;
				data.m_Rect = _rect;
				data.m_Component = _component;

				// Store variable.
				Type type = _component.GetType();
				// Only public instance and static fields are searched, so properties and private
				// fields are never found.
				FieldInfo[] fields = type.GetFields( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public );

				foreach ( FieldInfo field in fields )
				{
					// A substring match returns the first public field containing the name, so
					// "Speed" also matches "m_SpeedMultiplier".
					if ( field.Name.IndexOf( _variablename ) != -1 )
					{
						data.m_VariableField = field;
						// Listed only once its field is found, so a name with no match adds nothing.
						m_DataVariables.Add( data );
						break;
					}
				}
			}
		}
	};
}
