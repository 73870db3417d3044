/*
 * Tests that CAudioLibrary plays, fades, stops and drops sounds, driven by comma-separated message
 * arguments and by direct calls. The outcome is read from the library's m_Sounds list and its
 * AudioSource components. Build points Resources at Data/Audio and registers three items. It lets
 * a test add more objects while the root is inactive, then activates the root and runs one frame.
 * A volume read back is the sound's own volume times the global volume of its type: 0.5 on music
 * at 0.8 gives 0.4. Sound finds an entry by its library name or its unique name.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>Job 17: CAudioLibrary plays, fades and drops sounds from its CAudioItem library; CSound asks it to play.</summary>
	public class AudioTests : EngineTest
	{
		private CAudioLibrary m_Library;

		/// <summary>
		/// The scene: CAudioLibrary (music volume 0.8, UI 0.5) with "click" (UI, 0.1 s), "theme"
		/// (music, 1 s) and "boom" (SFX), and _sound's object if given; one frame run.
		/// </summary>
		private void Build(Action<GameObject> _more = null)
		{
			// Set before any Resources.Load, so the clips below come from the test data folder.
			Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Data", "Audio");
			GameObject root = Make("Scene");
			root.SetActive(false);
			m_Library = Make("Audio", root).AddComponent<CAudioLibrary>();
			m_Library.m_GlobalMusicVolume = 0.8f;
			m_Library.m_GlobalUIVolume = 0.5f;
			m_Library.m_AudioItems.Add(new CAudioItem { m_Name = "click", m_AudioFile = Resources.Load("click"), m_AudioType = CAudioLibrary._AudioType.UI });
			m_Library.m_AudioItems.Add(new CAudioItem { m_Name = "theme", m_AudioFile = Resources.Load("theme"), m_AudioType = CAudioLibrary._AudioType.Music });
			// boom reuses the click clip, but as an SFX item.
			m_Library.m_AudioItems.Add(new CAudioItem { m_Name = "boom", m_AudioFile = Resources.Load("click"), m_AudioType = CAudioLibrary._AudioType.SFX });
			if (_more != null) _more(root);
			root.SetActive(true);
			Engine.Frame();
		}

		private void Send(string _method, string _arguments)
		{
			Message(m_Library, _method, _arguments).Send(null);
		}

		private CAudioLibrary.CSound Sound(string _name)
		{
			// Returns null when no sound matches, which the tests use to check that a sound was
			// dropped.
			return m_Library.m_Sounds.Find(s => s.Name == _name || s.UniqueName == _name);
		}

		[Fact]
		public void SoundsPlayFromTheLibraryAndOneShotsAreDropped()
		{
			// Volumes are passed and read as dotted decimals in a comma-decimal locale too.
			UseCommaDecimals();
			CSound jukebox = null;
			Build(root =>
			{
				jukebox = Make("Jukebox", root).AddComponent<CSound>();
				jukebox.m_ResourceName = "theme";
				jukebox.m_PlayOnCreate = true;
				jukebox.m_Loop = true;
				// Music at 0.5 with the global music volume 0.8 gives the 0.4 checked below.
				jukebox.m_Volume = 0.5f;
			});
			Assert.Same(m_Library, CAudioLibrary.Instance);
			AudioSource music = Sound("theme").Source;
			Assert.True(music.isPlaying);
			Assert.True(music.loop);
			Assert.Equal(0.4f, music.volume, 4);

			// Volume 0.8 on a UI sound with global UI volume 0.5 gives 0.4.
			Send("Play", "click,0,1,0.8");
			AudioSource click = Sound("click").Source;
			Assert.True(click.isPlaying);
			Assert.Equal(0.4f, click.volume, 4);
			// Each playing sound holds its own AudioSource on the library object.
			Assert.Equal(2, m_Library.GetComponents<AudioSource>().Length);

			// The 0.1 s one-shot ends and is dropped with its source; the looping music stays.
			Engine.Run(1.2f);
			Assert.Null(Sound("click"));
			Assert.True(music.isPlaying);
			Assert.Single(m_Library.GetComponents<AudioSource>());

			// Unknown or partial names play nothing.
			Send("Play", "clic,0,1,1");
			// Neither clic nor bell is a library item, so only theme is left in m_Sounds.
			Send("Play", "bell,0,1,1");
			Assert.Single(m_Library.m_Sounds);
		}

		[Fact]
		public void SoundsWithAutoplayOffWaitToBeStarted()
		{
			Build();
			// With a third field of 0 none of these three starts, but each still gets a source.
			Send("Play", "click,0,0,1");
			Send("Play", "theme,1,0,1");
			Send("Play", "boom,0,0,1");
			Engine.Run(0.5f);
			AudioSource click = Sound("click").Source;
			Assert.False(click.isPlaying);
			// A sound that is not yet playing already has its clip set on its source.
			Assert.Same(Sound("theme").Clip, Sound("theme").Source.clip);

			// Started by its caller, the one-shot plays and is dropped once it ends.
			click.Play();
			Assert.True(click.isPlaying);
			Engine.Run(0.2f);
			Assert.Null(Sound("click"));

			// One never started still goes on StopAndDelete.
			Send("StopAndDelete", "boom,0,0.1");
			// The 0.1 in the StopAndDelete arguments is waited out before boom goes, leaving
			// theme's source alone.
			Engine.Run(0.2f);
			Assert.Null(Sound("boom"));
			Assert.Single(m_Library.GetComponents<AudioSource>());
		}

		[Fact]
		public void CSoundPlaysWhenEnabled()
		{
			GameObject button = null;
			Build(root =>
			{
				button = Make("Button", root);
				CSound sound = button.AddComponent<CSound>();
				sound.m_ResourceName = "boom";
				sound.m_PlayOnEnable = true;
				button.SetActive(false);
			});
			// The CSound's object starts inactive, so nothing plays until it is enabled.
			Assert.Empty(m_Library.m_Sounds);

			button.SetActive(true);
			Engine.Frame();
			Assert.True(Sound("boom").Source.isPlaying);
			// m_Loop was never set, so the sound from CSound does not loop.
			Assert.False(Sound("boom").Loop);
		}

		[Theory]
		[InlineData("theme,0,1,0.2", false)]
		[InlineData("theme,0,1,0.2,2", true)]
		public void FadeChangesTheVolumeOverTime(string _arguments, bool _keepsPlaying)
		{
			Build();
			Send("Play", "theme,1,1,1");
			// Volume 1 times global music 0.8.
			Assert.Equal(0.8f, Sound("theme").Source.volume, 4);

			Send("Fade", _arguments);
			Engine.Run(0.5f);
			// The fade goes from 0.8 toward 0.2 over one second, so at 0.5 s it is near 0.5.
			Assert.InRange(Sound("theme").Source.volume, 0.47f, 0.53f);

			Engine.Run(0.6f);
			CAudioLibrary.CSound sound = Sound("theme");
			// Without the fifth field the faded sound is removed. With it the sound stays, playing
			// at about 0.2, and its fade modifier is gone.
			Assert.Equal(_keepsPlaying, sound != null);
			if (_keepsPlaying)
			{
				Assert.True(sound.Source.isPlaying);
				Assert.Empty(sound.m_Modifiers);
				Assert.InRange(sound.Source.volume, 0.2f, 0.22f);
			}
		}

		[Fact]
		public void StopAndDeleteAndDelete()
		{
			Build();
			Send("Play", "theme,1,1,1");
			Send("Play", "click,1,1,1,button");
			// Theme is still playing at 0.4 s and is gone by 0.6 s, after the 0.5 in its
			// arguments.
			Send("StopAndDelete", "theme,1,0.5");
			Engine.Run(0.4f);
			Assert.True(Sound("theme").Source.isPlaying);
			Engine.Run(0.2f);
			Assert.Null(Sound("theme"));

			AudioSource click = Sound("button").Source;
			// The lowercase unique name "button" is matched by "BUTTON", and Delete removes it at
			// once and stops its source.
			Send("Delete", "BUTTON");
			Assert.Empty(m_Library.m_Sounds);
			Assert.False(click.isPlaying);
		}

		[Fact]
		public void VolumesByTypeAndEnableAudio()
		{
			Build();
			Send("Play", "theme,1,1,1");
			Send("Play", "click,1,1,1");
			Send("Play", "boom,1,1,0.5");

			// Only music changes: theme goes to 1 × 0.3, while click keeps 1 × 0.5 and boom keeps
			// 0.5.
			m_Library.SetVolume(0.3f, CAudioLibrary._AudioType.Music);
			Assert.Equal(0.3f, Sound("theme").Source.volume, 4);
			Assert.Equal(0.5f, Sound("click").Source.volume, 4);
			Assert.Equal(0.5f, Sound("boom").Source.volume, 4);

			Send("EnableAudio", "FALSE");
			Assert.All(m_Library.m_Sounds, s => Assert.Equal(0.0f, s.Source.volume));
			// "FALSE" disables audio, and an unparsable "maybe" leaves every volume at zero.
			Send("EnableAudio", "maybe");
			Assert.All(m_Library.m_Sounds, s => Assert.Equal(0.0f, s.Source.volume));
			Send("EnableAudio", "true");
			// After re-enabling, theme reads 0.8 again, not the 0.3 set above, and
			// GlobalMusicVolume reads 1.0.
			Assert.Equal(0.8f, Sound("theme").Source.volume, 4);
			Assert.Equal(0.5f, Sound("click").Source.volume, 4);
			Assert.Equal(0.5f, Sound("boom").Source.volume, 4);
			Assert.Equal(1.0f, m_Library.GlobalMusicVolume);
		}

		[Fact]
		public void AddLoadsAClipFromResources()
		{
			Build();
			// Add loads theme from Resources rather than the library list. At 0.5 on music it
			// plays at 0.4.
			CAudioLibrary.CSound sound = m_Library.Add("theme", true, true, 0.5f);
			Assert.Equal(0.4f, sound.Source.volume, 4);
			Assert.True(sound.Source.isPlaying);
			Assert.Equal(1.0f, sound.Clip.length, 3);
			// Still listed after 1.5 s, past the end of its 1 s clip.
			Engine.Run(1.5f);
			Assert.Contains(sound, m_Library.m_Sounds);

			// Found by its resource name, as the other sounds are by their library name.
			Send("StopAndDelete", "theme,0,0.1");
			Engine.Run(0.2f);
			Assert.Empty(m_Library.m_Sounds);
			// A resource that cannot be loaded gives null and adds no entry.
			Assert.Null(m_Library.Add("missing", false, true, 1.0f));
			Assert.Empty(m_Library.m_Sounds);
		}
	}
}
