/*
 * Drives the message components through the test engine: timed and rule-gated sends from
 * CSendMessagesV2, the per-entry functions of ComponentMessenger.MessageData, remote-only and
 * on-enable sending, toggle and value-keyed lists, and the periodic randomiser. Each test reads
 * what reached a CRecorder through its m_Calls list, in order, and turns m_Allow off to make an
 * "Allow" rule refuse.
 */
using System.Collections.Generic;
using UnityEngine;
using valnotec;
using Xunit;

namespace Games.Tests
{
	/// <summary>Job 13: messages between components.</summary>
	public class MessagesTests : EngineTest
	{
		[Fact]
		public void SendMessagesV2SendsAfterItsDelayWhenTheRulesAllow()
		{
			GameObject root = Make("Scene");
			root.SetActive(false);
			CRecorder target = Make("Target", root).AddComponent<CRecorder>();
			GameObject hidden = Make("Hidden", root);
			CRecorder shown = hidden.AddComponent<CRecorder>();
			// Deactivated after its component is added, so the Enable function on the second
			// message has something to switch back on.
			hidden.SetActive(false);
			CSendMessagesV2 sender = Make("Sender", root).AddComponent<CSendMessagesV2>();
			sender.m_OnStart = true;
			// With m_OnStart, the send waits 0.1 s after start: nothing at 0.08 s, the message by
			// 0.12 s.
			sender.m_TimedEvent = 0.1f;
			// A rule is itself a message to a target; while the target's Allow answer is false,
			// the send is refused, as the later part of the test shows.
			sender.m_Rules.Add(Message(target, "Allow"));
			sender.m_Messages.Add(Message(target, "Note", "hello"));
			// Enable activates the target's object as well as delivering the call, so hidden ends
			// active and its recorder holds "shown".
			sender.m_Messages.Add(Message(shown, "Note", "shown", _ObjectFunction.Enable));
			root.SetActive(true);

			Engine.Run(0.08f);
			Assert.Empty(target.m_Calls);
			Engine.Run(0.04f);
			Assert.Equal(new[] { "hello" }, target.m_Calls);
			Assert.True(hidden.activeSelf);
			Assert.Equal(new[] { "shown" }, shown.m_Calls);
			// Without m_Loop the sender fires once; half a second more adds no call.
			Engine.Run(0.5f);
			Assert.Single(target.m_Calls);

			// A refusing rule blocks the send; a looping sender tries again each period.
			target.m_Allow = false;
			sender.m_Loop = true;
			// Starts a new cycle by hand: while the rule refuses, the periods pass without a send,
			// and once m_Allow is true again the loop delivers at least one more.
			sender.ProcessMessages(string.Empty);
			Engine.Run(0.3f);
			Assert.Single(target.m_Calls);
			target.m_Allow = true;
			Engine.Run(0.3f);
			Assert.True(target.m_Calls.Count >= 3);
		}

		[Fact]
		public void MessageDataTypesDisableDeleteSingleShotAndVariable()
		{
			CRecorder target = Make("Target").AddComponent<CRecorder>();
			CRecorder source = Make("Source").AddComponent<CRecorder>();
			Engine.Frame();

			// Disable delivers the call and then deactivates the target; as a Single message it
			// also clears m_Enabled, so the Send after reactivation does nothing.
			ComponentMessenger.MessageData disable = Message(target, "Note", "bye", _ObjectFunction.Disable);
			disable.m_MessageType = _MessageType.Single;
			disable.Send(null);
			Assert.Equal(new[] { "bye" }, target.m_Calls);
			Assert.False(target.gameObject.activeSelf);
			Assert.False(disable.m_Enabled);
			target.gameObject.SetActive(true);
			disable.Send(null);
			Assert.Single(target.m_Calls);

			source.m_Value = 42;
			// Variable copies a field from the argument passed to Send onto the target:
			// m_InputVariableField is read from source (42) and m_OutputVariableField written on
			// target.
			ComponentMessenger.MessageData variable = Message(target, string.Empty, string.Empty, _ObjectFunction.Variable);
			variable.m_InputVariableField = typeof(CRecorder).GetField("m_Value");
			variable.m_OutputVariableField = typeof(CRecorder).GetField("m_Value");
			variable.Send(source);
			Assert.Equal(42, target.m_Value);

			// With no script, Enable and Delete have nothing to act on, and a single shot is still spent.
			ComponentMessenger.MessageData noScript = Message(null, "Note", "none", _ObjectFunction.Enable);
			noScript.m_MessageType = _MessageType.Single;
			noScript.Send(null);
			Assert.False(noScript.m_Enabled);
			// Delete with no script only has to return without throwing.
			Message(null, "Note", "none", _ObjectFunction.Delete).Send(null);

			// Destruction is deferred: the target is still alive right after Send and gone after
			// one frame.
			Message(target, "Note", "gone", _ObjectFunction.Delete).Send(null);
			Assert.True(target != null);
			Engine.Frame();
			Assert.True(target == null);
		}

