using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Owns ten fixed touch slots; slot index equals touch id, and input classes write into them
/// through the delegates.
/// </summary>
public class CGame_Controller : MonoBehaviour
{
	private static  CGame_Controller  m_Instance		= null;

	#region Types
		/// <summary>
		/// One touch slot.
		/// </summary>
		public class CTouch
		{
			public int				m_iID				= 0;		// Store the touch id in here for ease
			public float			m_fLife				= 0.0f;		// Store life of touch
			public bool				m_bError			= false;	// True for error
			public float			m_fHeldFor			= 0.0f;		// Time held for
			public int				m_iTapCount			= 0;		// How many taps
			public Vector2			m_vPosition			= Vector2.zero;		// Pixel position
			public Rect				m_vOffsetPosition	= new Rect( 0.0f, 0.0f, 0.0f, 0.0f );	// What the offset position is for the pixel position
			public Rect				m_vSwipePosition	= new Rect( 0.0f, 0.0f, 0.0f, 0.0f );
			public _STATE			m_State				= _STATE.None;		// State of touch
			public _STATE			m_PrevState			= _STATE.None;		// Previous state of touch
			public Vector2			m_vDirection		= new Vector2( 0.0f, 0.0f );	// Direction of swipe
			public Vector2			m_StartPosition		= Vector2.zero;
			
			public void Clear()
			{
				m_State	= _STATE.None;
				// Both states reset so the next frame does not see a stale previous state.
				m_PrevState = m_State;
			}
			
			public void Position( ref Vector2 _position )
			{
				_position.x	= m_vPosition.x;
				_position.y	= m_vPosition.y;
			}
		};
		
		/// <summary>
		/// The state of a touch slot.
		/// </summary>
		public enum _STATE
		{
			Pressing,
			Released,
			Started,
			Swiping,
			None,
		}
	#endregion
	private CTouch m_Touch	= null;
	
	public int TouchCount
	{
		get{return m_iTouchCount;}
	}
	
	private int 		m_iTouchCount		= 0;

	// Inputs
	private	MouseInput	m_pMouseInput		= null;
	private TouchInput	m_pTouchInput		= null;
	[HideInInspector]
	public Vector2[]	m_ClickedPosition;
	[HideInInspector]
	public Vector3[]	m_ConvertedPos;
	
	private bool 		m_bAllowSwipe		= true;
	private bool		m_Released			= false;
	
	public 	bool AllowSwipe { get { return m_bAllowSwipe; } set { m_bAllowSwipe=value; } }
	
	public Vector2[] ClickedPosition { get { return m_ClickedPosition; } }
	
	public Vector3[] ConvertedPos { get { return m_ConvertedPos; } }
	
	public CTouch Touch { get { return m_Touch; } set { m_Touch = value; } }
	
	// Delegate structures
	public delegate void PressingDelegate( ref CTouch touch, int x, int y, bool allowswipe );		// User is pressing, tell us were and with if this is an allowed input
	public delegate void PressingWithDirectionDelegate( ref CTouch touch, Vector2 direction, int x, int y );	// Allow swipe false so we can drag something
	public delegate void ReleasedDelegate( ref CTouch touch, int tapcount );	// User has released touch
	
	/// <summary>
	/// Store a list of all the clicks.
	/// </summary>
	private System.Collections.ArrayList		m_BaseTouch			= new System.Collections.ArrayList();

	/// <summary>
	/// Get the Instance
	/// </summary>		
	public static CGame_Controller Instance				
	{ 
		get
		{
			return m_Instance; 
		}
	} 
	#region Public Member Functions
	
