using System;
using System.IO;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>CGoogleAds on the ad stand-in, which tells what it shows only in its log, so the tests read the log.</summary>
	public class AdsTests : EngineTest, IDisposable
	{
		private readonly StringWriter m_Log = new StringWriter();
		private readonly TextWriter m_Console = Console.Out;

		public AdsTests() { Console.SetOut(m_Log); }

		public new void Dispose()
		{
			Console.SetOut(m_Console);
			base.Dispose();
		}

		private int Logged(string _text) { return m_Log.ToString().Split(_text).Length - 1; }

		/// <summary>A scene holding CGoogleAds (showing every third request), run for a second.</summary>
		private CGoogleAds Ads(string _androidID, string _iosID = "", CGoogleAds.CVideoDetails _video = null)
		{
			GameObject root = Make("Scene");
			root.SetActive(false);
			CGoogleAds ads = Make("Ads", root).AddComponent<CGoogleAds>();
			ads.m_BannerDetails.m_AndroidAppID = "banner";
			ads.m_FullscreenDetails.m_AndroidAppID = _androidID;
			ads.m_FullscreenDetails.m_IOSAppID = _iosID;
			ads.m_FullscreenDetails.m_ShowEvery = 3;
			ads.m_VideoDetails = _video ?? new CGoogleAds.CVideoDetails();
			root.SetActive(true);
			Engine.Frame();
			Assert.False(ads.isFullscreenLoaded());
			Engine.Run(1.1f);
			return ads;
		}

		[Fact]
		public void BannerInterstitialEveryThirdRequestAndRewardedVideo()
		{
			GameObject reward = Make("Reward");
			reward.SetActive(false);
			GameObject closed = Make("Closed");
			closed.SetActive(false);
			CGoogleAds.CVideoDetails video = new CGoogleAds.CVideoDetails();
			video.m_AndroidAppID = "video";
			video.m_OnWatchedMessages.Add(Message(reward.AddComponent<CBaseUIComponent>(), string.Empty, string.Empty, _ObjectFunction.Enable));
			video.m_OnClosedMessages.Add(Message(closed.AddComponent<CBaseUIComponent>(), string.Empty, string.Empty, _ObjectFunction.Enable));
			CGoogleAds ads = Ads("full", _video: video);

			Assert.Equal(1, Logged("[Ad stand-in] banner shown: banner"));
			Assert.True(ads.isFullscreenLoaded());
			InterstitialAd shown = (InterstitialAd)typeof(CGoogleAds).GetField("m_Interstitial", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ads);
			ads.ShowFullscreen(string.Empty);
			ads.ShowFullscreen(string.Empty);
			Assert.Equal(0, Logged("interstitial shown"));
			Assert.Equal("2", PlayerPrefs.GetString("fullscreenCounter"));
			ads.ShowFullscreen(string.Empty);
			Assert.Equal(1, Logged("[Ad stand-in] interstitial shown: full"));
			Assert.Equal("0", PlayerPrefs.GetString("fullscreenCounter"));
			Assert.False(ads.isFullscreenLoaded());

			// The next one is requested two seconds after one closes, and the closed one is destroyed: showing it again reaches none of the handlers.
			Engine.Run(2.1f);
			shown.LoadAd(null);
			shown.Show();
			Assert.True(ads.isFullscreenLoaded());
			ads.ForceShowFullscreen(string.Empty);
			Assert.Equal(3, Logged("interstitial shown"));

			ads.ShowVideo(string.Empty);
			Assert.Equal(1, Logged("[Ad stand-in] rewarded video shown: video"));
			Assert.True(reward.activeSelf);
			Assert.True(closed.activeSelf);

			ads.EnableAds(false);
			Assert.Equal(1, Logged("[Ad stand-in] banner hidden: banner"));
		}

		[Fact]
		public void RequestCounterCarriesAcrossRestarts()
		{
			CGoogleAds ads = Ads("full");
			ads.ShowFullscreen(string.Empty);
			ads.ShowFullscreen(string.Empty);
			Engine.Reset();
			Ads("full").ShowFullscreen(string.Empty);
			Assert.Equal(1, Logged("interstitial shown"));

			// After a show the count starts again, in the next run too.
			Engine.Reset();
			ads = Ads("full");
			ads.ShowFullscreen(string.Empty);
			ads.ShowFullscreen(string.Empty);
			Assert.Equal(1, Logged("interstitial shown"));
		}

		[Fact]
		public void FailedInterstitialLoadIsRetried()
		{
			// Only the iOS id is set; this build is not for iOS, so the empty Android id is used and the load fails.
			CGoogleAds ads = Ads(string.Empty, "ios-full");
			Assert.Equal(1, Logged("interstitial failed to load"));
			Engine.Run(2.1f);
			Assert.Equal(2, Logged("interstitial failed to load"));
			ads.ForceShowFullscreen(string.Empty);
			Assert.Equal(0, Logged("interstitial shown"));
		}
	}
}