		[Fact]
		public void SendMessagesRemoteOnlyAndOnEnable()
		{
			CRecorder target = Make("Target").AddComponent<CRecorder>();
			GameObject go = Make("Sender");
			go.SetActive(false);
			CSendMessages remote = go.AddComponent<CSendMessages>();
			// Remote-only suppresses the on-enable send; the messages go out when ProcessMessages
			// is called, here through SendMessage.
			remote.m_RemoteOnly = true;
			remote.m_OnEnable = true;
			remote.m_Messages.Add(Message(target, "Note", "remote"));
			// An entry with no script is skipped, so only "remote" is recorded.
			remote.m_Messages.Add(Message(null, "Note", "skipped"));
			go.SetActive(true);
			Engine.Run(0.1f);
			Assert.Empty(target.m_Calls);
			go.SendMessage("ProcessMessages", string.Empty);
			Assert.Equal(new[] { "remote" }, target.m_Calls);

			remote.m_RemoteOnly = false;
			// With remote-only off, re-enabling fires the on-enable send after the 0.1 s delay,
			// giving the second call within 0.2 s.
			remote.m_TimedEvent = 0.1f;
			go.SetActive(false);
			go.SetActive(true);
			Engine.Run(0.2f);
			Assert.Equal(2, target.m_Calls.Count);
		}

		[Fact]
		public void ToggleAndValueMessagesPickTheirList()
		{
			CRecorder target = Make("Target").AddComponent<CRecorder>();
			GameObject go = Make("Switch");
			CSendMessageToggle toggle = go.AddComponent<CSendMessageToggle>();
			toggle.m_OnMessages.Add(Message(target, "Note", "on"));
			toggle.m_OffMessages.Add(Message(target, "Note", "off"));
			// An argument picks the list regardless of case ("OFF", "true"); the empty calls are
			// expected to give on, off, and on again after "true".
			foreach (string arguments in new[] { "", "", "OFF", "true", "" })
			{
				go.SendMessage("SetToggle", arguments);
			}
			Assert.Equal(new[] { "on", "off", "off", "on", "on" }, target.m_Calls);

			target.m_Calls.Clear();
			CSendMessageUsingValue byValue = go.AddComponent<CSendMessageUsingValue>();
			// The Allow rule gates every value send, so turning m_Allow off before "1" keeps
			// value1 from going out.
			byValue.m_Rules.Add(Message(target, "Allow"));
			for (int v = 1; v <= 2; ++v)
			{
				CSendMessageUsingValue.CValueMessage entry = new CSendMessageUsingValue.CValueMessage { m_Value = v };
				entry.m_Messages.Add(Message(target, "Note", "value" + v));
				byValue.m_Messages.Add(entry);
			}
			// SetAndProcess sends the entry whose m_Value equals the argument: 2 sends value2, and
			// 3 has no entry and sends nothing.
			go.SendMessage("SetAndProcess", "2");
			go.SendMessage("SetAndProcess", "3");
			target.m_Allow = false;
			go.SendMessage("SetAndProcess", "1");
			Assert.Equal(new[] { "value2" }, target.m_Calls);
		}

		[Fact]
		public void RandomizerSendsAValueInRangeEachPeriod()
		{
			CRecorder target = Make("Target").AddComponent<CRecorder>();
			CRandomizer randomizer = Make("Random").AddComponent<CRandomizer>();
			// With values between 2 and 3 every 0.1 s, 0.3 s of run gives three ticks and a value
			// inside the range.
			randomizer.m_MinMaxValues_INTERNAL = new Vector2(2.0f, 3.0f);
			randomizer.m_TimeBetweenValues_INTERNAL = 0.1f;
			randomizer.m_OnValueMessages_INTERNAL.Add(Message(target, "Note", "tick"));

			Engine.Run(0.3f);
			Assert.Equal(3, target.m_Calls.Count);
			Assert.InRange(randomizer.m_RandomValue, 2.0f, 3.0f);
		}
	}
}
