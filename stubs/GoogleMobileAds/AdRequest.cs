// Stand-in for the mobile ad service SDK, written for this project so the game compiles and
// runs without it. No ad network is contacted: ads "load" at once, and showing one logs a line.

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A request for an ad. It carries no targeting here; make one with
    /// <c>new AdRequest.Builder().Build()</c>.
    /// </summary>
    public class AdRequest
    {
        private AdRequest()
        {
        }

        /// <summary>
        /// Makes an <see cref="AdRequest"/>.
        /// </summary>
        public class Builder
        {
            /// <summary>
            /// Returns a new request.
            /// </summary>
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
