/*
 * Keeps one static instance that owns an AudioHost on its GameObject, and routes the static calls
 * through it; each call does nothing or returns null while no instance exists. Music plays one
 * track at a time: a newly started track fades in while the previous one fades out. Random play
 * chains tracks through an onFinish callback. Internoise follows the same one-at-a-time rule, and
 * sound effects go straight to the host.
 */
using System.Collections.Generic;
using UnityEngine;

// Music, sounds and internoise (ambient loops) that outlive screens; a component of app_root.
public class AudioSystem : MonoBehaviourEx
{
    private const string MUSIC_FOLDER = "music/";

    private static AudioSystem s_instance;

    /// <summary>
    /// Volumes are static, so they keep their values without an instance and across instances. The
    /// setters clamp to 0..1, so 1.5 becomes 1.
    /// </summary>
    private static float s_musicVolume = 0.5f;
    private static float s_soundVolume = 0.5f;
    private static float s_voiceVolume = 0.5f;
    private static float s_internoiseVolume = 0.5f;

    // every music track of the game, and those the story keeps out of the random play
    private static List<string> s_musicNames = new List<string>();
    private static List<string> s_lockedMusic = new List<string>();
    private static bool s_useUnlockedMusic;

    private AudioHost m_audioHost;
    private MusicItem m_currentMusic;
    private AudioItem m_currentInternoise;

    public static AudioSystem Instance
    {
        get { return s_instance; }
    }

    public MusicItem currentMusic
    {
        get { return m_currentMusic; }
    }

    public AudioItem currentInternoise
    {
        get { return m_currentInternoise; }
    }

    void Awake()
    {
        s_instance = this;
        m_audioHost = new AudioHost(gameObject);

        // Every clip in the music folder is loaded to learn its name, which fills the list random
        // play chooses from.
        foreach(Object clip in Resources.LoadAll(MUSIC_FOLDER, typeof(AudioClip)))
        {
            AddMusicName(clip.name);
        }
    }

    void OnDestroy()
    {
        // Only the instance that is still registered clears it, so a newer instance is not wiped
        // out when an older one is destroyed.
        if(s_instance == this)
        {
            s_instance = null;
        }
    }

    // volumes, 0..1: the profile's options
    public static float MusicVolume
    {
        get { return s_musicVolume; }
        set { s_musicVolume = Mathf.Clamp01(value); }
    }

    public static float SoundVolume
    {
        get { return s_soundVolume; }
        set { s_soundVolume = Mathf.Clamp01(value); }
    }

    public static float VoiceVolume
    {
        get { return s_voiceVolume; }
        set { s_voiceVolume = Mathf.Clamp01(value); }
    }

    public static float InternoiseVolume
    {
        get { return s_internoiseVolume; }
        set { s_internoiseVolume = Mathf.Clamp01(value); }
    }

    public static bool AudioEnabled
    {
        // True only while an instance exists and its component is enabled.
        get { return s_instance != null && s_instance.enabled; }
    }

    public static void Mute()
    {
        // AudioListener.volume is global, so this silences every source and leaves the
        // per-category volumes untouched.
        AudioListener.volume = 0;
    }

    public static void UnMute()
    {
        AudioListener.volume = 1;
    }

    // music
    public static MusicItem PlayMusic(string musicResourceName)
    {
        if(s_instance == null)
            return null;

        MusicItem item = s_instance.GetMusic(musicResourceName);
        if(item != null)
        {
            // A requested track loops; only random play uses non-looping tracks, so that they can
            // finish and chain.
            s_instance.StartMusic(item, true);
        }
        return item;
    }

    public static void PlayRandomMusic()
    {
        if(s_instance != null)
        {
            s_instance.PlayRandom(s_instance.m_currentMusic);
        }
    }

    public static void ContinueMusic()
    {
        if(s_instance == null)
            return;

        if(s_instance.m_currentMusic != null)
        {
            s_instance.m_currentMusic.Continue();
        }
        else
        {
            PlayRandomMusic();
        }
    }

    public static void StopMusic()
    {
        if(s_instance != null)
        {
            s_instance.FadeOutMusic();
        }
    }

    /// <summary>
    /// The name joins the known list even when locking fails; returns false when the name was
    /// already locked.
    /// </summary>
    public static bool LockMusic(string musicResourceName)
    {
        AddMusicName(musicResourceName);
        if(s_lockedMusic.Contains(musicResourceName))
            return false;

        s_lockedMusic.Add(musicResourceName);
        return true;
    }

