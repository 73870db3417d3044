using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves listed objects by a swipe offset scaled per object, clamped to a fixed area.
/// </summary>
public class CPanPinchZoomController : MonoBehaviour 
{
	/// <summary>
	/// Handle swiping.
	/// </summary>
	public CSwiper			m_Swiper			= null;
	/// <summary>
	/// The object we want to move.
	/// </summary>
	[System.Serializable]
	public class CObjectsToMove
	{
		/// <summary>
		/// Object that will be moved.
		/// </summary>
		public GameObject	m_Object				= null;
		/// <summary>
		/// Speed to move the object at.
		/// </summary>
		public float 		m_Speed					= 1.0f;
		/// <summary>
		/// Starting position.
		/// </summary>
		[HideInInspector]
		public Vector3		m_StartPosition			= Vector3.zero;
	}
	
	/// <summary>
	/// Allow movement.
	/// </summary>
	public bool				m_AllowMovement			= false;
	/// <summary>
	/// List of objects to move.
	/// </summary>
	public List<CObjectsToMove>	m_ObjectsToMove		= new List<CObjectsToMove>();
	/// <summary>
	/// Instance of this object.
	/// </summary>
	private static CPanPinchZoomController m_Instance = null;
	
	/// <summary>
	/// Get Instance.
	/// </summary>
	public static CPanPinchZoomController Instance
	{
		get
		{
			return m_Instance;
		}
	}
	
	/// <summary>
	/// Swiping delegates.
	/// </summary>
	public delegate	void StartSwipe();
	public delegate	void UpdateSwipe( Vector2 _offsetposition, bool _force );
	public delegate	void ReleaseSwipe();
	
	private int				m_ObjectCount	= 0;
	
	private CObjectsToMove m_TempObject = null;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		m_Instance = this;
		
		// m_Swiper must be assigned or Start throws.
		m_Swiper.m_StartSwipeEvent		+= SetOriginalObjectPositions;
		m_Swiper.m_UpdateSwipeEvent		+= UpdateObjectPositions; 
		m_Swiper.m_ReleaseSwipeEvent	+= SetFinalObjectPositions;
		
		// Count is cached once, so objects added after Start are ignored and removing any makes
		// the loops throw.
		m_ObjectCount		= m_ObjectsToMove.Count;
	}
	
	void FixedUpdate()
	{
	}
	
	/// <summary>
	/// Sets the original object positions.
	/// </summary>
	public void SetOriginalObjectPositions()
	{
		if( m_AllowMovement )
		{
			int iCount = m_ObjectCount;
			for( int i = 0; i < iCount; ++i )
			{
				m_TempObject = m_ObjectsToMove[i];
				// Moves are relative to this snapshot, so a swipe update before any start moves
				// from the zero vector.
				m_TempObject.m_StartPosition = m_TempObject.m_Object.transform.position;
			}
		}
	}
	
	/// <summary>
	/// Updates the object positions.
	/// </summary>
	/// <param name="_offsetposition">Offset position.</param>
	/// <param name="_force">If set to <c>true</c> force.</param>
	public void UpdateObjectPositions( Vector2 _offsetposition, bool _force )
	{		
		// _force moves objects even while movement is disabled.
		if( m_AllowMovement || _force )
		{
			Vector3 vNew		= Vector3.zero;
			Vector3 vNewFull	= Vector3.zero;
			
			int iObjectCount	= m_ObjectCount;
			
			for( int i = 0; i < iObjectCount; ++i )
			{
				m_TempObject 	= m_ObjectsToMove[i];
				
				vNew	= _offsetposition * m_TempObject.m_Speed;
				
				vNewFull = m_TempObject.m_StartPosition + vNew;
				// x is clamped to -9280 to -640 and y to -9280 to -400; z keeps the start value
				// since the Vector2 offset adds zero to z.
				vNewFull.x = Mathf.Clamp( vNewFull.x, -9280.0f,-640.0f );
				vNewFull.y = Mathf.Clamp( vNewFull.y, -9280.0f,-400.0f );
				
				m_TempObject.m_Object.transform.position = vNewFull;
			}

		}
	}
	
	public void UpdateFromInspectorObjectPosition( Vector2 _offsetposition )
	{
		Vector3 vNew		= Vector3.zero;
		Vector3 vNewFull	= Vector3.zero;
		
		int iObjectCount	= m_ObjectCount;
		
		for( int i = 0; i < iObjectCount; ++i )
		{
			m_TempObject 	= m_ObjectsToMove[i];
			
			vNew	= _offsetposition * m_TempObject.m_Speed;
			
			// Adds to the current position, not the snapshot, so repeated calls accumulate.
			vNewFull = m_TempObject.m_Object.transform.position + vNew;
			vNewFull.x = Mathf.Clamp( vNewFull.x, -9280.0f,-640.0f );
			vNewFull.y = Mathf.Clamp( vNewFull.y, -9280.0f,-400.0f );
			m_TempObject.m_Object.transform.position= vNewFull;
		}
	}
	
	/// <summary>
	/// Sets the final object position.
	/// </summary>
	public void SetFinalObjectPositions()
	{
	}
	
	/// <summary>
	/// Allows the movement.
	/// </summary>
	/// <param name="_arguments">Arguments.</param>
	public void AllowMovement( string _arguments )
	{
		_arguments	= _arguments.ToLower();
		// Only "0" and "1" change the flag; other values leave it as is.
		if( _arguments == "0" )
		{
			m_AllowMovement	= false;
		}
		else if( _arguments == "1" )
		{
			m_AllowMovement	= true;
		}
	}
}
