// Stand-in for the mobile ad service SDK, written for this project so the game compiles and
// runs without it. No ad network is contacted: ads "load" at once, and showing one logs a line.

using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// What the player earned by watching a rewarded video; sent with OnAdRewarded.
    /// </summary>
    public class Reward : EventArgs
    {
        /// <summary>
        /// Makes a reward of the given type and amount.
        /// </summary>
        public Reward(string type, double amount)
        {
            Type = type;
            Amount = amount;
        }

        /// <summary>
        /// The kind of reward; the stand-in always gives "coins".
        /// </summary>
        public string Type { get; }

        /// <summary>
        /// How much of it; the stand-in always gives 1.
        /// </summary>
        public double Amount { get; }
    }
}
