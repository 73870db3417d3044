// Stand-in for the mobile ad service SDK, written for this project so the game compiles and
// runs without it. No ad network is contacted: ads "load" at once, and showing one logs a line.

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The size of a banner. Only the preset sizes below exist; the stand-in uses them for
    /// logging only.
    /// </summary>
    public class AdSize
    {
        /// <summary>320 x 50.</summary>
        public static readonly AdSize Banner = new AdSize("Banner 320x50");

        /// <summary>300 x 250.</summary>
        public static readonly AdSize MediumRectangle = new AdSize("MediumRectangle 300x250");

        /// <summary>468 x 60, the full banner.</summary>
        public static readonly AdSize IABBanner = new AdSize("IABBanner 468x60");

        /// <summary>728 x 90.</summary>
        public static readonly AdSize Leaderboard = new AdSize("Leaderboard 728x90");

        /// <summary>The full screen width, with a height chosen to suit the device.</summary>
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        private readonly string m_Name;

        private AdSize(string name)
        {
            m_Name = name;
        }

        /// <summary>
        /// The size's name and dimensions, e.g. "Banner 320x50".
        /// </summary>
        public override string ToString()
        {
            return m_Name;
        }
    }
}