	/// <summary>Marks the touch pressing, or swiping if it was already active, at x, y.</summary>
	/// <param name="touch">Touch.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="allowswipe">If set to <c>true</c> allowswipe.</param>
	public void Pressing( ref CTouch touch, int x, int y, bool allowswipe )
	{
		// A press on an already active slot continues it as a swipe; otherwise it starts a new
		// press.
		if( touch.m_State == _STATE.Pressing || touch.m_State == _STATE.Swiping )
		{
			touch.m_State = _STATE.Swiping;
		}
		else
		{
			touch.m_State = _STATE.Pressing;
		}
		
		touch.m_fHeldFor	= 0.0f;
		touch.m_vPosition.x	= x;
		touch.m_vPosition.y	= y;
	}
	
	public void PressingWithDirection( ref CTouch touch, Vector2 direction, int x, int y )
	{
		touch.m_State = _STATE.Pressing;
		
		touch.m_fHeldFor	+= Time.deltaTime;
		touch.m_vDirection	= direction;
		
		touch.m_vPosition.x	= x;
		touch.m_vPosition.y	= y;
	}
	
	/// <summary>
	/// Marks the touch released with its tap count.
	/// </summary>
	/// <param name="touch">Touch.</param>
	/// <param name="tapcount">Tapcount.</param>
	public void Released( ref CTouch touch, int tapcount )
	{
		touch.m_State	= _STATE.Released;
		touch.m_fHeldFor= 0.0f;
		touch.m_iTapCount = tapcount;
		
		// Flag stays set until Game.Update consumes it, so one release is seen once even across
		// frames.
		m_Released = true;
	}
	#endregion
	#region Unity SetUp/Shutdown
	/// <summary>Start this instance.</summary>
	void Start () 
	{	
		m_Instance = this;
		
		// Arrays hold 10 entries to match the touch slots; Game.Update indexes 0 to 9.
		m_ClickedPosition	= new Vector2[10];
		m_ConvertedPos		= new Vector3[10];
		
		// Create 10 empty structures for use later when we need more info:
		for( int i = 0; i < 10; ++i )
		{
			CTouch	baseclient	= new CTouch();
			baseclient.m_iID			= i;
			baseclient.m_vPosition.Set( 0.0f, 0.0f );
			// Offset rect defaults to an 80 by 80 area at the origin.
			baseclient.m_vOffsetPosition.Set( 0.0f, 0.0f, 80.0f, 80.0f );
			m_BaseTouch.Add( baseclient );
			
			m_ClickedPosition[i] = new Vector2( 0.0f, 0.0f );
			m_ConvertedPos[i] = new Vector3( 0.0f, 0.0f, 0.0f );
		}
		
		
		// Create the Input Systems
		CreateTouchInput();
		CreateMouseInput();
	}
	
	/// <summary>
	/// Create a new touch input system
	/// </summary>
	private void CreateTouchInput()
	{
		// All from call backs/delegates. Set allowswipe to whether our click is related to a 'swipe' or a 'drag'
		m_pTouchInput = new TouchInput();
		if( m_pTouchInput != null )
		{
			m_pTouchInput.pressDelegate						+= Pressing;
			m_pTouchInput.pressWithDirectionDelegate		+= PressingWithDirection;
			m_pTouchInput.releasedDelegate					+= Released;
		}
	}
	
