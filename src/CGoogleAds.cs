using UnityEngine;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using static ComponentMessenger;

public class CGoogleAds : MonoBehaviour
{
	#region Public Members
	[Serializable]
	public class CSignInDetails
	{
		public Gender		m_Gender;
		public bool			m_ChildDirectedTreatment = false;
		public string		m_Keyword = string.Empty;
	}

	[Serializable]
	public class CBannerDetails
	{
		public enum _Location
		{
			Top,
			TopLeft,
			TopRight,
			Bottom,
			BottomLeft,
			BottomRight
		}

		public enum _Type
		{
			Banner,
			MediumRectangle,
			FullBanner,
			Leaderboard,
			SmartBanner
		}

		public _Location m_Location;

		public bool      m_Enabled 			= true;
		public string 	 m_AndroidAppID 	= string.Empty;
		public string 	 m_IOSAppID 		= string.Empty;

		public _Type	 m_Type				= _Type.SmartBanner;
		public float	 m_TimeTillAppear 	= -1.0f;
	}

	[Serializable]
	public class CFullscreenDetails
	{
		public int		 m_StartCounter 	= 0;
		public bool      m_Enabled 			= true;
		public string 	 m_AndroidAppID 	= string.Empty;
		public string 	 m_IOSAppID 		= string.Empty;

		public int		 m_ShowEvery 		= 5;
	}

	[Serializable]
	public class CVideoDetails
	{
		public bool      m_Enabled 			= true;
		public string 	 m_AndroidAppID 	= string.Empty;
		public string 	 m_IOSAppID 		= string.Empty;

		public List<MessageData> m_OnClosedMessages = new List<MessageData>();
		public List<MessageData> m_OnWatchedMessages = new List<MessageData>();
	}
	#endregion

	#region Public Variables/Methods
	private static CGoogleAds m_Instance = null;
	public static CGoogleAds Instance
	{
		get
		{
			return m_Instance;
		}
	}

	public bool m_EnableAds = true;

	public CBannerDetails	m_BannerDetails 	= new CBannerDetails();
	public CFullscreenDetails m_FullscreenDetails 	= new CFullscreenDetails();
	public CVideoDetails 	 m_VideoDetails 	= new CVideoDetails();
	public CSignInDetails	 m_SignInDetails	= new CSignInDetails();
	#endregion


	#region Private Variables/Methods
	private bool			m_Initialised 	= false;

	// Ads
	private InterstitialAd	m_Interstitial;
	private BannerView		m_BannerView;
	private RewardBasedVideoAd m_RewardedVideo;

	// Timer
	private float 			m_RequestAdTimer = 0.0f;
	private string			m_InternalFullScreenAppID = string.Empty;
	#endregion

	#region Unity Methods
	void Start()
	{
		m_Instance = this;
		m_BannerView = null;
		m_Interstitial = null;
		m_RewardedVideo = null;
	}

