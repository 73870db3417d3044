// Stand-in for the mobile ad service SDK, written for this project so the game compiles and
// runs without it. No ad network is contacted: ads "load" at once, and showing one logs a line.

using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The one rewarded video ad, reached through <see cref="Instance"/>. It loads at once, and
    /// each load can be shown once; showing always gives the reward.
    /// </summary>
    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd s_Instance = new RewardBasedVideoAd();

        private bool m_Loaded;
        private string m_AdUnitId;

        /// <summary>
        /// The one rewarded video ad.
        /// </summary>
        public static RewardBasedVideoAd Instance
        {
            get
            {
                return s_Instance;
            }
        }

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
        /// Raised by Show, after OnAdOpening.
        /// </summary>
        public event EventHandler<EventArgs> OnAdStarted;

        /// <summary>
        /// Raised by Show, after OnAdStarted, with 1 "coins".
        /// </summary>
        public event EventHandler<Reward> OnAdRewarded;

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

        private RewardBasedVideoAd()
        {
        }

        /// <summary>
        /// Loads at once for the given ad unit id: raises OnAdLoaded, or OnAdFailedToLoad if the
        /// id is null or empty.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            m_AdUnitId = adUnitId;
            if (string.IsNullOrEmpty(adUnitId))
            {
                m_Loaded = false;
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
        /// Logs a line, raises OnAdOpening, OnAdStarted, OnAdRewarded and OnAdClosed in that
        /// order, and leaves the ad not loaded unless a handler loads it again. With no ad loaded
        /// it only logs that there is nothing to show.
        /// </summary>
        public void Show()
        {
            if (!m_Loaded)
            {
                global::UnityEngine.Debug.Log("[Ad stand-in] rewarded video not loaded, nothing shown: " + m_AdUnitId);
                return;
            }
            m_Loaded = false;
            global::UnityEngine.Debug.Log("[Ad stand-in] rewarded video shown: " + m_AdUnitId);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward("coins", 1));
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