    public static bool UnlockMusic(string musicResourceName)
    {
        AddMusicName(musicResourceName);
        // True only if the name was locked.
        return s_lockedMusic.Remove(musicResourceName);
    }

    public static void ResetUnlockedMusic()
    {
        s_lockedMusic.Clear();
    }

    // true: the random play takes only the music that is not locked
    public static void UseUnlockedMusic(bool use)
    {
        s_useUnlockedMusic = use;
    }

    // sounds
    public static AudioItem PlaySound(string soundResourceName, bool cyclic = false)
    {
        if(s_instance == null)
            return null;

        return s_instance.m_audioHost.PlaySound(soundResourceName, cyclic);
    }

    public static void StopSound(string soundResourceName)
    {
        if(s_instance != null)
        {
            s_instance.m_audioHost.StopSound(soundResourceName);
        }
    }

    public static AudioItem PlayInternoise(string soundResourceName)
    {
        if(s_instance == null)
            return null;

        AudioItem item = s_instance.m_audioHost.GetInternoiseItem(soundResourceName);
        // Asking for the internoise that is already current changes nothing and returns the same
        // item.
        if(item != null && item != s_instance.m_currentInternoise)
        {
            StopInternoise();
            item.cyclic = true;
            item.Play();
            item.FadeIn();
            s_instance.m_currentInternoise = item;
        }
        return item;
    }

    public static void StopInternoise()
    {
        if(s_instance != null && s_instance.m_currentInternoise != null)
        {
            s_instance.m_currentInternoise.FadeOut(1.0f);
            s_instance.m_currentInternoise = null;
        }
    }

    public static void UnloadUnusedData()
    {
        if(s_instance != null)
        {
            s_instance.m_audioHost.Clear();
        }
    }

    private static void AddMusicName(string musicResourceName)
    {
        if(!string.IsNullOrEmpty(musicResourceName) && !s_musicNames.Contains(musicResourceName))
        {
            s_musicNames.Add(musicResourceName);
        }
    }

    // a track of the random play is over: the next one
    private static void OnRandomMusicFinish(AudioItem item)
    {
        // Ignores callbacks from a track that is no longer current.
        if(s_instance != null && s_instance.m_currentMusic == item)
        {
            s_instance.m_currentMusic = null;
            s_instance.PlayRandom(item);
        }
    }

    private void PlayRandom(AudioItem previous)
    {
        List<string> names = new List<string>();
        foreach(string name in s_musicNames)
        {
            if(!s_useUnlockedMusic || !s_lockedMusic.Contains(name))
            {
                names.Add(name);
            }
        }
        // The track just played is dropped only when another remains. With names A and B after A,
        // only B can come; with A alone, A repeats. previous.name is the item's object name, which
        // MusicItem.Create sets to the clip name.
        if(names.Count > 1 && previous != null)
        {
            names.Remove(previous.name);
        }
        if(names.Count == 0)
            return;

        MusicItem item = GetMusic(names[Random.Range(0, names.Count)]);
        if(item != null)
        {
            // onFinish must be set after StartMusic, because StartMusic clears it.
            StartMusic(item, false);
            item.onFinish = OnRandomMusicFinish;
        }
    }

    private MusicItem GetMusic(string musicResourceName)
    {
        if(string.IsNullOrEmpty(musicResourceName))
            return null;

        AudioClip clip = Resources.Load(MUSIC_FOLDER + musicResourceName) as AudioClip;
        if(clip == null)
        {
            Debug.Log("Cannot load music " + musicResourceName);
            return null;
        }
        AddMusicName(musicResourceName);

        AudioItem item = null;
        // Items are keyed by clip name, so the same track reuses its existing item instead of
        // making another.
        if(m_audioHost.audioItems.TryGetValue(clip.name, out item))
            return item as MusicItem;

        return m_audioHost.AddMusicItem(clip);
    }

    private void StartMusic(MusicItem item, bool cyclic)
    {
        // Starting the current track again keeps it playing; only its looping flag and callback
        // are reset.
        if(item != m_currentMusic)
        {
            FadeOutMusic();
            item.Play();
            item.FadeIn();
            m_currentMusic = item;
        }
        item.cyclic = cyclic;
        item.onFinish = null;
    }

    private void FadeOutMusic()
    {
        if(m_currentMusic != null)
        {
            // Cleared before the fade so that a track fading out cannot start the next random one.
            m_currentMusic.onFinish = null;
            m_currentMusic.FadeOut();
            m_currentMusic = null;
        }
    }
}
