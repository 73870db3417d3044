using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Game.
/// </summary>
[ExecuteInEditMode]
public class Game : MonoBehaviour
{
	/// <summary>
	/// Settings for on-screen log output.
	/// </summary>
	[System.Serializable]
	public class CLoggingData
	{
		public bool		m_AllowOnScreenLogging	= true;
		public Color	m_Colour				= Color.white;
		public int		m_EditorFontSize		= 10;
		public int		m_GenericFontSize		= 16;
	}

	/// <summary>
	/// Textures Settings.
	/// </summary>
	[System.Serializable]
	public class CTextureSettings
	{
		/// <summary>
		/// The shaders to use for the default textures.
		/// </summary>
		public Shader			m_DefaultShader;
	}
	
	/// <summary>
	/// Instance of this object.
	/// </summary>
	private static Game 		m_Instance 					= null;
	/// <summary>
	/// Engine side Debug Logging.
	/// </summary>
	private Debug.Logging		m_pLogging;
	/// <summary>
	/// The 2D UI camera component.
	/// </summary>
	public Camera				m_Camera2DComponent			= null;
	/// <summary>
	/// The 3D UI camera component.
	/// </summary>
	public Camera				m_Camera3DComponent			= null;
	/// <summary>
	/// The additional 2d cameras we'd like to manage.
	/// </summary>
	public List<Camera>			m_Extra2DCameras			= new List<Camera>();	
	/// <summary>
	/// Enable to set the app to 60fps.
	/// </summary>
	public bool m_Set60FPS									= true;		
	/// <summary>
	/// The UI data.
	/// </summary>
	public CUIData				m_UIData					= new CUIData();
	/// <summary>
	/// The logging data for settings.
	/// </summary>
	public CLoggingData			m_LogSettings				= new CLoggingData();
	/// <summary>
	/// The shaders to use.
	/// </summary>
	public CTextureSettings		m_TextureSettings			= new CTextureSettings();

	/// <summary>
	/// Enables the layer picking collision.
	/// </summary>
	public bool					m_EnableLayerPickingCollision= true;
	/// <summary>
	/// The last collision point.
	/// </summary>
	private Vector3				m_LastCollisionPoint		= Vector3.zero;
	/// <summary>
	/// Minimum distance for a client to be moved before it cancels the current click.
	/// </summary>
	public float				m_MinDistanceDraggedClick	= 10.0f;

	/// <summary>
	/// Are we double clicked?
	/// </summary>
	private bool				m_IsDoubleClicked			= false;
	/// <summary>
	/// Cleared each frame before UI blockers are checked; while true, 3D picking is skipped for
	/// that frame.
	/// </summary>
	[HideInInspector] public bool m_UIBlockerPressed		= false;
	/// <summary>
	/// The global click list to process.
	/// </summary>
	public CGenericClickList	m_GlobalClickList			= null;
	/// <summary>
	/// The default double click timer. The only setting that really needs to be changed is this.
	/// </summary>	
	public float 				m_DoubleClickTimer 			= 0.2f;		
	/// <summary>
	/// The running 'double click' timer which is set in Update to a value and resets to 0.0f when it times out.
	/// </summary>
	private float 				m_InternalDoubleClickTimer 	= 0.0f;
	/// <summary>
	/// The collider we last clicked.
	/// </summary>
	private Collider 			m_LastClickedCollider		= null;
	/// <summary>
	/// The timer for clearing out clicks.
	/// </summary>
	private float				m_DisableClickTimer			= 0.0f;
	
	/// <summary>
	/// Objects to process 3D clicks.
	/// </summary>
	public List<GameObject>		m_Process3DClicks			= new List<GameObject>();
	/// <summary>
	/// Objects to process generic clicks.
	/// </summary>
	public List<GameObject>		m_ProcessGenericClicks		= new List<GameObject>();
	/// <summary>
	/// Previous position.
	/// </summary>
	private Vector3				m_PreviousPosition			= Vector3.zero;
	
	#region Public Member Properties
	/// <summary>
	/// Gets the instance.
	/// </summary>		
	public static Game Instance 
	{ 
		get 
		{ 
			return m_Instance; 
		} 
	}
	
	/// <summary>
	/// Gets the logging component.
	/// </summary>
	/// <value>The logging component.</value>
	public Debug.Logging Log 
	{ 
		get 
		{ 
			return m_pLogging; 
		} 
	}
	
	/// <summary>
	/// Sets the 60FPS setting.
	/// </summary>
	/// <value><c>true</c> if 60FPS setting is applied this instance; otherwise, <c>false</c>.</value>
	public bool Set60FPS
	{	
		get 
		{ 
			return m_Set60FPS;
		}
		
		set 
		{ 
			m_Set60FPS	= value; 
		}
	}
	