	void FixedUpdate()
	{
		// Runs once, after Start has set the instance, and waits until ads are enabled; disabling
		// ads before then delays all ad setup.
		if (m_Initialised == false && m_EnableAds) 
		{
			if( PlayerPrefs.HasKey( "fullscreenCounter" ) )
			{
				string savedData = PlayerPrefs.GetString( "fullscreenCounter" );
				// Int32.Parse throws if the saved string is not a plain integer, which stops the
				// rest of initialisation for this frame and retries it every fixed step.
				m_FullscreenDetails.m_StartCounter = System.Int32.Parse( savedData );
			}
			else
			{
				// First run only: seeds the saved counter from the inspector value so later
				// sessions continue from it.
				PlayerPrefs.SetString( "fullscreenCounter",  m_FullscreenDetails.m_StartCounter.ToString() );
				PlayerPrefs.Save();
			}

			m_BannerView = null;
			if(m_BannerDetails.m_Enabled)
			{
				if(m_BannerDetails.m_AndroidAppID.Length > 0 || m_BannerDetails.m_IOSAppID.Length > 0)
				{
					string adUnitId = PlatformID( m_BannerDetails.m_AndroidAppID, m_BannerDetails.m_IOSAppID );

					Util.Log(this, "[ Initialised Google Banner Ads ]");

					AdSize adSize = AdSize.SmartBanner;
					if(m_BannerDetails.m_Type == CBannerDetails._Type.Banner)
					{
						adSize = AdSize.Banner;
					}
					else if(m_BannerDetails.m_Type == CBannerDetails._Type.MediumRectangle)
					{
						adSize = AdSize.MediumRectangle;
					}
					else if(m_BannerDetails.m_Type == CBannerDetails._Type.FullBanner)
					{
						adSize = AdSize.IABBanner;
					}
					else if(m_BannerDetails.m_Type == CBannerDetails._Type.Leaderboard)
					{
						adSize = AdSize.Leaderboard;
					}
					else if(m_BannerDetails.m_Type == CBannerDetails._Type.SmartBanner)
					{
						adSize = AdSize.SmartBanner;
					}

					// Top is the fallback if the location enum gains a value with no case here.
					AdPosition adPos = AdPosition.Top;
					switch(m_BannerDetails.m_Location)
					{
					case CBannerDetails._Location.Top:
						adPos = AdPosition.Top;
						break;
					case CBannerDetails._Location.TopLeft:
						adPos = AdPosition.TopLeft;
						break;
					case CBannerDetails._Location.TopRight:
						adPos = AdPosition.TopRight;
						break;
					case CBannerDetails._Location.Bottom:
						adPos = AdPosition.Bottom;
						break;
					case CBannerDetails._Location.BottomLeft:
						adPos = AdPosition.BottomLeft;
						break;
					case CBannerDetails._Location.BottomRight:
						adPos = AdPosition.BottomRight;
						break;
					}

					m_BannerView = new BannerView( adUnitId, adSize, adPos);
					if (m_BannerView != null) 
					{
						m_BannerView.OnAdLoaded += HandleBannerLoaded;

						// Create an empty ad request.
						AdRequest request = new AdRequest.Builder().Build();

						// Load the banner with the request.
						m_BannerView.LoadAd(request);
					}
				}
			}

			if( m_FullscreenDetails.m_Enabled && m_Interstitial == null )
			{
				if(m_FullscreenDetails.m_AndroidAppID.Length > 0 || m_FullscreenDetails.m_IOSAppID.Length > 0)
				{
					m_InternalFullScreenAppID = PlatformID( m_FullscreenDetails.m_AndroidAppID, m_FullscreenDetails.m_IOSAppID );
					Util.Log(this, "[ Initialised Google Fullscreen Ad ]");

					// The interstitial is not built here; the timer below creates and requests it
					// about one second later.
					m_RequestAdTimer = 1.0f;
				}
			}

			if(m_VideoDetails.m_Enabled && m_RewardedVideo == null)
			{
				if(m_VideoDetails.m_AndroidAppID.Length > 0 || m_VideoDetails.m_IOSAppID.Length > 0)
				{
					Util.Log(this, "[ Initialising Google Reward Video ]");
					m_RewardedVideo = RewardBasedVideoAd.Instance;
					m_RewardedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
					m_RewardedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
					m_RewardedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
					m_RewardedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
					m_RewardedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
					m_RewardedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
					m_RewardedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
					RequestVideoAd();
				}
			}

			m_Initialised = true;
		}

		// Request another ad
		if(m_RequestAdTimer > 0.0f)
		{
			m_RequestAdTimer -= Time.deltaTime;
			if( m_RequestAdTimer <= 0.0f )
			{
				// Reset to exactly zero so an overshoot below zero does not leave the timer
				// negative, and before the request so a retry set by a failed load is kept.
				m_RequestAdTimer = 0.0f;
				CreateAndRequest();
			}
		}
	}

