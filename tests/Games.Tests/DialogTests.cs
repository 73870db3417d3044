/*
 * Drives CDialogManager through messages as buttons would, advances frames and time, and checks
 * which panels are active, the order of notes and the open counts saved in player settings.
 * DialogProbe both records notes and answers rules. The listener and the shop panel's probe share
 * one list, so the order of manager and dialog messages can be asserted. Engine.Reset followed by
 * a new Build reads back settings saved by the earlier build.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>Records the messages a dialog sends it and answers rule checks.</summary>
	public class DialogProbe : MonoBehaviour
	{
		/// <summary>
		/// Build replaces the shop probe's list with the listener's, so both record into one
		/// ordered log.
		/// </summary>
		public List<string> m_Log = new List<string>();
		public bool m_Allow = true;

		/// <summary>
		/// Used as a rule: the manager calls it through a message and uses its bool result.
		/// </summary>
		public bool Allow() { return m_Allow; }
		void Note(string _arguments) { m_Log.Add(_arguments); }
	}

	/// <summary>Job 12: CDialogManager opens and closes CDialogMessages dialogs over its state steps.</summary>
	public class DialogTests : EngineTest
	{
		private CDialogManager m_Manager;
		private DialogProbe m_Listener;
		private GameObject m_Shop;
		private GameObject m_Rate;

		/// <summary>
		/// The scene: Game, CPlayerPrefs, a listener, two inactive dialog panels and the manager with
		/// "shop" (no limit) and "rateme" (opens _rateLimit times); one frame run.
		/// </summary>
		private void Build(int _rateLimit = 1, bool _rateRule = false)
		{
			GameObject root = Make("Scene");
			root.SetActive(false);
			Make("Game", root).AddComponent<Game>();
			Make("PlayerPrefs", root).AddComponent<CPlayerPrefs>();
			m_Listener = Make("Listener", root).AddComponent<DialogProbe>();
			m_Shop = Make("ShopPanel", root);
			// The panel starts at half scale; ShowAndHideADialog expects it at full scale 0.3 s
			// after showing.
			m_Shop.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
			DialogProbe shopProbe = m_Shop.AddComponent<DialogProbe>();
			shopProbe.m_Log = m_Listener.m_Log;
			// Panels start inactive, so only showing turns them on.
			m_Shop.SetActive(false);
			m_Rate = Make("RatePanel", root);
			m_Rate.SetActive(false);

			m_Manager = Make("DialogManager", root).AddComponent<CDialogManager>();
			CDialogMessages shop = new CDialogMessages { m_Name = "shop" };
			shop.m_DialogObjects.Add(m_Shop);
			shop.m_Show.Add(Message(m_Listener, "Note", "shown shop"));
			shop.m_Hide.Add(Message(shopProbe, "Note", "hidden shop", _ObjectFunction.Disable));
			// A zero minimum lets rateme close at once. Shop leaves it unset, and the tests find a
			// shop hide refused at 0.3 s and accepted after 1.1 s.
			CDialogMessages rate = new CDialogMessages { m_Name = "rateme", m_MaxTimesOpened = _rateLimit, m_MinTimeBeforeCloseAllowed = 0.0f };
			rate.m_DialogObjects.Add(m_Rate);
			// The hide message has no method and the Disable type, and after a hide the rate panel
			// is found inactive.
			rate.m_Hide.Add(Message(m_Rate.transform, "", "", _ObjectFunction.Disable));
			// The rule's result decides whether rateme opens even after its open limit is spent.
			if (_rateRule) rate.m_ShowRules.Add(Message(m_Listener, "Allow"));
			m_Manager.m_DialogData.Add(shop);
			m_Manager.m_DialogData.Add(rate);
			m_Manager.m_OnOpenDialogMessages.Add(Message(m_Listener, "Note", "opened"));
			m_Manager.m_OnCloseDialogMessages.Add(Message(m_Listener, "Note", "closed"));
			root.SetActive(true);
			Engine.Frame();
		}

		/// <summary>Sends a message to the manager, as a button would.</summary>
		private void Send(string _method, string _arguments)
		{
			Message(m_Manager, _method, _arguments).Send(null);
		}

		[Fact]
		public void ShowAndHideADialog()
		{
			Build();
			// "Shop" opens the dialog named "shop", so names match regardless of case. Two frames
			// pass before the panel is checked.
			Send("ShowDialog", "Shop");
			Engine.Frames(2);

			Assert.True(m_Shop.activeSelf);
			Assert.True(m_Manager.IsOpen("shop"));
			Assert.Equal(new[] { "opened" }, m_Listener.m_Log);

			// The dialog's own show note arrives only after time passes, and always after the
			// manager's "opened".
			Engine.Run(0.3f);
			Assert.Equal(new[] { "opened", "shown shop" }, m_Listener.m_Log);
			Assert.Equal(Vector3.one, m_Shop.transform.localScale);

			// The minimum open time (1 s) has not passed: the hide is refused.
			Send("HideDialog", "");
			Assert.True(m_Manager.IsDialogOpen);

			Engine.Run(0.8f);
			Send("HideDialog", "");
			Assert.False(m_Manager.IsDialogOpen);
			Assert.False(m_Shop.activeSelf);
			// The manager's close note comes before the dialog's hide note.
			Assert.Equal(new[] { "opened", "shown shop", "closed", "hidden shop" }, m_Listener.m_Log);
		}

		[Fact]
		public void OpenLimitIsSavedAndReadBack()
		{
			Build();
			Send("ShowDialog", "rateme");
			Engine.Frames(2);
			Assert.True(m_Rate.activeSelf);
			// One open of the limit-1 dialog is saved at once under "dialogmanager".
			Assert.Equal("0,", PlayerPrefs.GetString("dialogmanager"));

			Send("HideDialog", "");
			Assert.False(m_Rate.activeSelf);
			Send("ShowDialog", "rateme");
			Engine.Frames(2);
			Assert.False(m_Rate.activeSelf);
			Assert.False(m_Manager.IsDialogAllowedToOpen("rateme"));
			Assert.True(m_Manager.IsDialogAllowedToOpen("shop"));

			// A new program start reads the spent limit back from the saved player settings.
			Engine.Reset();
			// The same limit as the first run, so only the saved count can refuse the open.
			Build(1);
			Assert.False(m_Manager.IsDialogAllowedToOpen("rateme"));
			Send("ShowDialog", "rateme");
			Engine.Frames(2);
			Assert.False(m_Rate.activeSelf);
		}

		[Theory]
		[InlineData(true, true)]
		[InlineData(false, false)]
		public void ShowRulesOpenADialogPastItsLimit(bool _allow, bool _opens)
		{
			// With a limit of 0, only the show rule decides. In both cases the saved string
			// matches the one written after a normal single open.
			Build(0, true);
			m_Listener.m_Allow = _allow;
			Send("ShowDialog", "rateme");
			Engine.Frames(2);

			Assert.Equal(_opens, m_Rate.activeSelf);
			Assert.Equal(_opens, m_Manager.IsDialogOpen);
			Assert.Equal("0,", PlayerPrefs.GetString("dialogmanager"));
		}

		[Fact]
		public void OpenRulesAndOpenDialogRefuseAnother()
		{
			Build();
			// The rule is asked again on each IsDialogAllowed call, so changing m_Allow changes
			// the result at once.
			m_Manager.m_DialogOpenRules.Add(Message(m_Listener, "Allow"));
			Assert.True(m_Manager.IsDialogAllowed());
			m_Listener.m_Allow = false;
			Assert.False(m_Manager.IsDialogAllowed());
			m_Listener.m_Allow = true;

			Send("ShowDialog", "shop");
			Engine.Frames(2);
			// An open dialog also makes IsDialogAllowed false, so rateme is refused and shop stays
			// the last open dialog.
			Assert.False(m_Manager.IsDialogAllowed());
			Send("ShowDialog", "rateme");
			Engine.Frames(2);
			Assert.False(m_Rate.activeSelf);
			Assert.Same(m_Manager.m_DialogData[0], m_Manager.GetLastOpenDialog());
		}

		[Fact]
		public void HideOpensTheChainedDialogAfterItsDelay()
		{
			Build();
			Send("ShowDialog", "shop");
			// 1.1 s passes the shop's minimum open time, so the hide below is accepted.
			Engine.Run(1.1f);
			// The argument names a dialog to open after the hide, then a delay in seconds: rateme
			// is still closed at 0.4 s and open at 0.6 s.
			Send("HideDialog", "rateme,0.5");
			Assert.False(m_Shop.activeSelf);

			Engine.Run(0.4f);
			Assert.False(m_Rate.activeSelf);
			Engine.Run(0.2f);
			Assert.True(m_Rate.activeSelf);
			Assert.True(m_Manager.IsOpen("rateme"));
		}

		[Fact]
		public void BackKeyClosesTheDialog()
		{
			Build();
			Send("ShowDialog", "rateme");
			Engine.Frames(2);
			Assert.True(m_Manager.IsDialogOpen);

			// Escape closes the open dialog like a hide. Rateme's hide message adds no note, so
			// the log holds only the manager's notes.
			Engine.PressKey(KeyCode.Escape);
			Engine.Frame();
			Assert.False(m_Manager.IsDialogOpen);
			Assert.False(m_Rate.activeSelf);
			Assert.Equal(new[] { "opened", "closed" }, m_Listener.m_Log);
		}

		[Fact]
		public void FireAndForgetAndDisableAndShow()
		{
			Build();
			// FireAndForget activates the panel without the dialog counting as open, and it sends
			// no notes.
			Send("FireAndForget", "SHOP");
			Engine.Frames(2);
			Assert.True(m_Shop.activeSelf);
			Assert.False(m_Manager.IsDialogOpen);
			Assert.Empty(m_Listener.m_Log);
			m_Shop.SetActive(false);

			Send("ShowDialog", "shop");
			Engine.Frames(2);
			// DisableAndShow turns the current panel off at once, and rateme is open two frames
			// later.
			Send("DisableAndShow", "rateme");
			Assert.False(m_Shop.activeSelf);
			Engine.Frames(2);
			Assert.True(m_Rate.activeSelf);
			Assert.True(m_Manager.IsOpen("rateme"));
		}
	}
}
