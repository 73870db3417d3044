/*
 * Checks that picking a game mode and logging an event each become one analytics custom event,
 * recorded in Engine.DeviceCalls. Scene builds the CAnalytics and CMetaData objects under an
 * inactive root, activates it and runs one frame before any message is sent.
 */
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>Job 26: CAnalytics.LogEvent and CMetaData.SetGameType on the analytics stand-in.</summary>
	public class AnalyticsTests : EngineTest
	{
		private CAnalytics m_Analytics;
		private CMetaData m_MetaData;

		/// <summary>The analytics and metadata objects, as the game's scene holds them, started.</summary>
		private void Scene()
		{
			GameObject root = Make("Scene");
			// The root stays inactive while both components are added, so neither wakes until the
			// other exists.
			root.SetActive(false);
			m_Analytics = Make("Analytics", root).AddComponent<CAnalytics>();
			m_MetaData = Make("MetaData", root).AddComponent<CMetaData>();
			root.SetActive(true);
			Engine.Frame();
		}

		[Fact]
		public void ModeButtonAndLogEventReachAnalytics()
		{
			Scene();

			Message(m_MetaData, "SetGameType", "1").Send(null);
			Message(m_Analytics, "LogEvent", "drawpressed").Send(null);
			// The two-argument call logs the first name as the event with the second as a
			// parameter of value 1.
			CAnalytics.Instance.LogEvent("shareapp", "shareapppressed");

			Assert.Equal(new[]
			{
				"Analytics.CustomEvent(gametype, keno=1)",
				"Analytics.CustomEvent(drawpressed)",
				"Analytics.CustomEvent(shareapp, shareapppressed=1)",
			}, Engine.DeviceCalls);
			Assert.Equal(CMetaData._GameType.Keno, m_MetaData.m_GameType);
		}

		[Fact]
		public void EachModeSendsItsOwnEventAndOthersNone()
		{
			Scene();
			string[] keys = { "lottery", "keno", "bingo", "userdefined", "dice", "truefalse", "tickcross" };
			CMetaData._GameType[] types =
			{
				CMetaData._GameType.Lottery, CMetaData._GameType.Keno, CMetaData._GameType.Bingo,
				CMetaData._GameType.UserDefined, CMetaData._GameType.Dice, CMetaData._GameType.TrueFalse,
				CMetaData._GameType.TickCross,
			};

			// The index is both the SetGameType argument and the position in types, so keys and
			// types must stay in the same order.
			for (int i = 0; i < keys.Length; ++i)
			{
				// Clearing before each send lets the assertion demand exactly one call per mode.
				Engine.DeviceCalls.Clear();
				Message(m_MetaData, "SetGameType", i.ToString()).Send(null);
				Assert.Equal(new[] { "Analytics.CustomEvent(gametype, " + keys[i] + "=1)" }, Engine.DeviceCalls);
				Assert.Equal(types[i], m_MetaData.m_GameType);
			}

			Engine.DeviceCalls.Clear();
			// "7" is one past the seven modes: no event is sent and the type stays TickCross, set
			// by the last loop pass.
			Message(m_MetaData, "SetGameType", "7").Send(null);
			Assert.Empty(Engine.DeviceCalls);
			Assert.Equal(CMetaData._GameType.TickCross, m_MetaData.m_GameType);
		}
	}
}