	/// <summary>
	/// Enable Layer Picking collision.
	/// </summary>
	public bool EnableLayerPickingCollision
	{	
		get 
		{ 
			return m_EnableLayerPickingCollision;
		}
		
		set 
		{ 
			m_EnableLayerPickingCollision	= value; 
		}
	}
	
	/// <summary>
	/// Determines if is double clicked this instance.
	/// </summary>
	/// <returns><c>true</c> if is double clicked this instance; otherwise, <c>false</c>.</returns>
	public bool isDoubleClicked 
	{ 
		get 
		{ 
			return m_IsDoubleClicked; 
		} 
	}
	
	/// <summary>
	/// Gets the last clicked collider.
	/// </summary>
	/// <value>The last clicked collider.</value>
	public Collider LastClickedCollider 
	{ 
		get 
		{ 
			return m_LastClickedCollider; 
		} 
	}
	/// <summary>
	/// Gets or sets the last collision point.
	/// </summary>
	/// <value>The last collision point.</value>
	public Vector3 LastCollisionPoint
	{ 
		get 
		{ 
			return m_LastCollisionPoint; 
		} 
		
		set
		{
			m_LastCollisionPoint	= value;
		}
	}
	#endregion
	
	#region Public Member Functions
		/// <summary>Destroys the assets.</summary>
		public void DestroyAssets() 
		{ 
			Resources.UnloadUnusedAssets(); 
		}
	#endregion
	#region Unity SetUp/ShutDown
		/// <summary>Awake this instance.</summary>
		void Awake()
		{
			// targetFrameRate is applied once in Awake, so changing Set60FPS later has no effect
			// until restart; 9999 effectively uncaps it.
			if( m_Set60FPS )
			{
				Application.targetFrameRate = 60;
			}
			else
			{
				Application.targetFrameRate = 9999;
			}
		}
		
		/// <summary>Start this instance.</summary>
		void Start()
		{
			// Logging is created in Start, so Log is null before then and OnGUI skips rendering.
			m_Instance	= this;
			m_pLogging	= new Debug.Logging();
		}
	#endregion
		
	public void UIBlockerPressed( string _arguments )
	{		
		m_UIBlockerPressed = true;
	}
	
	/// <summary>
	/// Logs the arguments.
	/// </summary>
	/// <param name="_arguments">Arguments.</param>
	public void DebugMessage( string _arguments )
	{
		Util.Log( this, _arguments );
	}
	
	#region Unity Update
		/// <summary>Counts down the double click and disable click timers.</summary>
		void FixedUpdate()
		{
			// We've just been released, so turn off the double click.
			if( m_InternalDoubleClickTimer > 0.0f )
			{
				// Both timers run in FixedUpdate but subtract Time.deltaTime, which inside
				// FixedUpdate gives the fixed step.
				m_InternalDoubleClickTimer -= Time.deltaTime;
				if( m_InternalDoubleClickTimer <= 0.0f )
				{
					m_InternalDoubleClickTimer = 0.0f;					
				}
			}
			
			if( m_DisableClickTimer > 0.0f )
			{
				m_DisableClickTimer -= Time.deltaTime;
				if( m_DisableClickTimer <= 0.0f )
				{
					m_DisableClickTimer= 0.0f;					
				}
			}
		}
		
#endregion
	#region Editor Functions
		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			if( Application.isEditor )
			{
				// Hack for playing in the editor. Calls Instance Awake before being initialized by a client
				m_Instance	= this;
			}
			
			// Ortho size is recomputed every frame, so resizes and rotations take effect at once.
			Instance.CheckOrientation();
			
			// Save a screenshot with F10.
			if( Input.GetKeyDown( KeyCode.F10 ) )
			{
				// The local time string is made filename-friendly; its layout depends on the
				// current culture.
				string sDate = System.DateTime.Now.ToLocalTime().ToString().ToLower();
				sDate = sDate.Replace( " am", string.Empty );
				sDate = sDate.Replace( " pm", string.Empty );
				sDate = sDate.Replace( ":", "_" );
				sDate = sDate.Replace( "/", "_" );
				
				if( !System.IO.Directory.Exists("c:/screenshots") )
				{
					System.IO.Directory.CreateDirectory("c:/screenshots");
				}
				
				// The second argument is a supersize factor, so the image is six times the screen
				// resolution.
				Application.CaptureScreenshot("c:/screenshots/screenshot_" + sDate + ".png", 6 );
				Util.Log( this, "ScreenShot Saved at c:/screenshots/screenshot_"+ sDate + ".png" );
			}
			
			// Lets find if we've been double clicked.
			m_IsDoubleClicked = false;
			
