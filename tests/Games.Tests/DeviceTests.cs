/*
 * Tests CVibrate, CShareApp and CNetworkTest by sending them messages as the scene would, then
 * checking the call strings the engine records in Engine.DeviceCalls or the requests a local
 * server counts. Each builder sets up components under an inactive root and activates it last, so
 * every component starts with its settings already in place. The vibrate and share builders then
 * run one frame and clear DeviceCalls, so a test sees only the calls its own messages cause. The
 * network tests instead poll frames in real time until CNetworkTest's answer changes.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>Job 27: CVibrate and CShareApp on the Android stand-in, CNetworkTest polling a local server.</summary>
	public class DeviceTests : EngineTest
	{
		/// <summary>
		/// Prefix of every call recorded on the vibrator service object, so each expected vibrate
		/// or cancel call is this text plus the method.
		/// </summary>
		private const string Vibrator = "currentActivity.getSystemService()";

		/// <summary>
		/// The patterns are added before the root is activated, so the component has them when it
		/// starts. Each m_Repeat value appears unchanged as the second argument of the recorded
		/// vibrate call.
		/// </summary>
		private CVibrate MakeVibrate()
		{
			GameObject root = Make("Scene");
			root.SetActive(false);
			CVibrate vibrate = Make("Vibrate", root).AddComponent<CVibrate>();
			vibrate.m_Patterns.Add(new CVibrate.CPattern { m_Name = "Pulses", m_Pattern = "0,50", m_Repeat = -1 });
			vibrate.m_Patterns.Add(new CVibrate.CPattern { m_Name = "Pulse", m_Pattern = "0,100,50,100", m_Repeat = 2 });
			root.SetActive(true);
			Engine.Frame();
			return vibrate;
		}

		[Fact]
		public void VibrateMessagesReachTheVibrator()
		{
			CVibrate vibrate = MakeVibrate();
			// Starting the component records three calls, in this order: the player class, its
			// current activity and the vibrator service. Clearing afterwards leaves only the calls
			// that the messages cause.
			Assert.Equal(new[]
			{
				"class com.unity3d.player.UnityPlayer",
				"com.unity3d.player.UnityPlayer.currentActivity",
				"currentActivity.getSystemService(vibrator)",
			}, Engine.DeviceCalls);
			Engine.DeviceCalls.Clear();

			// A Vibrate message with no argument records vibrate() and one with "250" records
			// vibrate(250). "PULSE" finds the pattern named "Pulse", so pattern names match
			// regardless of case.
			Message(vibrate, "Vibrate").Send(null);
			Message(vibrate, "Vibrate", "250").Send(null);
			Message(vibrate, "VibratePattern", "PULSE").Send(null);
			// Cancel is static and is called directly, yet it reaches the same vibrator that the
			// messages use.
			CVibrate.Cancel();

			Assert.Equal(new[]
			{
				Vibrator + ".vibrate()",
				Vibrator + ".vibrate(250)",
				Vibrator + ".vibrate([0,100,50,100], 2)",
				Vibrator + ".cancel()",
			}, Engine.DeviceCalls);
		}

		[Fact]
		public void VibrateOffRefusesVibrationAndUnknownPatternsSendNothing()
		{
			CVibrate vibrate = MakeVibrate();
			Engine.DeviceCalls.Clear();

			// An EnableVibrate argument of "0" makes both the plain vibrate and a known pattern
			// record nothing.
			Message(vibrate, "EnableVibrate", "0").Send(null);
			Message(vibrate, "Vibrate", "250").Send(null);
			Message(vibrate, "VibratePattern", "pulse").Send(null);
			Assert.Empty(Engine.DeviceCalls);

			Message(vibrate, "EnableVibrate", "1").Send(null);
			// "puls" is the start of both pattern names but matches neither, so a name must match
			// whole. "pulses" then picks only the first pattern, with its repeat of -1.
			Message(vibrate, "VibratePattern", "puls").Send(null);
			Assert.Empty(Engine.DeviceCalls);
			Message(vibrate, "VibratePattern", "pulses").Send(null);
			Assert.Equal(new[] { Vibrator + ".vibrate([0,50], -1)" }, Engine.DeviceCalls);
		}

		/// <summary>
		/// The system language is set before the build so that the share component sees it when it
		/// starts. With _entries, an Android entry holding a French locale entry and an iOS entry
		/// are added.
		/// </summary>
		private CShareApp MakeShare(SystemLanguage _language, bool _entries)
		{
			Application.systemLanguage = _language;
			GameObject root = Make("Scene");
			root.SetActive(false);
			Make("Analytics", root).AddComponent<CAnalytics>();
			Make("Localization", root).AddComponent<CLocalization>();
			CShareApp share = Make("Share", root).AddComponent<CShareApp>();
			share.m_DefaultSubject = "Balls";
			share.m_DefaultMessage = "Draw balls";
			share.m_DefaultLink = "http://default";
			if (_entries)
			{
				share.m_LocaleShareData.Add(new CDeviceShareData { m_DeviceType = enums._DeviceType.Android, subject = "Android balls", message = "Draw", link = "http://android" });
				share.m_LocaleShareData[0].m_LocaleShareData.Add(new CLocaleShareData { m_Language = SystemLanguage.French, m_Subject = "Boules", m_Message = "Tirez", m_Link = "http://fr" });
				share.m_LocaleShareData.Add(new CDeviceShareData { m_DeviceType = enums._DeviceType.iOS, subject = "iOS balls", message = "Tap", link = "http://ios" });
			}
			root.SetActive(true);
			Engine.Frame();
			Engine.DeviceCalls.Clear();
			return share;
		}

		[Fact]
		public void ShareLinkStartsTheSendIntent()
		{
			CShareApp share = MakeShare(SystemLanguage.English, false);

			Message(share, "ShareLink").Send(null);

			// With no device entries, the default subject is used, and the extra text is the
			// default message and link joined by one space. One analytics event comes first, then
			// the intent is built and started on the current activity.
			Assert.Equal(new[]
			{
				"Analytics.CustomEvent(shareapp, shareapppressed=1)",
				"class android.content.Intent",
				"new android.content.Intent()",
				"android.content.Intent.ACTION_SEND",
				"android.content.Intent.setAction(ACTION_SEND)",
				"android.content.Intent.setType(text/plain)",
				"android.content.Intent.EXTRA_SUBJECT",
				"android.content.Intent.putExtra(EXTRA_SUBJECT, Balls)",
				"android.content.Intent.EXTRA_TEXT",
				"android.content.Intent.putExtra(EXTRA_TEXT, Draw balls http://default)",
				"class com.unity3d.player.UnityPlayer",
				"com.unity3d.player.UnityPlayer.currentActivity",
				"currentActivity.startActivity(android.content.Intent)",
			}, Engine.DeviceCalls);
		}

		/// <summary>
		/// English has no locale entry, so the Android entry's own subject, message and link are
		/// used. French matches the nested locale entry, which replaces all three. The iOS entry's
		/// text never appears.
		/// </summary>
		[Theory]
		[InlineData(SystemLanguage.English, "Android balls", "Draw http://android")]
		[InlineData(SystemLanguage.French, "Boules", "Tirez http://fr")]
		public void ShareLinkUsesTheAndroidEntryAndTheCurrentLanguage(SystemLanguage _language, string _subject, string _text)
		{
			CShareApp share = MakeShare(_language, true);

			Message(share, "ShareLink").Send(null);

			Assert.Equal(new[]
			{
				"android.content.Intent.putExtra(EXTRA_SUBJECT, " + _subject + ")",
				"android.content.Intent.putExtra(EXTRA_TEXT, " + _text + ")",
			}, Engine.DeviceCalls.Where(c => c.StartsWith("android.content.Intent.putExtra")));
		}

		/// <summary>An HTTP server on 127.0.0.1 answering each connection "ok"; counts the requests.</summary>
		private sealed class LocalServer : IDisposable
		{
			/// <summary>
			/// Port 0 lets the system choose a free loopback port, and Url reads it back after
			/// Start.
			/// </summary>
			private readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
			/// <summary>
			/// Written by the serving task through Interlocked and read by the test thread.
			/// </summary>
			public int m_Requests;
			public string Url { get { return "http://127.0.0.1:" + ((IPEndPoint)m_Listener.LocalEndpoint).Port + "/"; } }
			/// <summary>
			/// Serving runs on a thread-pool task, and the listener is already started when the
			/// constructor returns.
			/// </summary>
			public LocalServer() { m_Listener.Start(); Task.Run(Serve); }
			public void Dispose() { m_Listener.Stop(); }

			private async Task Serve()
			{
				// Content-Length 2 matches the body "ok", and Connection: close tells the client
				// that the socket ends after this answer.
				byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
				// Stopping the listener makes the pending accept throw, which ends the loop and
				// the task quietly.
				try
				{
					while (true)
					{
						using (TcpClient client = await m_Listener.AcceptTcpClientAsync())
						{
							// The server waits for at least one byte of the request before
							// counting it. With false, a stream that ends early does not throw.
							await client.GetStream().ReadAtLeastAsync(new byte[4096], 1, false);
							Interlocked.Increment(ref m_Requests);
							await client.GetStream().WriteAsync(answer, 0, answer.Length);
						}
					}
				}
				catch (Exception) { }
			}
		}

		/// <summary>
		/// Unlike the other builders, this one runs no frame, so the caller's frames start the
		/// component.
		/// </summary>
		private static CNetworkTest MakeNetworkTest(string _url, bool _alwaysConnected)
		{
			GameObject root = Make("Scene");
			root.SetActive(false);
			CNetworkTest net = Make("Network", root).AddComponent<CNetworkTest>();
			net.m_URL = _url;
			net.m_WaitingTime = 0.5f;
			net.m_AlwaysConnected = _alwaysConnected;
			root.SetActive(true);
			return net;
		}

		/// <summary>Runs frames, letting real time pass, until the condition holds (or a limit is reached).</summary>
		private static void RunUntil(Func<bool> _condition)
		{
			// At most 3000 frames with a 2 ms sleep each, so real time passes for the request. The
			// caller asserts again afterwards, so running out of frames fails the test there
			// instead of hanging.
			for (int i = 0; i < 3000 && !_condition(); ++i)
			{
				Thread.Sleep(2);
				Engine.Frame();
			}
		}

		[Fact]
		public void NetworkTestFollowsTheServer()
		{
			using (LocalServer server = new LocalServer())
			{
				CNetworkTest net = MakeNetworkTest(server.Url, false);

				RunUntil(() => net.DoWeHaveInternetAccess);
				Assert.True(net.DoWeHaveInternetAccess);
				Assert.True(server.m_Requests > 0);

				// Stopping the listener early makes later requests fail. The using block's Dispose
				// then calls Stop a second time.
				server.Dispose();
				RunUntil(() => !net.DoWeHaveInternetAccess);
				Assert.False(net.DoWeHaveInternetAccess);
			}
		}

		[Fact]
		public void AlwaysConnectedMakesNoRequest()
		{
			using (LocalServer server = new LocalServer())
			{
				CNetworkTest net = MakeNetworkTest(server.Url, true);
				// 1.1 s of engine time is more than twice the 0.5 s waiting time, and the
				// real-time frames give any request time to arrive. The server still counts none.
				Engine.Run(1.1f);
				for (int i = 0; i < 30; ++i) { Thread.Sleep(2); Engine.Frame(); }

				Assert.True(net.DoWeHaveInternetAccess);
				Assert.Equal(0, server.m_Requests);
			}
		}
	}
}
