/*
 * Checks the localisation pair through Build, which registers four language codes, points resource
 * loading at the test data folder, loads the "strings" XML and runs one frame. The system language
 * and resource folder are set first because both are read when the components start on activation.
 * The tests check which language wins between forced and system, how names are looked up, and how
 * IsCurrentLanguageWithinList matches a code list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>Job 9: CLocalization picks the language, CLocalizedStrings reads the XML strings.</summary>
	public class LocalisationTests : EngineTest
	{
		/// <summary>The scene: one object with CLocalization (its language list) and CLocalizedStrings (the XML), run one frame.</summary>
		private static CLocalization Build(SystemLanguage _forced, SystemLanguage _system, out CLocalizedStrings _strings)
		{
			// With m_ForcedLanguage left Unknown, this value decides the language, as the German
			// test shows.
			Application.systemLanguage = _system;
			Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Data", "Localisation");
			GameObject root = Make("Scene");
			// The root stays inactive while components are added and configured, so their start-up
			// code sees every field set below.
			root.SetActive(false);
			GameObject go = Make("Localisation", root);
			CLocalization localization = go.AddComponent<CLocalization>();
			localization.m_ForcedLanguage = _forced;
			foreach ((SystemLanguage language, string code) in new[] { (SystemLanguage.English, "en"), (SystemLanguage.French, "fr"), (SystemLanguage.German, "de"), (SystemLanguage.Spanish, "es") })
			{
				localization.m_Languages.Add(new CLocalization.CLanguages { m_Language = language, m_Abbreviation = code });
			}
			_strings = go.AddComponent<CLocalizedStrings>();
			// The "as" cast turns any non-TextAsset result into null.
			_strings.m_LocalizationData = Resources.Load("strings") as TextAsset;
			root.SetActive(true);
			// One frame lets both components start, so the language and string table are ready
			// before any assertion reads them.
			Engine.Frame();
			return localization;
		}

		[Fact]
		public void StringsFollowTheSystemLanguage()
		{
			// Unknown means nothing is forced, so the German system language is used.
			CLocalization localization = Build(SystemLanguage.Unknown, SystemLanguage.German, out CLocalizedStrings strings);

			Assert.Same(localization, CLocalization.Instance);
			Assert.True(strings.DataLoaded);
			Assert.Equal("German", localization.GetCurrentLanguage());
			// Names match regardless of case: lower-case "play" and upper-case "QUIT" both find
			// their German text.
			Assert.Equal("Spielen", CLocalizedStrings.Instance.Get("play"));
			Assert.Equal("Beenden", strings.Get("QUIT"));
			// A prefix of a name is no match, and unknown names give the literal "NONE" rather
			// than null.
			Assert.Equal("NONE", strings.Get("pla"));
			Assert.Equal("NONE", strings.Get("missing"));
		}

		/// <summary>
		/// Rows: a forced French wins over a German system language; with nothing forced the system
		/// language is used, including Italian, which is not among the four registered codes;
		/// Japanese gets "Play"; and the last row expects "Quit" for quit even with French forced.
		/// </summary>
		[Theory]
		[InlineData(SystemLanguage.French, SystemLanguage.German, "play", "Jouer")]
		[InlineData(SystemLanguage.Unknown, SystemLanguage.Italian, "play", "Gioca")]
		[InlineData(SystemLanguage.Unknown, SystemLanguage.Spanish, "play", "Jugar")]
		[InlineData(SystemLanguage.Unknown, SystemLanguage.Japanese, "play", "Play")]
		[InlineData(SystemLanguage.French, SystemLanguage.English, "quit", "Quit")]
		public void TranslationOrDefault(SystemLanguage _forced, SystemLanguage _system, string _name, string _expected)
		{
			Build(_forced, _system, out CLocalizedStrings strings);

			Assert.Equal(_expected, strings.Get(_name));
		}

		/// <summary>
		/// Rows: an empty list counts as a match; codes in a comma-separated list match regardless
		/// of case ("FR"); "fra" does not match French; nothing forced on an English system matches
		/// "en"; a forced Japanese gives false even with "ja" listed.
		/// </summary>
		[Theory]
		[InlineData(SystemLanguage.French, "", true)]
		[InlineData(SystemLanguage.French, "de,FR", true)]
		[InlineData(SystemLanguage.French, "de,fra", false)]
		[InlineData(SystemLanguage.Unknown, "en", true)]
		[InlineData(SystemLanguage.Japanese, "en,ja", false)]
		public void CurrentLanguageWithinList(SystemLanguage _forced, string _list, bool _expected)
		{
			CLocalization localization = Build(_forced, SystemLanguage.English, out CLocalizedStrings strings);

			Assert.Equal(_expected, localization.IsCurrentLanguageWithinList(_list));
		}
	}
}