	/// <summary>
	/// Create a new mouse input system
	/// </summary>
	private void CreateMouseInput()
	{
		// All from call backs/delegates. Set allowswipe to whether our click is related to a 'swipe' or a 'drag'
		m_pMouseInput	= new MouseInput();
		if( m_pMouseInput != null )
		{
			m_pMouseInput.pressDelegate			+= Pressing;
			m_pMouseInput.releasedDelegate		+= Released;
		}
	}
	#endregion
	#region Unity Update
		/// <summary>
		/// Update this instance.
		/// </summary>		
		void Update () 
		{	
			CTouch	touch		= null;
		
			for( int i = 0; i < 10; ++i )
			{
				if( m_BaseTouch != null )
				{
					// Assumes exactly 10 slots; a shorter list would throw on index.
					if( m_BaseTouch[i] != null )
					{
						(m_BaseTouch[i] as CTouch).m_bError	= false;
					}
				}
			}
		
			// Call the 'GetTouch' structure to get the most recent 'touch' from the Input Manager
			if( m_pMouseInput != null )
			{
				m_pMouseInput.CheckForInput( ref touch, ref m_BaseTouch, AllowSwipe );
			}
			
			// Call the 'GetTouch' structure to get the most recent 'touch' from the Input Manager
			if( m_pTouchInput != null )
			{
				m_pTouchInput.CheckForInput( ref touch, ref m_BaseTouch, AllowSwipe );
			}
			
			// Update how many clicks we have
			m_iTouchCount =  HowManyTouches();

			// do housekeeping on each click, so we can grab the right clients etc
			foreach(CTouch client in m_BaseTouch)
			{
				// PrevState is snapped before the state advances, so it holds this frame's raw
				// input state for Game.Update.
				client.m_PrevState = client.m_State;
				
				// if we don't click, for this frame, we'll need to clear out some variables
				if( client.m_State == _STATE.Pressing||client.m_State == _STATE.Swiping )
				{
					// No active touches at all means active slots are reset without passing
					// through Released.
					if( m_iTouchCount == 0 )	
					{
						client.m_State=_STATE.None;
						continue;
					}
				}
				
				// If we previously released, then we need to clear out the client
				if( client.m_State == _STATE.Released )
				{
					client.m_State = _STATE.None;
				}
				// We're 'pressing' so lets to the update
				else if( client.m_State == _STATE.Pressing )
				{
					// Set it to 'swiping'....
					client.m_State = _STATE.Swiping;
				}				
			}
			
			// Touch is null when nothing is pressing or swiping; Game.Update relies on that to
			// skip click handling.
			m_Touch	= GetFirstTouch();
			
		}
		
		public void GetPosition( int _id, ref Vector2 _position )
		{
			_position.x	= (m_BaseTouch[_id] as CTouch).m_vPosition.x;
			_position.y	= (m_BaseTouch[_id] as CTouch).m_vPosition.y;
		}
		
		public CTouch TouchData( int _id ) { return m_BaseTouch[_id] as CTouch; }
		
		public bool TouchReleased { get{ return m_Released; } set { m_Released = value; } }
	#endregion
	#region Class Functions
		public void ClearTouch( CTouch touch )
		{
			touch.m_State	= _STATE.Released;
		
		}
		
		/// <summary>
		/// Get the first touch that has 'swipe' or 'pressed'
		/// </summary>
		/// <returns>the first touch we find</returns>
		public CTouch GetFirstTouch()
		{
			// how many touches are there?
			int c = m_BaseTouch.Count;
			CTouch result = null;
			
			// Scan for the client who has an active touch
			for (int i = 0; i < c; i++) 
			{
				result = (CTouch)m_BaseTouch[i];
				if( result.m_State == _STATE.Pressing || result.m_State == _STATE.Swiping )
				{
					return result;
				}
			}
			return null;
		}
		#endregion
	#region Touches
		/// <summary>
		/// Counts the touches that are pressing or swiping.
		/// </summary>
		/// <returns>How many touches.</returns>
		public int HowManyTouches()
		{
			int iAmount = 0;
			
			int c		= m_BaseTouch.Count;
			CTouch click	= null;
		
			for( int i = 0; i < c; i++ ) 
			{
				click = (CTouch)m_BaseTouch[i];
								
				if( click.m_State == _STATE.Pressing || click.m_State == _STATE.Swiping )
				{
					iAmount++;
				}
			}
			return iAmount;
		}
		
		/// <summary>
		/// Let's have a look to see if we have any touches or click activity (mouse or finger)
		/// </summary>
		/// <returns><c>true</c> if any touch is pressing or swiping; otherwise, <c>false</c>.</returns>
		public bool HaveWeAnyTouches()
		{
			foreach(CTouch click in m_BaseTouch)
			{
				if(( click.m_State == _STATE.Pressing ) || ( click.m_State == _STATE.Swiping ))
			   	{
					return true;
				}
			}
			return false;
		}
	#endregion
}