			if( CGame_Controller.Instance != null )
			{
				// While the disable-click timer runs, no clicks are dispatched.
				if( CGame_Controller.Instance.Touch != null && m_DisableClickTimer <= 0.0f )
				{
					if( CGame_Controller.Instance.Touch != null )
					{
						m_PreviousPosition = CGame_Controller.Instance.m_ClickedPosition[0];
					}
					
					// A release within m_DoubleClickTimer of the previous release counts as a
					// double click; the timer restarts on every release.
					if( CGame_Controller.Instance.TouchReleased )
					{					
						if( m_InternalDoubleClickTimer > 0.0f )
						{
							m_InternalDoubleClickTimer = 0.0f;
							m_IsDoubleClicked = true;
						}
				
						m_InternalDoubleClickTimer = m_DoubleClickTimer;
					}
						
					// The ray uses slot 0's position from before it is refreshed below, so it
					// trails the current frame's touch.
					Ray ray = m_Camera2DComponent.ScreenPointToRay( m_PreviousPosition );
					
					int count = 0;
					// Active touches are packed to the front of the arrays in index order; slots
					// past count keep stale values.
					for( int i = 0; i < 10; ++i )
					{
						if( CGame_Controller.Instance.TouchData(i).m_PrevState == CGame_Controller._STATE.Pressing ||
							CGame_Controller.Instance.TouchData(i).m_PrevState == CGame_Controller._STATE.Swiping )
						{
							CGame_Controller.Instance.m_ClickedPosition[count] = CGame_Controller.Instance.TouchData(i).m_vPosition;
							// Requires m_Camera2DComponent; z of the result follows the screen
							// point's z of 0, as Vector2 converts with z 0.
							CGame_Controller.Instance.m_ConvertedPos[count] = m_Camera2DComponent.ScreenToWorldPoint( CGame_Controller.Instance.m_ClickedPosition[count] );
							count++;
						}					
					}
					
					m_UIBlockerPressed = false;
					
					// m_GlobalClickList must be assigned, or this throws every frame a touch
					// exists.
					m_GlobalClickList.ProcessGenericClicks( m_IsDoubleClicked );
	
					int processclickCount = m_ProcessGenericClicks.Count;
					
					for( int i = 0; i < processclickCount; ++i )
					{
						if( m_ProcessGenericClicks[i] != null )
						{
							m_ProcessGenericClicks[i].SendMessage("ProcessGenericClicks", m_IsDoubleClicked, SendMessageOptions.DontRequireReceiver );
						}
					}

					#region 2D UI Clicks
						RaycastHit hit;
						hit	= new RaycastHit();
						
						// Need to check all of the UI Blockers to see if one has been clicked
						int blockercount = m_UIData.m_UIBlockers.Count;
						// Blockers may set m_UIBlockerPressed through UIBlockerPressed, which
						// gates the 3D pass below.
						for( int i = 0; i < blockercount; ++i )
						{
							m_UIData.m_UIBlockers[i].UIBlockCheck();
						}
						// Released is set when CGame_Controller is updated, and this may cause issues with when we update
						// these items
						if( CGame_Controller.Instance.TouchReleased )
						{						
							// Compares the setting to 10, not a measured drag distance, so only
							// setting it above 10 disables this path.
							if( m_MinDistanceDraggedClick <= 10.0f )
							{
								// 256 is layer mask bit 8.
								if( Physics.Raycast( ray, out hit,1000,256 ) )
								{                   				
									if( hit.collider != null )
									{
										hit.collider.SendMessage( "ProcessGenericClicks", string.Empty, SendMessageOptions.DontRequireReceiver );
									}                   		
								}
							}
							// The release is consumed here so later frames do not reprocess it.
							CGame_Controller.Instance.TouchReleased = false;
						}
					#endregion
					#region 3D Clicks
					if( m_EnableLayerPickingCollision && !m_UIBlockerPressed )
					{
						if( Instance.m_Camera3DComponent != null )
						{
							// 3 << 12 selects layers 12 and 13.
							int iLayerMask = 3 << 12;
							
							bool isHit	= false;
			
							ray			= Instance.m_Camera3DComponent.ScreenPointToRay( CGame_Controller.Instance.m_ClickedPosition[0] );
							
							if( Physics.Raycast( ray, out hit, 1000.0f, iLayerMask ) )
							{                   
								if( hit.collider != null )
								{
									isHit	= true;
								}                   		
							}
							// We need to check if we've hit a wall, and this collider is different from the last.
							// The wall's hit is handed out only when no object on layers 12-13 was picked.
							RaycastHit wallhit;
							if( Physics.Raycast( ray, out wallhit, 1000.0f, 256 ) )
							{                   
								if( wallhit.collider != null )
								{
									hit		= isHit ? hit : wallhit;
									isHit	= true;
									m_LastCollisionPoint = wallhit.point;
								}                   		
							}
							
							if( isHit )
							{
								int process3DClickCount = m_Process3DClicks.Count;
								for( int i = 0; i < process3DClickCount; ++i )
								{
									// SendMessage without DontRequireReceiver logs an error for
									// targets without ProcessClicks; a null entry is skipped.
									if( m_Process3DClicks[i] != null )
									{
										m_Process3DClicks[i].SendMessage("ProcessClicks", hit );
									}
								}
							}
						}
					}
					#endregion
				}
			}
		}
	#endregion
	
	private float m_NewSize		= 1.0f;
	void OnGUI()
	{
		// Render only on Repaint so it draws once per GUI pass rather than per event.
		if( Event.current.type.Equals(EventType.Repaint))
		{
			if( m_pLogging != null )
			{
				m_pLogging.Render();
			}
		}
	}
	
	void OnApplicationQuit()
	{		
	}
	
	/// <summary>
	/// Disables the click timer.
	/// </summary>
	/// <param name="_arguments">Arguments.</param>
	public void DisableClickTimer( string _arguments )
	{
		// Reads a dotted decimal in any locale; throws on text that is not a number.
		m_DisableClickTimer = float.Parse( _arguments, CultureInfo.InvariantCulture );
	}
	
	/// <summary>
	/// The camera planes.
	/// </summary>
	private Plane[]				m_Planes		= null;
	/// <summary>
	/// The orientation.
	/// </summary>
	private ScreenOrientation	m_Orientation;
	/// <summary>
	/// The actual size.
	/// </summary>
	private float 				m_ActualSize 	= 0.0f;
	/// <summary>
	/// The found size.
	/// </summary>
	private bool				m_FoundSize		= false;
	
	/// <summary>
	/// Gets the camera planes.
	/// </summary>
	/// <value>The camera planes.</value>
	public Plane[] CameraPlanes { get { return m_Planes; } }
	/// <summary>
	/// Gets the orientation.
	/// </summary>
	/// <value>The orientation.</value>
	public ScreenOrientation Orientation { get { return m_Orientation; } }
	/// <summary>
	/// Gets the new size.
	/// </summary>
	/// <value>The new size.</value>
	public float NewSize { get { return m_NewSize; } }
	/// <summary>
	/// Gets the actual size.
	/// </summary>
	/// <value>The actual size.</value>
	public float ActualSize { get { return m_ActualSize; } }
	/// <summary>
	/// Gets a value indicating whether this <see cref="Game"/> found screen size.
	/// </summary>
	/// <value><c>true</c> if found screen size; otherwise, <c>false</c>.</value>
	public bool FoundScreenSize { get { return m_FoundSize; } }
	
	/// <summary>
		/// Test to see if the client has a different orientation, and to update the screen size
		/// </summary>
		/// <returns><c>true</c> if changed; otherwise, <c>false</c>.</returns>
		public bool CheckOrientation()
		{	
			if( Instance.m_Camera2DComponent != null )
			{
				m_UIData.m_PixelWidth		= Instance.m_Camera2DComponent.pixelWidth;
				m_UIData.m_PixelHeight		= Instance.m_Camera2DComponent.pixelHeight;
				// Aspect here is height over width, the inverse of Camera.aspect; a zero pixel
				// width gives infinity.
				m_UIData.m_CalculatedApect	= m_UIData.m_PixelHeight / m_UIData.m_PixelWidth;
				
				if( m_UIData.m_ScaleToFitWidth )
				{
					// Fit width: e.g. designed width 1024 on a 768x1024 view gives 1024*1.333/2 =
					// 682.7, so the full designed width stays in view.
					Instance.m_Camera2DComponent.orthographicSize	= (float)Instance.m_UIData.m_DesignedScreenWidth * 
																								 m_UIData.m_CalculatedApect 
																								 /2.0f * m_UIData.m_OrthoSizeScale;
				}
				else
				{
					// Fit height: half the designed height, e.g. 768 gives 384, independent of
					// screen shape.
					Instance.m_Camera2DComponent.orthographicSize = (float)Instance.m_UIData.m_DesignedScreenHeight / 
																					2.0f * m_UIData.m_OrthoSizeScale;
				}
				
				int iExtraCamerasCount = m_Extra2DCameras.Count;
				for( int i = 0; i < iExtraCamerasCount; ++i )
				{
					// The main size already holds the scale, so extra cameras match the main camera.
					m_Extra2DCameras[i].orthographicSize = Instance.m_Camera2DComponent.orthographicSize;
				}
				
			
				Instance.m_UIData.m_CameraHeight= 2.0f * Instance.m_Camera2DComponent.orthographicSize;
				Instance.m_UIData.m_CameraWidth	= Instance.m_UIData.m_CameraHeight * Instance.m_Camera2DComponent.aspect;
		
				m_UIData.m_OrthographicSize	= Instance.m_Camera2DComponent.orthographicSize;
			}
			// Always returns true, whether or not anything changed.
			return true;
		}	
}
