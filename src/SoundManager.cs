/*
 * Plays game audio from one persistent object that builds a tree of AudioSources: a holder each
 * for sound effects, voice-over and music, a group per game ID under each holder, and one child
 * per clip named after the clip. Load methods fill a group from Resources, from an array the
 * caller passes, or from an asset bundle. Every later call finds its source by the path
 * holder/gameID/clip, and the same string keys timePlaying. A non-looping sound counts as playing
 * until its recorded start time plus clip length has passed, and Update uses this to advance
 * voice-over chains line by line. Coroutines fade music in and out by stepping the current track's
 * volume each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lazily created singleton; one GameObject carries the listener, the holders and every loaded
/// source.
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Raised from Update once the last line of a voice-over chain has finished.
    /// </summary>
    public delegate void VOFinishCallback();
    public static VOFinishCallback OnVOFinishCallback { get; set; }
    /// <summary>
    /// Each load method raises its matching callback at its end, even when the group already
    /// existed and nothing was added.
    /// </summary>
    public delegate void VOLoadFinishCallback();
    public static VOLoadFinishCallback OnVOLoadFinishCallback { get; set; }
    public delegate void SFXLoadFinishCallback();
    public static SFXLoadFinishCallback OnSFXLoadFinishCallback { get; set; }
    public delegate void MusicLoadFinishCallback();
    public static MusicLoadFinishCallback OnMusicLoadFinishCallback { get; set; }

    /// <summary>
    /// Holds bare clip names without holder or game ID, so a name loaded for two games appears
    /// twice; StopLoopingSounds checks sources against the music list by name.
    /// </summary>
    public List<string> music = new List<string>();
    public List<string> sfx = new List<string>();
    public List<string> vo = new List<string>();
    /// <summary>
    /// Keyed by holder/gameID/clip. Holds the time a one-shot started, or minus the clip length
    /// before its first play, so at Time.time 0 a 3 s clip gives 0 - (-3) = 3, not below 3, and
    /// reads as idle.
    /// </summary>
    public Dictionary<string, float> timePlaying = new Dictionary<string, float>();
    /// <summary>
    /// Root for every Find path; Awake sets it to this object's transform.
    /// </summary>
    public Transform soundObject;

    /// <summary>
    /// Creates the manager on first access; AddComponent runs Awake at once, and Awake assigns
    /// _instance before the getter returns it.
    /// </summary>
    public static SoundManager instance 
    { 
        get
        { 
            if(_instance == null)
            {
                InstantiateSelf();
            }
            return _instance; 
        } 
    }
    
    private static SoundManager _instance = null;

    private static void InstantiateSelf()
    {
        GameObject instance = new GameObject("Sound Manager");
        instance.AddComponent<SoundManager>();
    }

	private void Awake()
    {
        // Keeps the manager, its loaded sources and the listener alive across scene loads.
        DontDestroyOnLoad(gameObject);
        
        // The AudioListener lives on this persistent object, so it survives scene changes with the
        // manager.
        gameObject.AddComponent<AudioListener>();

        soundObject = transform;
        // The holders must exist before the loads below, since each loader looks for its group
        // under one of them and parents it there.
        sfxholder = new GameObject(SoundManager.ID_SFX);
        sfxholder.transform.parent = transform;

        voiceoverholder = new GameObject(SoundManager.ID_VO);
        voiceoverholder.transform.parent = transform;

        musicholder = new GameObject(SoundManager.ID_MUSIC);
        musicholder.transform.parent = transform;

        // Loads the shared group for all three kinds; each of these loads raises its callback
        // before _instance is assigned below.
        LoadMusic(ID_SHARED);
        LoadSFX(ID_SHARED);
        LoadVoiceOver(ID_SHARED);

		_instance = this;
	}

    /// <summary>
    /// Builds the music group for gameID from every asset under Resources
    /// Sounds/Music/&lt;gameID&gt;, skipping names that contain _index. If gameID already has a
    /// group, nothing is reloaded.
    /// </summary>
    public void LoadMusic(string gameID)
    {
        if (musicholder.transform.Find(gameID) == null)
        {
            GameObject e = new GameObject(gameID);
            e.transform.parent = musicholder.transform;

            Object[] resources = Resources.LoadAll("Sounds/Music/" + gameID);
            foreach (Object o in resources)
            {
                if (o.name.Contains("_index"))
                {
                    continue;
                }
                music.Add(o.name);
                string SEARCH_KEY = ID_MUSIC + "/" + gameID + "/" + o.name;
                GameObject a = new GameObject(o.name);
                a.transform.parent = e.transform;
                AudioSource audio = a.AddComponent<AudioSource>();
                audio.playOnAwake = false;
                // Music sources loop and start silent; xFadeMusic starts them and raises the
                // volume.
                audio.loop = true;
                audio.clip = o as AudioClip;
                audio.volume = 0;
                audio.priority = 126;
                // Dictionary.Add throws on an existing key, so two assets with the same name in
                // one folder stop the load partway through.
                timePlaying.Add(SEARCH_KEY, -audio.clip.length);
            }
        }
        if (OnMusicLoadFinishCallback != null)
        {
            OnMusicLoadFinishCallback();
        }
    }

    /// <summary>
    /// Same steps as LoadMusic, but the assets come from the caller instead of Resources.
    /// </summary>
    public void LoadMusicEditor(string gameID, Object[] storedMusic)
    {
        if (musicholder.transform.Find(gameID) == null)
        {
            GameObject e = new GameObject(gameID);
            e.transform.parent = musicholder.transform;

            foreach (Object o in storedMusic)
            {
                if (o.name.Contains("_index"))
                {
                    continue;
                }
                music.Add(o.name);
                string SEARCH_KEY = ID_MUSIC + "/" + gameID + "/" + o.name;
                GameObject a = new GameObject(o.name);
                a.transform.parent = e.transform;
                AudioSource audio = a.AddComponent<AudioSource>();
                audio.playOnAwake = false;
                audio.loop = true;
                audio.clip = o as AudioClip;
                audio.volume = 0;
                audio.priority = 126;
                timePlaying.Add(SEARCH_KEY, -audio.clip.length);
            }
        }
        if (OnMusicLoadFinishCallback != null)
        {
            OnMusicLoadFinishCallback();
        }
    }

	/// <summary>
	/// Loads the text asset &lt;gameid in lower case&gt;_index from the bundle registered as gameID
	/// + Music, splits it on newlines and loads each entry by name. Empty lines, such as the one
	/// after a trailing newline, are skipped.
	/// </summary>
	public Object[] GrabMusicAssetBundle(string gameID)
	{
		var bundle = AssetsManager.instance.addonBundles[ gameID + ID_MUSIC ];
		var storedIndex = bundle.Load( gameID.ToLower() + "_index", typeof( TextAsset ) ) as TextAsset;
		var keys = storedIndex.text.Split('\n');
		
		var fileList = new List<Object>();
		for( int i = 0; i < keys.Length; i++ )
		{
			if(keys[i] == string.Empty)
				continue;
			fileList.Add( bundle.Load( keys[i] ) );
		}
		return fileList.ToArray();
	}

	/// <summary>
	/// Bundle form of LoadMusic; the asset list comes only from the index entries, so no _index
	/// filter is applied here.
	/// </summary>
	public void LoadMusicBundle(string gameID)
	{
		if (musicholder.transform.Find(gameID) == null)
		{
			GameObject e = new GameObject(gameID);
			e.transform.parent = musicholder.transform;

			Object[] resources = GrabMusicAssetBundle(gameID);
			foreach (Object o in resources)
			{
				music.Add(o.name);
				string SEARCH_KEY = ID_MUSIC + "/" + gameID + "/" + o.name;
				GameObject a = new GameObject(o.name);
				a.transform.parent = e.transform;
				AudioSource audio = a.AddComponent<AudioSource>();
				audio.playOnAwake = false;
				audio.loop = true;
				audio.clip = o as AudioClip;
				audio.volume = 0;
				audio.priority = 126;
				timePlaying.Add(SEARCH_KEY, -audio.clip.length);
			}
		}
		
		if (OnMusicLoadFinishCallback != null)
		{
			OnMusicLoadFinishCallback();
		}
	}

    /// <summary>
    /// Removes the group's names and timing entries, then destroys it; UnloadUnusedAssets runs even
    /// when gameID had no group. music.Remove drops only one occurrence of each name.
    /// </summary>
    public void UnloadMusic(string gameID)
    {
        Transform mgroup = musicholder.transform.Find(gameID);
        if (mgroup != null)
        {
            foreach (Transform gmusic in mgroup)
            {
                music.Remove(gmusic.name);
                string SEARCH_KEY = ID_MUSIC + "/" + gameID + "/" + gmusic.name;
                timePlaying.Remove(SEARCH_KEY);
            }
            // Destroy takes effect at the end of the frame, so until then Find still sees the
            // group and a LoadMusic for the same gameID would skip it.
            Destroy(mgroup.gameObject);
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Stops non-music loops and the current voice-over, then removes every handler from all four
    /// static callbacks, leaving each of them null.
    /// </summary>
    public void CleanAllCallbacks() //in case some prefabs dont get deleted
    {
        StopLoopingSounds();
        StopVoiceOver();
        if (OnVOFinishCallback != null && OnVOFinishCallback.GetInvocationList() != null)
        {
            // GetInvocationList returns a snapshot, so reassigning the delegate inside the loop
            // does not disturb the iteration.
            foreach (VOFinishCallback c in OnVOFinishCallback.GetInvocationList())
            {
                OnVOFinishCallback -= c;
            }
        }
        if (OnVOLoadFinishCallback != null && OnVOLoadFinishCallback.GetInvocationList() != null)
        {
            foreach (VOLoadFinishCallback c in OnVOLoadFinishCallback.GetInvocationList())
            {
                OnVOLoadFinishCallback -= c;
            }
        }
        if (OnSFXLoadFinishCallback != null && OnSFXLoadFinishCallback.GetInvocationList() != null)
        {
            foreach (SFXLoadFinishCallback c in OnSFXLoadFinishCallback.GetInvocationList())
            {
                OnSFXLoadFinishCallback -= c;
            }
        }
        if (OnMusicLoadFinishCallback != null && OnMusicLoadFinishCallback.GetInvocationList() != null)
        {
            foreach (MusicLoadFinishCallback c in OnMusicLoadFinishCallback.GetInvocationList())
            {
                OnMusicLoadFinishCallback -= c;
            }
        }
    }

    /// <summary>
    /// Stops every looping source under the manager whose object name is not in the music list, so
    /// music keeps playing. A looping SFX that shares a name with any loaded track is skipped as
    /// well.
    /// </summary>
    public void StopLoopingSounds()
    {
        foreach (AudioSource sou in soundObject.GetComponentsInChildren<AudioSource>())
        {
            if (sou.loop == true)
            {
                if (!music.Contains(sou.name))
                {
                    sou.Stop();
                }
            }
        }
    }

    /// <summary>
    /// For non-looping sounds the answer comes from timePlaying and the clip length rather than
    /// from the source's own state: a 2 s clip started at 10 reads as playing until Time.time 12.
    /// Looping sounds report isPlaying.
    /// </summary>
    public bool isPlayingSound(string name, string holderID, string gameID)
    {
        string SEARCH_KEY = holderID + "/" + gameID + "/" + name;
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        if (soundObject.Find(SEARCH_KEY) == null)
        {
            print("isPlayingSound - NOT FOUND: " + name);
            return false;
        }
        if (soundObject.Find(SEARCH_KEY).audio.loop == false)
        {
            if (Time.time - timePlaying[SEARCH_KEY] >= soundObject.Find(SEARCH_KEY).audio.clip.length)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return soundObject.Find(SEARCH_KEY).audio.isPlaying;
        }
    }

    /// <summary>
    /// Takes a full holder/gameID/clip path, as PlaySound passes it, and expects that path to
    /// exist; unlike the overload above it makes no lookup check.
    /// </summary>
    public bool isPlayingSound(string name)
    {
        if (name == string.Empty)
            return false;

        if (soundObject.Find(name).audio.loop == false)
        {
            if (Time.time - timePlaying[name] >= soundObject.Find(name).audio.clip.length)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return soundObject.Find(name).audio.isPlaying;
        }
    }

    /// <summary>
    /// Reads a music source in the shared group only, with no check that the source exists.
    /// </summary>
    public float getVolume(string name)
    {
        string SEARCH_KEY = ID_MUSIC + "/" + ID_SHARED + "/" + name;
        if (string.IsNullOrEmpty(name))
        { return 0; }
        return soundObject.Find(SEARCH_KEY).audio.volume;
    }

    /// <summary>
    /// Returns 0 for an empty name or a missing source, which also ends the fade loops in
    /// xFadeMusic when the track is gone.
    /// </summary>
    public float getVolume(string name, string gameID)
    {
        string SEARCH_KEY = ID_MUSIC + "/" + gameID + "/" + name;
        if (string.IsNullOrEmpty(name))
        { return 0; }
        if (soundObject.Find(SEARCH_KEY) == null)
        {
            return 0;
        }
        return soundObject.Find(SEARCH_KEY).audio.volume;
    }

    /// <summary>
    /// Writes to a music source in the shared group only, with no check that the source exists.
    /// </summary>
    public void changeVolume(string name, float vol = 1)
    {
        string SEARCH_KEY = ID_MUSIC + "/" + ID_SHARED + "/" + name;
        if (string.IsNullOrEmpty(name))
        { return; }
        soundObject.Find(SEARCH_KEY).audio.volume = vol;
    }

    /// <summary>
    /// Ignores an empty name or a missing source; it always looks under the music holder, whatever
    /// kind of sound is named.
    /// </summary>
    public void changeVolume(string name, string gameID, float vol = 1)
    {
        string SEARCH_KEY = ID_MUSIC + "/" + gameID + "/" + name;
        if (string.IsNullOrEmpty(name))
        { return; }
        if (soundObject.Find(SEARCH_KEY) == null)
        {
            return;
        }
        soundObject.Find(SEARCH_KEY).audio.volume = vol;
    }

    /// <summary>
    /// Finds the source at holderID/gameID/name, applies pitch and volume, then either fires it as
    /// a one-shot (immediate or delayed) or starts it as a loop if it is idle. Returns the source,
    /// or null if the name is empty, the path is missing or overrideSame blocks the play.
    /// </summary>
    public AudioSource PlaySound(string name, string holderID = ID_SFX, string gameID = ID_SHARED, bool oneshot = true, bool loop = true, float delay = 0, float pitch = 1, float volume = 1, bool overrideSame = true)
    {
        string SEARCH_KEY = holderID + "/" + gameID + "/" + name;
        if (string.IsNullOrEmpty(name)) 
        { 
            return null; 
        }
        if (!soundObject.Find(SEARCH_KEY))
        {
            Debug.LogWarning("Cannot find sound: " + SEARCH_KEY);
            return null;
        }
        // Pitch and volume are set before the overrideSame check, so they change even when the
        // call then returns null.
        AudioSource aSou = soundObject.Find(SEARCH_KEY).audio;
        aSou.pitch = pitch;
        aSou.volume = volume;

        // With overrideSame false, a sound still inside its timed length, or a looping one still
        // sounding, is not restarted.
        if (overrideSame == false && isPlayingSound(SEARCH_KEY))
        {
            return null;
        }

        if (oneshot == true)
        {
            // A delayed start is recorded at its future start time, so the sound counts as playing
            // through the delay plus its length: with delay 1 and a 2 s clip from Time.time 5, it
            // plays until 8.
            if (delay > 0)
            {
                aSou.PlayDelayed(delay);
                timePlaying[SEARCH_KEY] = Time.time + delay;
            }
            else
            {
                // PlayOneShot can overlap an earlier play on the same source; the recorded start
                // time is overwritten either way.
                aSou.PlayOneShot(aSou.clip);
                timePlaying[SEARCH_KEY] = Time.time;
            }
        }
        else if (!isPlayingSound(SEARCH_KEY))
        {
            // This non-oneshot path runs only when the source is idle and leaves timePlaying
            // unchanged; xFadeMusic uses it, and a looping source is then tracked through
            // isPlaying.
            aSou.loop = loop;
            aSou.PlayDelayed(delay);
        }
        return aSou;
    }

    /// <summary>
    /// Returns quietly if soundObject is unset or name is empty, and logs a warning if the path is
    /// missing.
    /// </summary>
    public void StopSound(string name, string holderID = ID_SFX, string gameID = ID_SHARED)
    {
        string SEARCH_KEY = holderID + "/" + gameID + "/" + name;
        if (soundObject == null) 
        { 
            return; 
        }

        if (string.IsNullOrEmpty(name)) 
        { 
            return; 
        }
        
        if(!soundObject.Find(SEARCH_KEY))
        {
            Debug.LogWarning("Cannot find sound: " + SEARCH_KEY);
            return;
        }

        soundObject.Find(SEARCH_KEY).audio.Stop();
    }

    /// <summary>
    /// Both mute helpers take a full path relative to the manager, such as a holder/gameID/clip
    /// path, and do no existence check.
    /// </summary>
    public void muteSound(string name)
    {
        soundObject.Find(name).audio.mute = true;
    }

    public void unmuteSound(string name)
    {
        soundObject.Find(name).audio.mute = false;
    }

    public bool isFading = false;
    /// <summary>
    /// The mute flags keep the last value given to MuteSFX or MuteMusic; the loaders don't read
    /// them, so only sources that exist at the time of the call change.
    /// </summary>
    public bool musicMuted = false;
    public bool sfxMuted = false;
    public bool forceDuck;

    public void MuteSFX(bool mute)
    {
        sfxMuted = mute;
        foreach (AudioSource source in sfxholder.GetComponentsInChildren<AudioSource>())
        {
            source.mute = sfxMuted;
        }
    }

    public void MuteMusic(bool mute)
    {
        musicMuted = mute;
        foreach (AudioSource source in musicholder.GetComponentsInChildren<AudioSource>())
        {
            source.mute = musicMuted;
        }
    }

    /// <summary>
    /// Name and game ID of the track xFadeMusic last switched to; an empty name means no track.
    /// </summary>
    public string currentMusic = string.Empty;
    public string currentMusicID = string.Empty;
    /// <summary>
    /// Default target volume for music that is faded in.
    /// </summary>
    public const float MusicFadeVolume = 0.35f;
    
    /// <summary>
    /// Cross-fades to an empty name, which fades the current track out and leaves no track.
    /// </summary>
    public void StopMusic()
    {
        instance.StartCoroutine(instance.xFadeMusic(string.Empty, true, -1, ID_SHARED));
    }

    /// <summary>
    /// Coroutine that fades the current track out over several frames, stops it, records the new
    /// name and gameID, and, unless told not to, starts the new track silent and fades it up to the
    /// target volume.
    /// </summary>
    public IEnumerator xFadeMusic(string name, bool dontFadeIn = false, float overrideMusicVolume = -1, string gameID = ID_SHARED)
    {
        if (string.IsNullOrEmpty(name))
        {
            // An empty name means fade out only.
            dontFadeIn = true;
        }
        float fadeVolume = MusicFadeVolume;
        // -1 is the sentinel for using MusicFadeVolume.
        if (overrideMusicVolume != -1)
        {
            fadeVolume = overrideMusicVolume;
        }
        
        // Asking for the track that is already current sets it straight to the target volume, with
        // no fade and no restart.
        if (currentMusic == name)
        {
            changeVolume(name, currentMusicID, fadeVolume);
            isFading = false;
            yield break;
        }
        
        if (currentMusic != string.Empty)
        {
            // Steps down by fadeSpeed each frame, so from 0.35 at 0.05 per step the fade takes
            // about seven frames.
            while (getVolume(currentMusic, currentMusicID) > 0)
            {
                changeVolume(currentMusic, currentMusicID, getVolume(currentMusic, currentMusicID) - fadeSpeed);
                yield return null;
            }
            // Forces exactly 0 before stopping, since the last step may leave a small remainder.
            changeVolume(currentMusic, currentMusicID, 0);
            StopSound(currentMusic, ID_MUSIC, currentMusicID);
        }
        // The new name is recorded even when empty, which is how StopMusic leaves no current
        // track.
        currentMusic = name;
        currentMusicID = gameID;
        if (!dontFadeIn)
        {
            // Starts the looping source at volume 0 through PlaySound's non-oneshot path, which
            // skips the play if the source is already sounding.
            PlaySound(currentMusic, ID_MUSIC, currentMusicID, false, true, 0, 1, 0);
            while (getVolume(currentMusic, currentMusicID) < fadeVolume)
            {
                changeVolume(currentMusic, currentMusicID, getVolume(currentMusic, currentMusicID) + fadeSpeed);
                yield return null;
            }
            // Sets the exact target, since the last step can overshoot it.
            changeVolume(currentMusic, currentMusicID, fadeVolume);
        }
        isFading = false;
    }

    /// <summary>
    /// Coroutine that steps currentMusic in currentMusicID down to vol by fadeSpeed per frame; it
    /// does nothing when no track is current.
    /// </summary>
    public IEnumerator lowerVolume(string name, float vol)
    {
        if (currentMusic != string.Empty)
        {
            // If the track is already at or below vol, the loop is skipped and the line after it
            // sets the volume straight to vol, raising it if needed.
            while (getVolume(currentMusic, currentMusicID) > vol)
            {
                changeVolume(currentMusic, currentMusicID, getVolume(currentMusic, currentMusicID) - fadeSpeed);
                yield return null;
            }
            changeVolume(currentMusic, currentMusicID, vol);
        }
    }

    /// <summary>
    /// Mirror of lowerVolume: it steps up, then sets exactly vol, so a track louder than vol drops
    /// straight to it.
    /// </summary>
    public IEnumerator raiseVolume(string name, float vol)
    {
        if (currentMusic != string.Empty)
        {
            while (getVolume(currentMusic, currentMusicID) < vol)
            {
                changeVolume(currentMusic, currentMusicID, getVolume(currentMusic, currentMusicID) + fadeSpeed);
                yield return null;
            }
            changeVolume(currentMusic, currentMusicID, vol);
        }
    }

    /// <summary>
    /// Loads SFX from Resources Sounds/SFX/&lt;gameID&gt;; unlike music, these sources keep Unity's
    /// default loop and volume settings.
    /// </summary>
    public void LoadSFX(string gameID)
    {
        //get all sounds in directory
        if (sfxholder.transform.Find(gameID) == null)
        {
            GameObject e = new GameObject(gameID);
            e.transform.parent = sfxholder.transform;

            Object[] resources = Resources.LoadAll("Sounds/SFX/" + gameID);
            foreach (Object o in resources)
            {
                if (o.name.Contains("_index"))
                {
                    continue;
                }
                sfx.Add(o.name);
                string SEARCH_KEY = ID_SFX + "/" + gameID + "/" + o.name;
                GameObject a = new GameObject(o.name);
                a.transform.parent = e.transform;
                AudioSource audio = a.AddComponent<AudioSource>();
                audio.playOnAwake = false;
                audio.clip = o as AudioClip;
                timePlaying.Add(SEARCH_KEY, -audio.clip.length);
            }
        }
        if (OnSFXLoadFinishCallback != null)
        {
            OnSFXLoadFinishCallback();
        }
    }

    public void LoadSFXEditor(string gameID, Object[] storedSFX)
    {
        if (sfxholder.transform.Find(gameID) == null)
        {
            GameObject e = new GameObject(gameID);
            e.transform.parent = sfxholder.transform;

            foreach (Object o in storedSFX)
            {
                if (o.name.Contains("_index"))
                {
                    continue;
                }
                sfx.Add(o.name);
                string SEARCH_KEY = ID_SFX + "/" + gameID + "/" + o.name;
                GameObject a = new GameObject(o.name);
                a.transform.parent = e.transform;
                AudioSource audio = a.AddComponent<AudioSource>();
                audio.playOnAwake = false;
                audio.clip = o as AudioClip;
                timePlaying.Add(SEARCH_KEY, -audio.clip.length);
            }
        }
        if (OnSFXLoadFinishCallback != null)
        {
            OnSFXLoadFinishCallback();
        }
    }

	/// <summary>
	/// Uses the bundle registered as gameID + SFX and the same index format as
	/// GrabMusicAssetBundle.
	/// </summary>
	public Object[] GrabSFXAssetBundle(string gameID)
	{	
		var bundle = AssetsManager.instance.addonBundles[ gameID + ID_SFX ];
		var storedIndex = bundle.Load( gameID.ToLower() + "_index", typeof( TextAsset ) ) as TextAsset;
		var keys = storedIndex.text.Split('\n');
		
		var fileList = new List<Object>();
		for( int i = 0; i < keys.Length; i++ )
		{
			if(keys[i] == string.Empty)
				continue;
			fileList.Add( bundle.Load( keys[i] ) );
		}
		
		return fileList.ToArray();
	}
	
	public void LoadSFXBundle(string gameID)
	{
		if (sfxholder.transform.Find(gameID) == null)
		{
			GameObject e = new GameObject(gameID);
			e.transform.parent = sfxholder.transform;
			
			Object[] resources = GrabSFXAssetBundle(gameID);
			foreach (Object o in resources)
			{
				sfx.Add(o.name);
				string SEARCH_KEY = ID_SFX + "/" + gameID + "/" + o.name;
				GameObject a = new GameObject(o.name);
				a.transform.parent = e.transform;
				AudioSource audio = a.AddComponent<AudioSource>();
				audio.playOnAwake = false;
				audio.clip = o as AudioClip;
				timePlaying.Add(SEARCH_KEY, -audio.clip.length);
			}
		}

		if (OnSFXLoadFinishCallback != null)
		{
			OnSFXLoadFinishCallback();
		}
	}

    /// <summary>
    /// Same steps as UnloadMusic, applied to the SFX holder.
    /// </summary>
    public void UnloadSFX(string gameID)
    {
        Transform sgroup = sfxholder.transform.Find(gameID);
        if (sgroup != null)
        {
            foreach (Transform gsfx in sgroup)
            {
                sfx.Remove(gsfx.name);
                string SEARCH_KEY = ID_SFX + "/" + gameID + "/" + gsfx.name;
                timePlaying.Remove(SEARCH_KEY);
            }
            Destroy(sgroup.gameObject);
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Loads voice-over from Resources Sounds/VoiceOver/&lt;gameID&gt;, a folder name that matches
    /// ID_VO and so lines up with the holder's paths.
    /// </summary>
    public void LoadVoiceOver(string gameID)
    {
        //get all sounds in directory
        if (voiceoverholder.transform.Find(gameID) == null)
        {
            GameObject e = new GameObject(gameID);
            e.transform.parent = voiceoverholder.transform;

            Object[] resources = Resources.LoadAll("Sounds/VoiceOver/" + gameID);
            foreach (Object o in resources)
            {
                if (o.name.Contains("_index"))
                {
                    continue;
                }
                vo.Add(o.name);
                string SEARCH_KEY = ID_VO + "/" + gameID + "/" + o.name;
                GameObject a = new GameObject(o.name);
                a.transform.parent = e.transform;
                AudioSource audio = a.AddComponent<AudioSource>();
                audio.playOnAwake = false;
                audio.clip = o as AudioClip;
                timePlaying.Add(SEARCH_KEY, -audio.clip.length);
            }
        }
        if (OnVOLoadFinishCallback != null)
        {
            OnVOLoadFinishCallback();
        }
    }

    public void LoadVoiceOverEditor(string gameID, Object[] storedVO)
    {
        if (voiceoverholder.transform.Find(gameID) == null)
        {
            GameObject e = new GameObject(gameID);
            e.transform.parent = voiceoverholder.transform;

            foreach (Object o in storedVO)
            {
                if (o.name.Contains("_index"))
                {
                    continue;
                }
                vo.Add(o.name);
                string SEARCH_KEY = ID_VO + "/" + gameID + "/" + o.name;
                GameObject a = new GameObject(o.name);
                a.transform.parent = e.transform;
                AudioSource audio = a.AddComponent<AudioSource>();
                audio.playOnAwake = false;
                audio.clip = o as AudioClip;
                timePlaying.Add(SEARCH_KEY, -audio.clip.length);
            }
        }
        if (OnVOLoadFinishCallback != null)
        {
            OnVOLoadFinishCallback();
        }
    }

	/// <summary>
	/// Looks up the bundle registered under gameID followed by VO, and reads the same index format
	/// as the other bundle loaders.
	/// </summary>
	public Object[] GrabVOAssetBundle(string gameID)
	{
		var bundle = AssetsManager.instance.addonBundles[ gameID + "VO" ];
		var storedIndex = bundle.Load( gameID.ToLower() + "_index", typeof( TextAsset ) ) as TextAsset;
		var keys = storedIndex.text.Split('\n');
		
		var fileList = new List<Object>();
		for( int i = 0; i < keys.Length; i++ )
		{
			if(keys[i] == string.Empty)
				continue;
			fileList.Add( bundle.Load( keys[i] ) );
		}
		
		return fileList.ToArray();
	}

    public void LoadVoiceOverBundle(string gameID)
    {
        if (voiceoverholder.transform.Find(gameID) == null)
        {
            GameObject e = new GameObject(gameID);
            e.transform.parent = voiceoverholder.transform;
			
			Object[] resources = GrabVOAssetBundle(gameID);
            foreach (Object o in resources)
            {
                vo.Add(o.name);
                string SEARCH_KEY = ID_VO + "/" + gameID + "/" + o.name;
                GameObject a = new GameObject(o.name);
                a.transform.parent = e.transform;
                AudioSource audio = a.AddComponent<AudioSource>();
                audio.playOnAwake = false;
                audio.clip = o as AudioClip;
                timePlaying.Add(SEARCH_KEY, -audio.clip.length);
            }
        }
        if (OnVOLoadFinishCallback != null)
        {
            OnVOLoadFinishCallback();
        }
    }

    /// <summary>
    /// Stops the current line and drops any queued chain before removing the group.
    /// </summary>
    public void UnloadVoiceOver(string gameID)
    {
        StopVoiceOver();
        Transform vgroup = voiceoverholder.transform.Find(gameID);
        if (vgroup != null)
        {
            foreach (Transform gvo in vgroup)
            {
                vo.Remove(gvo.name);
                string SEARCH_KEY = ID_VO + "/" + gameID + "/" + gvo.name;
                timePlaying.Remove(SEARCH_KEY);
            }
            Destroy(vgroup.gameObject);
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Plays one voice-over line as a one-shot through PlaySound and keeps its source in
    /// currentVoiceOver. With isChain true, it is being called from Update for the head of a chain.
    /// </summary>
    public AudioSource PlayVoiceOver(string name, string gameID, float delay = 0, bool dontOverride = false, bool isChain = false)
    {
        // A direct call resets isVoiceoverPlaying, the flag PlayVoiceOverChain keeps set until its
        // last line ends.
        if (!isChain)
        {
            isVoiceoverPlaying = false;
        }
        if (dontOverride == true)
        {
            if (isChain || !isVoiceoverPlaying)
            {
                // With dontOverride, a new line starts when nothing is current or when the
                // requested line itself is past its length plus gap. A request for a line still
                // within that span is ignored, and the current source is returned.
                if (currentVoiceOver == null)
                {
                    // StopVoiceOver(true) silences the previous line but keeps any queued chain.
                    StopVoiceOver(true);
                    currentVoiceOver = PlaySound(name, ID_VO, gameID, true, false, delay, 1, 1);
                }
                else if (!isPlayingVoiceover(name, gameID))
                {
                    StopVoiceOver(true);
                    currentVoiceOver = PlaySound(name, ID_VO, gameID, true, false, delay, 1, 1);
                }
            }
        }
        else
        {
            StopVoiceOver(true);
            currentVoiceOver = PlaySound(name, ID_VO, gameID, true, false, delay, 1, 1);
        }
        return currentVoiceOver;
    }

    /// <summary>
    /// Source of the line PlayVoiceOver last started; it is null after StopVoiceOver or when
    /// PlaySound could not find the clip.
    /// </summary>
    public AudioSource currentVoiceOver;

    /// <summary>
    /// With stopChain false the queued chain is discarded; with true the chain survives and
    /// isPlayingChain is set, so Update treats its head as started.
    /// </summary>
    public void StopVoiceOver(bool stopChain = false)
    {
        if (currentVoiceOver != null)
        {
            currentVoiceOver.Stop();
        }
        currentVoiceOver = null;
        isPlayingChain = stopChain;
        if (!isPlayingChain)
        {
            voiceoverChain = null;
        }
    }

    /// <summary>
    /// Adds voiceoverGap to the clip length, so a 2 s line started at 10 counts as playing until
    /// 12.5. A missing line logs a warning and returns false, which lets Update drop it on the next
    /// check.
    /// </summary>
    public bool isPlayingVoiceover(string name, string gameID)
    {
        if (!voiceoverholder.transform.Find(gameID + "/" + name))
        {
            
            Debug.LogWarning("Cannot find vo: " + name);
            return false;
        }
        if (name == string.Empty)
            return false;

        if (voiceoverholder.transform.Find(gameID + "/" + name).audio.loop == false)
        {
            if (Time.time - timePlaying[ID_VO + "/" + gameID + "/" + name] >= voiceoverholder.transform.Find(gameID + "/" + name).audio.clip.length + voiceoverGap)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return voiceoverholder.transform.Find(gameID + "/" + name).audio.isPlaying;
        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes its maximum, so the index runs from 0 to Length-1;
    /// an empty array makes index 0 out of range.
    /// </summary>
    public void PlayVoiceOverRandom(string[] name, string gameID, float delay = 0, bool dontOverride = false)
    {
        PlayVoiceOver(name[Random.Range(0, name.Length)], gameID, delay, dontOverride);
    }

    /// <summary>
    /// Queued lines, each stored as name, gameID, delay text and dontOverride text; Update parses
    /// them back.
    /// </summary>
    private List<string[]> voiceoverChain;
    /// <summary>
    /// True once Update has started the head entry and is waiting for it to end.
    /// </summary>
    private bool isPlayingChain = false;
    private bool isVoiceoverPlaying = false;
    /// <summary>
    /// Extra seconds added after each line's length in isPlayingVoiceover.
    /// </summary>
    private float voiceoverGap = 0.5f;

    /// <summary>
    /// Replaces any queued chain and plays nothing itself; the next Update starts the first line.
    /// Every line gets the same gameID, delay and dontOverride.
    /// </summary>
    public void PlayVoiceOverChain(string[] name, string gameID, float delay = 0, bool dontOverride = false)
    {
        isVoiceoverPlaying = true;
        isPlayingChain = false;
        voiceoverChain = new List<string[]>();
        for (int i = 0; i < name.Length; i++)
        {
            voiceoverChain.Add(new string[] { name[i], gameID, delay.ToString(), dontOverride.ToString() });
        }
    }

    /// <summary>
    /// Plays the chain one entry at a time: it starts the head, then checks it each frame until its
    /// length plus gap has passed. It then drops the head, and the next frame starts the following
    /// entry. After the last entry it fires OnVOFinishCallback. A delayed line counts from
    /// Time.time plus delay, so each line's delay is waited out as well.
    /// </summary>
    private void Update()
    {
        if (voiceoverChain != null && voiceoverChain.Count > 0)
        {
            if (!isPlayingChain)
            {
                // Marks the head as started; the StopVoiceOver(true) inside PlayVoiceOver keeps
                // this true and leaves the chain queued.
                isPlayingChain = true;
                PlayVoiceOver(voiceoverChain[0][0], voiceoverChain[0][1], float.Parse(voiceoverChain[0][2]), bool.Parse(voiceoverChain[0][3]), true);
            }
            else
            {
                if (!isPlayingVoiceover(voiceoverChain[0][0], voiceoverChain[0][1]))
                {
                    // Clearing isPlayingChain makes the next frame start the new head through the
                    // branch above.
                    voiceoverChain.RemoveAt(0);
                    isPlayingChain = false;
                    if (voiceoverChain.Count <= 0)
                    {
                        isVoiceoverPlaying = false;
                        if (OnVOFinishCallback != null)
                        {
                            OnVOFinishCallback();
                        }
                    }
                }
            }
        }
    }

    //static Resource Sound Folder Names
	public const string ID_SFX = "SFX";
	/// <summary>
	/// ID_SFX, ID_VO and ID_MUSIC name the three holder objects and begin every lookup path; they
	/// also match the Resources folder names their loaders read.
	/// </summary>
	public const string ID_VO = "VoiceOver";
	public const string ID_MUSIC = "Music";
	/// <summary>
	/// Game ID loaded in Awake and the default group for PlaySound, StopSound, xFadeMusic and the
	/// single-name volume methods.
	/// </summary>
	public const string ID_SHARED = "All";
	public const string ID_ART = "Art";
	public const string ID_NOODLE = "Noodle";
	public const string ID_GOOBERT = "Goobert";
	public const string ID_OOPS = "Oops";
	public const string ID_PET = "Pet";
	
    /// <summary>
    /// Volume change per frame in every fade; halving it doubles the number of frames a fade takes.
    /// </summary>
    private float fadeSpeed = 0.05f;

    /// <summary>
    /// Created in Awake under the manager; each holds the per-game groups for one kind of sound.
    /// </summary>
    private GameObject sfxholder;
    private GameObject voiceoverholder;
    private GameObject musicholder;
}
