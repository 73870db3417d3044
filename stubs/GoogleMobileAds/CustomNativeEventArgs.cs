// Stand-in for the mobile ad service SDK, written for this project so the game compiles and
// runs without it. No ad network is contacted: ads "load" at once, and showing one logs a line.

using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Sent when a custom native template ad loads. Only named by
    /// GoogleMobileAds.Common.IAdLoaderClient, so it carries nothing here.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
    }
}
