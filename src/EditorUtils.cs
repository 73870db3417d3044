using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
#if(UNITY_EDITOR)
using UnityEditor;
#endif

public class EditorUtils
{
#if(UNITY_EDITOR)
	public static void GetFunctionsInScriptObject(Component _scriptObject, List<string> _outAvailableMethods)
	{
		if(_scriptObject != null)
		{
			MethodInfo[] methodInfos = _scriptObject.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
			for(int j = 0; j < methodInfos.Length; ++j)
			{
				if(methodInfos[j].Name != "Start" &&
				   methodInfos[j].Name != "FixedUpdate" &&
				   methodInfos[j].Name != "Update" &&
				   methodInfos[j].Name != "Awake" &&
				   methodInfos[j].Name != "LateUpdate" &&
				   methodInfos[j].Name != "OnMouseOver" &&
				   methodInfos[j].Name != "OnMouseDown" &&
				   methodInfos[j].Name != "OnMouseUp" &&
				   methodInfos[j].Name != "OnMouseUpAsButton" &&
				   methodInfos[j].Name != "OnMouseIsHeld" &&
				   methodInfos[j].Name != "OnMouseDrag" &&
				   methodInfos[j].Name != "OnCollision" &&
				   methodInfos[j].Name != "OnCollisionEnter" &&
				   methodInfos[j].Name != "OnCollisionExit" &&
				   methodInfos[j].Name != "OnControllerColliderHit" &&
				   methodInfos[j].Name != "OnParticleCollision" &&
				   methodInfos[j].Name != "OnTriggerEnter" &&
				   methodInfos[j].Name != "OnTriggerStay" &&
				   methodInfos[j].Name != "OnTriggerExit" &&
				   methodInfos[j].Name != "OnJointBreak" &&
				   methodInfos[j].Name != "OnBecameVisible" &&
				   methodInfos[j].Name != "OnBecameInvisible" &&
				   methodInfos[j].Name != "OnLevelWasLoaded" &&
				   methodInfos[j].Name != "OnMouseEnter" &&
				   methodInfos[j].Name != "OnEnable" &&
				   methodInfos[j].Name != "OnDisable" &&
				   methodInfos[j].Name != "OnDestroy" &&
				   methodInfos[j].Name != "OnApplicationPause" &&
				   methodInfos[j].Name != "OnApplicationFocus" 
				   )
				{
					_outAvailableMethods.Add(methodInfos[j].Name);
				}
			}
			MethodInfo[] inheritenceMethodInfos = (_scriptObject.GetType().BaseType).GetMethods(BindingFlags.Public | BindingFlags.Instance);
			for(int j = 0; j < inheritenceMethodInfos.Length; ++j)
			{
				// The first query already holds the inherited public methods; add none twice.
				if(!_outAvailableMethods.Contains(inheritenceMethodInfos[j].Name))
				{
					_outAvailableMethods.Add(inheritenceMethodInfos[j].Name);
				}
			}
		}
	}

	public static void GetFieldsInScriptObject(Component _scriptObject, List<string> _outAvailableFields)
	{
		if(_scriptObject != null)
		{
			FieldInfo[] fieldInfos = _scriptObject.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
			for(int j = fieldInfos.Length - 1; j > - 1 ; j --)
			{
				_outAvailableFields.Insert(0, fieldInfos[j].Name);
			}

			FieldInfo[] inheritenceFieldInfos = _scriptObject.GetType().BaseType.GetFields(BindingFlags.Public | BindingFlags.Instance);
			for(int j = 0; j < inheritenceFieldInfos.Length; j++)
			{
				// The first query already holds the inherited public fields; add none twice.
				if(!_outAvailableFields.Contains(inheritenceFieldInfos[j].Name))
				{
					_outAvailableFields.Add(inheritenceFieldInfos[j].Name);
				}
			}
		}
	}

	public static void BeginGroupWithSpace(int _amount)
	{
		if(_amount > 0)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Space(_amount);
			GUILayout.BeginVertical();
		}
	}
	
	public static void EndGroupWithSpace(int _amount)
	{
		if(_amount > 0)
		{
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
		}
	}
#endif
}