	// Build New Ad
	void CreateAndRequest()
	{
		if (m_Interstitial != null) 
		{
			// The old instance is destroyed with its handlers before a new one is built.
			m_Interstitial.Destroy();
			m_Interstitial = null;
		}
		// Initialize an InterstitialAd.
		m_Interstitial = new InterstitialAd( m_InternalFullScreenAppID );
		
		// Called when an ad request has successfully loaded.
		m_Interstitial.OnAdLoaded += HandleInterstitialLoaded;
		// Called when an ad request failed to load.
		m_Interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
		// Called when an ad is shown.
		m_Interstitial.OnAdOpening += HandleInterstitialOpened;
		// Called when the ad is closed.
		m_Interstitial.OnAdClosed += HandleInterstitialClosed;
		// Called when the ad click caused the user to leave the application.
		m_Interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the interstitial with the request.
		m_Interstitial.LoadAd(request);
	}
	#endregion

	#region Public Methods
	public void EnableAds(bool _value) 
	{ 
		m_EnableAds = _value; 
		if (!m_EnableAds) 
		{
			HideAll();
		}
	}
	
	public void HideAll() 
	{
		if (m_BannerView != null) 
		{
			m_BannerView.Hide();
		}
		if (m_Interstitial != null) 
		{
		}
		if (m_RewardedVideo != null) 
		{
		}
	}

	public bool isFullscreenLoaded()
	{
		return m_Interstitial != null && m_Interstitial.IsLoaded();
	}

	/// <summary>
	/// Shows immediately, ignoring and not touching the request counter.
	/// </summary>
	public void ForceShowFullscreen( string _arguments )
	{
		if(m_EnableAds)
		{
			if( m_Interstitial != null && m_Interstitial.IsLoaded() )
			{
				m_Interstitial.Show();
			}
			else
			{
				if( m_Interstitial == null ) { Util.Log(this, " [ Error m_Interstitial = null ]"); };
				if ( m_Interstitial != null && !m_Interstitial.IsLoaded() ) { Util.Log(this, " [ Error m_Interstitial not loaded ]"); };
			}
		}
	}

	/// <summary>
	/// Counts a request only when an ad is loaded. With m_ShowEvery 5 and a saved count of 3, the
	/// 5th call across sessions shows the ad and resets to 0.
	/// </summary>
	public void ShowFullscreen( string _arguments )
	{
		if(m_EnableAds && m_Interstitial != null && m_Interstitial.IsLoaded())
		{
			m_FullscreenDetails.m_StartCounter ++;
			
			if(m_FullscreenDetails.m_StartCounter >= m_FullscreenDetails.m_ShowEvery)
			{
				m_Interstitial.Show();
				m_FullscreenDetails.m_StartCounter = 0;
			}
			
			PlayerPrefs.SetString( "fullscreenCounter",  m_FullscreenDetails.m_StartCounter.ToString() );
			PlayerPrefs.Save();
		}
	}

	public void ShowVideo(string _arguments)
	{
		if(m_EnableAds && m_RewardedVideo != null)
		{
			if(m_RewardedVideo.IsLoaded())
			{
				Util.Log(this, "[ Showing Video Ad ]");
				m_RewardedVideo.Show();
				// Loads the next video right after Show so one is ready for the following request.
				RequestVideoAd();
			}
			else
			{
				Util.Log(this, "[ Reward based video Ad is not ready yet ]");
				RequestVideoAd();
			}
		}
	}

	public void RequestNewAd()
	{ 
		Util.Log(this, "[ Requesting Interstitial Ad ]");
		// Overwrites any pending countdown, so repeated calls keep pushing the request two seconds
		// out.
		m_RequestAdTimer = 2.0f;
	}
	
