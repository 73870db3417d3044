/*
 * Plays named audio clips through one AudioSource component per sound on this game object, and
 * runs timed fades and delayed stops on them. Play looks up an entry in m_AudioItems by exact
 * name, and Add loads a clip from Resources. Both scale the volume by a category volume and append
 * a CSound to m_Sounds. Fade and StopAndDelete attach CModifier entries to a sound found by
 * partial name. FixedUpdate counts each modifier down, applies it, fires its messages on finish
 * and releases sounds that are done. The string-taking methods parse comma-separated arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class CAudioLibrary : MonoBehaviour
{
    public enum _ModifierType
    {
        Fade,
        StopAndDelete
    }

    public enum _AudioType
    {
        Music,
        UI,
        SFX
    }
	
	/// <summary>
	/// Set by Start, so Instance stays null until some instance has started, and then refers to the
	/// latest one to do so.
	/// </summary>
	static CAudioLibrary m_Instance = null;
    /// <summary>
    /// Category volumes, default 1, multiplied into a sound's volume when Play creates it; Add
    /// always uses the music one.
    /// </summary>
    public float m_GlobalMusicVolume = 1.0f;
    public float m_GlobalUIVolume = 1.0f;
    public float m_GlobalSFXVolume = 1.0f;

    /// <summary>
    /// A timed effect on one sound. m_Timer counts down in FixedUpdate, and InitialTimer and
    /// InitialValues keep the start duration and start volume so a fade can be interpolated. Of
    /// m_Value only x is read, as a fade's target volume.
    /// </summary>
    [System.Serializable]
    public class CModifier
    {
        public _ModifierType m_Type;
        public float m_Timer;
        float m_InitialTimer;
		public Vector4	m_Value = Vector4.zero;
        /// <summary>
        /// Finish mode read by FixedUpdate; it defaults to 1, so a fade created without an explicit
        /// mode stops and releases its sound at the end.
        /// </summary>
        byte m_DeleteWhenFinished = 0x1;
		Vector4 m_InitialValues = Vector4.zero;
        /// <summary>
        /// Cleared when the timer reaches zero; a disabled modifier is skipped and its timer no
        /// longer runs.
        /// </summary>
        bool m_Enabled = true;
        public List<ComponentMessenger.MessageData> m_OnModifierFinishMessages = new List<ComponentMessenger.MessageData>();

        public byte DeleteWhenFinished
        {
            get { return m_DeleteWhenFinished; }
            set { m_DeleteWhenFinished = value; }
        }

        public float InitialTimer
        {
            get { return m_InitialTimer; }
            set { m_InitialTimer = value; }
        }

        public Vector4 InitialValues
        {
            get { return m_InitialValues; }
            set { m_InitialValues = value; }
        }

        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }
	
	/// <summary>
	/// One tracked sound and its own AudioSource component. Playing records that the sound has been
	/// started, by autoplay or once its source is seen playing, and FixedUpdate uses it with Loop
	/// to decide when to release the source. OriginalVolume is the volume after category scaling,
	/// which the reset methods restore.
	/// </summary>
	[System.Serializable]
    public class CSound
    {
        public bool m_Loop;
        public string m_Name = string.Empty;
        /// <summary>
        /// Optional fifth field of Play's arguments; name lookups test it as well as m_Name.
        /// </summary>
        public string m_UniqueName = string.Empty;
        AudioSource m_Source;
        UnityEngine.AudioClip m_Clip;
        bool m_Playing;
        public float m_OriginalVolume;
        /// <summary>
        /// Library entry the sound came from, or null for sounds made by Add; per-category volume
        /// changes only reach sounds that have one.
        /// </summary>
        public CAudioItem m_LibraryItem;
        public List<CModifier> m_Modifiers = new List<CModifier>();

        public bool Loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string UniqueName
        {
            get { return m_UniqueName; }
            set { m_UniqueName = value; }
        }

        public AudioSource Source
        {
            get { return m_Source; }
            set { m_Source = value; }
        }

        public AudioClip Clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool Playing
        {
            get { return m_Playing; }
            set { m_Playing = value; }
        }

        public float OriginalVolume
        {
            get { return m_OriginalVolume; }
            set { m_OriginalVolume = value; }
        }
        public CAudioItem LibraryItem
        {
            get { return m_LibraryItem; }
            set { m_LibraryItem = value; }
        }
    }
	
	/// <summary>
	/// Tracked sounds in the order added, so name lookups return the earliest match.
	/// </summary>
	public List<CSound> m_Sounds = new List<CSound>();
    /// <summary>
    /// Library searched by Play for a whole name, ignoring case.
    /// </summary>
    public List<CAudioItem> m_AudioItems = new List<CAudioItem>();
    //////////////////////////////////////////////////////////////////////////
    // Properties
    //////////////////////////////////////////////////////////////////////////
    public static CAudioLibrary Instance
    {
        set { m_Instance = value; }
        get { return m_Instance; }
    }

    public float GlobalMusicVolume
    {
        set { m_GlobalMusicVolume = value; }
        get { return m_GlobalMusicVolume; }
    }

    public float GlobalUIVolume
    {
        set { m_GlobalUIVolume = value; }
        get { return m_GlobalUIVolume; }
    }

    public float GlobalSFXVolume
    {
        set { m_GlobalSFXVolume = value; }
        get { return m_GlobalSFXVolume; }
    }
    //////////////////////////////////////////////////////////////////////////
    void Start()
    {
        m_Instance = this;
    }

    /// <summary>
    /// Both loops run backwards so that removing the current sound or modifier leaves the indices
    /// still to be visited unchanged. Inside FixedUpdate Time.deltaTime is the fixed step, so
    /// timers count down by that step.
    /// </summary>
    void FixedUpdate()
    {
        CModifier modifier = null;
        int counter;

        int sizeM = m_Sounds.Count;

        for (int i = sizeM - 1; i >= 0; i--)
        {
            // Sounds without a source are skipped, neither updated nor released.
            if (m_Sounds[i].Source!=null)
            {
                counter = m_Sounds[i].m_Modifiers.Count;
                for (int c = counter - 1; c >= 0; c--)
                {
                    modifier = m_Sounds[i].m_Modifiers[c];
                    if (modifier.Enabled)
                    {
                        switch (modifier.m_Type)
                        {
                            case _ModifierType.Fade:
                                // Volume step per second of timer; the timer counts down, so
                                // volume runs from InitialValues.x at the start to m_Value.x at
                                // zero. Example: from 1.0 to 0.2 over 2 s gives 0.4 per second, so
                                // 1 s left yields 0.6. A zero-second fade sets m_Value.x at once.
                                float difference = modifier.InitialTimer > 0 ? (modifier.InitialValues.x - modifier.m_Value.x) / modifier.InitialTimer : 0.0f;
                                m_Sounds[i].Source.volume = modifier.m_Value.x + modifier.m_Timer * difference;
                                break;
						    // A delayed stop does nothing per step; only its countdown and finish
						    // mode matter.
						    case _ModifierType.StopAndDelete:
						
							break;
					}
					
					modifier.m_Timer -= Time.deltaTime;
					
					// Finished modifiers are disabled and clamped to zero, a fade at its target
					// volume, so their messages fire once unless the modifier is re-enabled.
					if (modifier.m_Timer <= 0)
					{
                        modifier.Enabled = false;
                        modifier.m_Timer = 0;
                        if (modifier.m_Type == _ModifierType.Fade)
                        {
                            m_Sounds[i].Source.volume = modifier.m_Value.x;
                        }
                        Util.ProcessMessages(ref modifier.m_OnModifierFinishMessages);

                        // DeleteWhenFinished is a mode, not a flag: 1 stops the source, clears
                        // Loop and marks it played so the cleanup below releases it, 2 removes the
                        // modifier but leaves the sound playing, any other value keeps both.
                        if (modifier.DeleteWhenFinished == 1)
						{
							m_Sounds[i].Source.Stop();
							m_Sounds[i].Loop = false;
							m_Sounds[i].Playing = true;
						}
						
						if (modifier.DeleteWhenFinished == 2)
						{
							m_Sounds[i].m_Modifiers.RemoveAt(c);
						}
					}
				    }
                }

			    // A sound that has played and is neither playing nor looping is dropped; one added
			    // with autoplay off stays until its source is started.
			    m_Sounds[i].Playing |= m_Sounds[i].Source.isPlaying;
			    if (!m_Sounds[i].Source.isPlaying && !m_Sounds[i].Loop && m_Sounds[i].Playing)
                {
                    DestroyImmediate(m_Sounds[i].Source);
                    m_Sounds.Remove(m_Sounds[i]);
                }
            }
        }
    }

    /// <summary>
    /// Matches a whole name ignoring case: the item's name must contain _name and be the same
    /// length. Returns the first match, or null.
    /// </summary>
    CAudioItem GetItemFromLibrary(string _name)
    {
        int length = m_AudioItems.Count;
        for (int i = 0; i < length; i++)
        {
            if ((m_AudioItems[i].m_Name.IndexOf(_name, System.StringComparison.CurrentCultureIgnoreCase) != -1) && m_AudioItems[i].m_Name.Length == _name.Length)
            {
                return m_AudioItems[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Expects "name,loop,autoplay,volume[,uniqueName]"; loop and autoplay go through
    /// Util.ParseBool. When the item and its clip exist, fewer than four fields throws. Example:
    /// volume 0.5 for a Music item with a music volume of 0.8 gives 0.4 as both the source volume
    /// and OriginalVolume. Unknown names and items without a clip add nothing.
    /// </summary>
    public void Play(string _arguments)
    {
        string[] args = _arguments.Split(',');
        CAudioItem item = GetItemFromLibrary(args[0]);

        if (item != null)
        {
            CSound sound = new CSound();
            sound.Clip = (AudioClip)item.m_AudioFile;
            if (sound.Clip != null)
            {

                bool loop = Util.ParseBool(args[1]);
                bool autoplay = Util.ParseBool(args[2]);
                // The volume is a dotted decimal, whatever the device's locale.
                float volume = float.Parse(args[3], CultureInfo.InvariantCulture);

                // With six or more fields the unique name is not taken either.
                if (args.Length == 5)
                {
                    sound.UniqueName = args[4];
                }

                sound.Loop = loop;
                sound.Playing = autoplay;
                sound.Name = item.m_Name;

                // Each sound gets its own AudioSource on this game object; Destroy, Delete and
                // FixedUpdate remove it again.
                sound.Source = gameObject.AddComponent<AudioSource>();
                sound.Source.loop = loop;
                sound.Source.clip = sound.Clip;
                sound.LibraryItem = item;


                if (sound.LibraryItem.m_AudioType == _AudioType.Music)
                {
                    sound.Source.volume = volume * m_GlobalMusicVolume;
                    sound.OriginalVolume = volume * m_GlobalMusicVolume;
                }
                else if (sound.LibraryItem.m_AudioType == _AudioType.UI)
                {
                    sound.Source.volume = volume * m_GlobalUIVolume;
                    sound.OriginalVolume = volume * m_GlobalUIVolume;
                }
                else if (sound.LibraryItem.m_AudioType == _AudioType.SFX)
                {
                    sound.Source.volume = volume * m_GlobalSFXVolume;
                    sound.OriginalVolume = volume * m_GlobalSFXVolume;
                }

                if (autoplay && sound.Clip != null)
                {
                    sound.Source.Play();
                }

                m_Sounds.Add(sound);
            }
        }
    }

    /// <summary>
    /// Loads an AudioClip from a Resources path and tracks it with that path as Name. The volume is
    /// always scaled by the music volume, and LibraryItem stays null, so per-category SetVolume and
    /// the muting in EnableAudio skip it. Logs and returns null when the clip does not load;
    /// otherwise returns the new sound.
    /// </summary>
    public CSound Add(string _resource, bool _loop, bool _autoplay, float _volume)
    {
        CSound sound = new CSound();

        sound.Clip = Resources.Load(_resource, typeof(AudioClip)) as AudioClip;

        if (sound.Clip != null)
        {
            sound.Loop = _loop;
            sound.Playing = _autoplay;

            sound.Source = gameObject.AddComponent<AudioSource>();
            sound.Source.volume = _volume*m_GlobalMusicVolume;
            sound.OriginalVolume = _volume*m_GlobalMusicVolume;
            sound.Source.loop = _loop;
            sound.Source.clip = sound.Clip;

            sound.Name = _resource;
            sound.LibraryItem = null;

            if (_autoplay && sound.Clip != null)
            {
                sound.Source.Play();
            }

            m_Sounds.Add(sound);
            return sound;
        }

        Util.Log(this,"CAudio: Add: Clip is Null");

        return null;
    }

    /// <summary>
    /// Stops the sound and removes its AudioSource component from the game object.
    /// </summary>
    public void Destroy(CSound _sound)
    {
        foreach (CSound s in m_Sounds)
        {
            if (s == _sound)
            {
                s.Source.Stop();
                DestroyImmediate(s.Source);
                m_Sounds.Remove(_sound);
                // Leaving the foreach right after Remove keeps the changed list from being
                // enumerated further.
                break;
            }
        }
    }

    /// <summary>
    /// Stores the music volume and sets every tracked source, of any category, to exactly that
    /// value, replacing each sound's own scaled volume.
    /// </summary>
    public void SetVolume(float _volume)
    {
        m_GlobalMusicVolume = _volume;

        foreach (CSound s in m_Sounds)
        {
            s.Source.volume = m_GlobalMusicVolume;
        }
    }

    /// <summary>
    /// Stores one category's volume and sets the sources of sounds whose library item has that
    /// category straight to _volume; sounds made by Add are left alone. Example: SetVolume(0.5, UI)
    /// makes every UI source 0.5, whatever volume Play gave it.
    /// </summary>
    public void SetVolume(float _volume, _AudioType _audiotype)
    {
        if (_audiotype == _AudioType.Music)
        {
            m_GlobalMusicVolume = _volume;
        }

        else if (_audiotype == _AudioType.UI)
        {
            m_GlobalUIVolume = _volume;
        }
        else if (_audiotype == _AudioType.SFX)
        {
            m_GlobalSFXVolume = _volume;
        }

        foreach (CSound s in m_Sounds)
        {
            if(s.m_LibraryItem != null && s.m_LibraryItem.m_AudioType == _audiotype)
            {
                s.Source.volume = _volume;
            }
        }
    }

    /// <summary>
    /// Puts all three category volumes back to 1 and each source back to OriginalVolume, which
    /// holds the category scaling in force when that sound was created.
    /// </summary>
    public void ResetVolume()
    {
        m_GlobalMusicVolume = 1.0f;
        m_GlobalSFXVolume = 1.0f;
        m_GlobalUIVolume = 1.0f;

        foreach (CSound s in m_Sounds)
        {
            s.Source.volume = s.OriginalVolume;
        }
    }

    /// <summary>
    /// Removes the first sound whose unique or plain name contains args[0], case-insensitive; an
    /// empty args[0] matches the first sound. Its AudioSource component is removed with it.
    /// </summary>
    public void Delete(string _arguments)
    {
        string[] args = _arguments.Split(',');
        
        int counter = m_Sounds.Count;
        for (int i = 0; i < counter; i++)
        {
            if ((m_Sounds[i].UniqueName.IndexOf(args[0], System.StringComparison.CurrentCultureIgnoreCase) != -1) || (m_Sounds[i].Name.IndexOf(args[0], System.StringComparison.CurrentCultureIgnoreCase) != -1))
            {
                m_Sounds[i].Source.Stop();
                DestroyImmediate(m_Sounds[i].Source);
                m_Sounds.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Same partial, case-insensitive match as Delete; an empty name returns the first sound, and
    /// no match returns null.
    /// </summary>
    CSound Find(string _name)
    {
        int counter = m_Sounds.Count;

        for (int i = 0; i < counter; i++)
        {
            if ((m_Sounds[i].UniqueName.IndexOf(_name, System.StringComparison.CurrentCultureIgnoreCase) != -1) || (m_Sounds[i].Name.IndexOf(_name, System.StringComparison.CurrentCultureIgnoreCase) != -1))
            {
                return m_Sounds[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Expects "name,clear,seconds"; a clear field of exactly "1" drops the sound's pending
    /// modifiers first. Example: "theme,1,2.5" cancels running fades, then stops and releases the
    /// sound 2.5 s later. Unknown names do nothing.
    /// </summary>
    public void StopAndDelete(string _arguments)
    {
        string[] args = _arguments.Split(',');
        CSound sound = Find(args[0]);

        if (sound != null)
        {
            if (args[1] == "1")
            {
                sound.m_Modifiers.Clear();
            }
			
            CModifier mod = new CModifier();
            mod.m_Type = _ModifierType.StopAndDelete;
            mod.m_Timer = float.Parse(args[2], CultureInfo.InvariantCulture);

            mod.DeleteWhenFinished = 1;
            mod.InitialValues = Vector4.zero;
            mod.InitialTimer = mod.m_Timer;

            sound.m_Modifiers.Add(mod);
        }
    }

    /// <summary>
    /// Expects "name,clear,seconds,target[,mode]" and fades from the source's current volume to
    /// target. Example: "theme,0,2,0" fades to silence over 2 s and then, with the default mode 1,
    /// stops and releases the sound. Mode 2 keeps it playing at the target.
    /// </summary>
    public void Fade(string _arguments)
    {
        string[] args = _arguments.Split(',');
        CSound sound = Find(args[0]);
       
        if (sound != null)
        {
            if (args[1] == "1")
            {
                sound.m_Modifiers.Clear();
            }

            CModifier mod = new CModifier();
            mod.m_Type = _ModifierType.Fade;
            mod.m_Timer = float.Parse(args[2], CultureInfo.InvariantCulture);
            mod.m_Value.x = float.Parse(args[3], CultureInfo.InvariantCulture);
            // The start volume is captured at call time, so a fade added while another one runs
            // starts from wherever that one has got to.
            mod.InitialValues = new Vector4(sound.Source.volume, 0.0f, 0.0f, 0.0f);
            mod.InitialTimer = mod.m_Timer;

            sound.m_Modifiers.Add(mod);

            if (args.Length == 5)
            {
                // Setting the mode after Add still takes effect because the list holds this same
                // object; a non-numeric field throws with the modifier already added.
                mod.DeleteWhenFinished = byte.Parse(args[4]);
            }
        }
    }

    /// <summary>
    /// Returns the first tracked sound whose unique or plain name contains the text, ignoring case,
    /// whether or not its source is playing.
    /// </summary>
    public CSound IsPlaying(string _resource)
    {
        for (int i = 0; i < m_Sounds.Count; i++)
        {
            if ((m_Sounds[i].UniqueName.IndexOf(_resource, System.StringComparison.CurrentCultureIgnoreCase) != -1) || (m_Sounds[i].Name.IndexOf(_resource, System.StringComparison.CurrentCultureIgnoreCase) != -1))
            {
                return m_Sounds[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Expects "name,volume". The volume is scaled by the music volume whatever the sound's
    /// category and saved as OriginalVolume, so later resets return to it. Example: "theme,0.5"
    /// with a music volume of 0.8 sets 0.4.
    /// </summary>
    public void SetVolumeOfPlayingResoure(string _arguments)
    {
        _arguments = _arguments.ToLower();
        string[] args = _arguments.Split(',');

        CSound sound = IsPlaying(args[0]);

        if (sound != null)
        {
            sound.Source.volume = float.Parse(args[1], CultureInfo.InvariantCulture) * m_GlobalMusicVolume;
            sound.OriginalVolume = sound.Source.volume;
        }
    }

    public void ResetVolumeOfPlayingResource(string _arguments)
    {
        _arguments = _arguments.ToLower();
        string[] args = _arguments.Split(',');

        CSound sound = IsPlaying(args[0]);

        if (sound != null)
        {
            // OriginalVolume already includes the category volume.
            sound.Source.volume = sound.OriginalVolume;
        }
    }

    /// <summary>
    /// Accepts "true" or "false" in any case; other text changes nothing. Muting zeroes the three
    /// category volumes and the sounds that have a library item, while sounds from Add keep their
    /// volume. "true" restores every source through ResetVolume.
    /// </summary>
    public void EnableAudio(string _arguments)
    {
        _arguments = _arguments.ToLower();

        if (_arguments == "true")
        {
            ResetVolume();
        }
        else if (_arguments == "false")
        {
            SetVolume(0.0f, _AudioType.Music);
            SetVolume(0.0f, _AudioType.UI);
            SetVolume(0.0f, _AudioType.SFX);
        }
    }
}
