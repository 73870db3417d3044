// Stand-in for the mobile ad service SDK, written for this project so the game compiles and
// runs without it. No ad network is contacted: ads "load" at once, and showing one logs a line.

using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Sent with OnAdFailedToLoad; <see cref="Message"/> says why the ad did not load.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Makes the arguments with the given reason.
        /// </summary>
        public AdFailedToLoadEventArgs(string message)
        {
            Message = message;
        }

        /// <summary>
        /// Why the ad did not load, e.g. "empty ad unit id".
        /// </summary>
        public string Message { get; }
    }
}
