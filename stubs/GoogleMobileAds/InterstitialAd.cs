// Stand-in for the mobile ad service SDK, written for this project so the game compiles and
// runs without it. No ad network is contacted: ads "load" at once, and showing one logs a line.

using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A full-screen ad for one ad unit id. It loads at once, and each load can be shown once.
    /// </summary>
    public class InterstitialAd
    {
        private readonly string m_AdUnitId;
        private bool m_Loaded;

        /// <summary>
        /// Raised by LoadAd when the ad unit id is not empty.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        /// Raised by LoadAd when the ad unit id is null or empty.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Raised by Show, first.
        /// </summary>
        public event EventHandler<EventArgs> OnAdOpening;

        /// <summary>
        /// Raised by Show, last.
        /// </summary>
        public event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        /// Never raised, since nothing is clicked here, so handlers are not kept.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLeavingApplication
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Makes an interstitial for the given ad unit id; nothing is loaded until LoadAd.
        /// </summary>
        public InterstitialAd(string adUnitId)
        {
            m_AdUnitId = adUnitId;
        }

        /// <summary>
        /// Loads at once: raises OnAdLoaded, or OnAdFailedToLoad if the ad unit id is null or
        /// empty.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            if (string.IsNullOrEmpty(m_AdUnitId))
            {
                m_Loaded = false;
                global::UnityEngine.Debug.Log("[Ad stand-in] interstitial failed to load: empty ad unit id");
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs("empty ad unit id"));
                return;
            }
            m_Loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// True after a successful LoadAd until Show.
        /// </summary>
        public bool IsLoaded()
        {
            return m_Loaded;
        }

        /// <summary>
        /// Logs a line, raises OnAdOpening then OnAdClosed, and leaves the ad not loaded. With no
        /// ad loaded it only logs that there is nothing to show.
        /// </summary>
        public void Show()
        {
            if (!m_Loaded)
            {
                global::UnityEngine.Debug.Log("[Ad stand-in] interstitial not loaded, nothing shown: " + m_AdUnitId);
                return;
            }
            m_Loaded = false;
            global::UnityEngine.Debug.Log("[Ad stand-in] interstitial shown: " + m_AdUnitId);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Releases the ad: it is no longer loaded and its handlers are dropped.
        /// </summary>
        public void Destroy()
        {
            m_Loaded = false;
            OnAdLoaded = null;
            OnAdFailedToLoad = null;
            OnAdOpening = null;
            OnAdClosed = null;
        }
    }
}