	void RequestVideoAd()
	{ 
		Util.Log(this, "[ Requesting Video Ad ]");
		if(m_VideoDetails.m_AndroidAppID.Length > 0 || m_VideoDetails.m_IOSAppID.Length > 0)
		{
			string adUnitId = PlatformID( m_VideoDetails.m_AndroidAppID, m_VideoDetails.m_IOSAppID );
			
			// Create an empty ad request.
			AdRequest request = new AdRequest.Builder().Build();
			
			// Load the video with the request.
			m_RewardedVideo.LoadAd(request, adUnitId);
		}
	}
	#endregion

	
	#region Private Methods
	/// <summary>
	/// The ad unit id of the platform the game is built for: the iOS id on iOS, else the Android id.
	/// </summary>
	string PlatformID( string _androidID, string _iosID )
	{
#if UNITY_IOS
		return _iosID;
#else
		return _androidID;
#endif
	}

	#region Banner Callback handlers
	public void HandleBannerLoaded(object _sender, EventArgs _args)
	{
		// A banner that loads while ads are disabled stays hidden.
		if( m_EnableAds && m_BannerView != null )
		{
			Util.Log(this, "[ Show Google Banner Ad ]");
			m_BannerView.Show();
		}
	}
	#endregion
	
	#region Interstitial Callback handlers
	public void HandleInterstitialLoaded( object _sender, EventArgs _args)
	{
	}
	
	public void HandleInterstitialFailedToLoad( object _sender, AdFailedToLoadEventArgs _args)
	{
		// Destroys the failed ad so isFullscreenLoaded returns false until the retry in two seconds
		// builds a new one.
		m_Interstitial.Destroy();
		m_Interstitial = null;
		m_RequestAdTimer = 2.0f;
	}
	
	public void HandleInterstitialOpened( object _sender, EventArgs _args)
	{
	}
	
	void HandleInterstitialClosing( object _sender, EventArgs _args)
	{
		m_Interstitial = null;
		m_RequestAdTimer = 2.0f;
	}
	
	public void HandleInterstitialClosed( object _sender, EventArgs _args)
	{
		// An interstitial shows once, so it is destroyed; the next one is built after a two-second delay.
		m_Interstitial.Destroy();
		m_Interstitial = null;
		m_RequestAdTimer = 2.0f;
	}
	
	public void HandleInterstitialLeftApplication( object _sender, EventArgs _args)
	{
	}
	#endregion
	
	#region Reward-based video callback handlers.
	public void HandleRewardBasedVideoLoaded(object _sender, EventArgs _args) 
	{
		Util.Log(this, "[ Video Loaded ]");
	}

	public void HandleRewardBasedVideoFailedToLoad(object _sender, AdFailedToLoadEventArgs _args) 
	{
		Util.Log(this, " [ Video Failed ] " + _args.Message.ToString() );
	}

	public void HandleRewardBasedVideoOpened(object _sender, EventArgs _args) 
	{
		Util.Log(this, "[ Video Opened ]");
	}

	public void HandleRewardBasedVideoStarted(object _sender, EventArgs _args) 
	{
		Util.Log(this, "[ Video Started ]");
	}
	
	public void HandleRewardBasedVideoClosed(object _sender, EventArgs _args) 
	{
		Util.Log(this, "[ Video Closed ]");
		Util.ProcessMessages( ref m_VideoDetails.m_OnClosedMessages );
		// Closing always requests the next video, whether or not the reward fired.
		RequestVideoAd();
	}
	
	public void HandleRewardBasedVideoRewarded(object _sender, Reward _args) 
	{
		Util.Log(this, "[ Video Watched ]");
		// The watched messages run only on the reward event; the closed messages run on every close.
		Util.ProcessMessages( ref m_VideoDetails.m_OnWatchedMessages );
	}
	
	public void HandleRewardBasedVideoLeftApplication(object _sender, EventArgs _args) 
	{
		Util.Log(this, "[ Video Left Application ]");
	}
	#endregion
	#endregion
}
