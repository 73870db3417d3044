// Stand-in for the mobile ad service SDK, written for this project so the game compiles and
// runs without it. No ad network is contacted: ads "load" at once, and showing one logs a line.

using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A banner ad of a preset size at a preset place on the screen. Show, Hide and Destroy only
    /// log a line.
    /// </summary>
    public class BannerView
    {
        private readonly string m_AdUnitId;
        private readonly AdSize m_AdSize;
        private readonly AdPosition m_Position;

        /// <summary>
        /// Raised by LoadAd when the ad unit id is not empty.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        /// Raised by LoadAd when the ad unit id is null or empty.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Makes a banner for the given ad unit id; nothing is loaded until LoadAd.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            m_AdUnitId = adUnitId;
            m_AdSize = adSize;
            m_Position = position;
        }

        /// <summary>
        /// Loads at once: raises OnAdLoaded, or OnAdFailedToLoad if the ad unit id given to the
        /// constructor is null or empty.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            if (string.IsNullOrEmpty(m_AdUnitId))
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs("empty ad unit id"));
                return;
            }
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Logs that the banner is shown.
        /// </summary>
        public void Show()
        {
            global::UnityEngine.Debug.Log("[Ad stand-in] banner shown: " + m_AdUnitId + " (" + m_AdSize + ", " + m_Position + ")");
        }

        /// <summary>
        /// Logs that the banner is hidden.
        /// </summary>
        public void Hide()
        {
            global::UnityEngine.Debug.Log("[Ad stand-in] banner hidden: " + m_AdUnitId);
        }

        /// <summary>
        /// Logs that the banner is destroyed.
        /// </summary>
        public void Destroy()
        {
            global::UnityEngine.Debug.Log("[Ad stand-in] banner destroyed: " + m_AdUnitId);
        }
    }
}
