/*
 * Tests the text-entry components against the engine's on-screen keyboard. The edit box opens the
 * keyboard with its label's text, and the name entry opens it with a default or last-typed value.
 * Each test opens the keyboard, finishes it with FinishKeyboard and runs a frame, then checks
 * where the text went, including an echo label reached through the finish messages.
 */
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	public class TextEntryTests : UITest
	{
		[Theory]
		[InlineData(true, " ")]
		[InlineData(false, "name")]
		public void EditBoxTakesTheKeyboardTextIntoItsLabelAndFinishMessages(bool _clear, string _shown)
		{
			Fonts();
			GameObject go = Make("Edit", m_Root);
			CEditBox edit = go.AddComponent<CEditBox>();
			edit.m_ClearEdit = _clear;
			edit.m_Label = Label("Label", go, "name");
			CBaseBitmapFont echo = Label("Echo", m_Root, "none");
			edit.m_OnFinishMessages.Add(Message(echo, "SetText"));
			Activate();

			Message(edit, "Edit").Send(null);
			Engine.Frame();
			// With m_ClearEdit the keyboard and label start from a single space; without it they
			// keep the label's text.
			Assert.Equal(_shown, Engine.OpenKeyboard.text);
			Assert.Equal(_shown, edit.m_Label.m_DefaultText);
			Assert.Equal("none", echo.m_DefaultText);

			Engine.FinishKeyboard("hello");
			Engine.Frame();
			Assert.Equal("hello", edit.m_Label.m_DefaultText);
			Assert.Equal("hello", edit.m_Label.Strings[0].m_Text);
			// The finish messages pass the typed text to the echo label's SetText, and the box
			// loses focus.
			Assert.Equal("hello", echo.m_DefaultText);
			Assert.False(edit.m_IsFocus);
		}

		[Fact]
		public void NameEntrySendsTheTypedTextAndOffersItNextTime()
		{
			Fonts();
			CMobileNameEntry entry = Make("Entry", m_Root).AddComponent<CMobileNameEntry>();
			entry.m_DefaultValue = "abc";
			entry.m_SendMessagesOnEnable = true;
			CBaseBitmapFont echo = Label("Echo", m_Root, "none");
			entry.m_OnFinishEntryMessages.Add(Message(echo, "SetText"));
			Activate();

			// Opened on enable, with the default value.
			Assert.Equal("abc", Engine.OpenKeyboard.text);
			Engine.FinishKeyboard("42");
			Engine.Frame();
			Assert.Equal("42", echo.m_DefaultText);

			// EnterText offers the last typed value, 42, and the echo keeps it until the keyboard
			// finishes.
			Message(entry, "EnterText").Send(null);
			Assert.Equal("42", Engine.OpenKeyboard.text);
			Engine.Frame();
			Assert.Equal("42", echo.m_DefaultText);
			Engine.FinishKeyboard("7");
			Engine.Frame();
			Assert.Equal("7", echo.m_DefaultText);
		}
	}
}
