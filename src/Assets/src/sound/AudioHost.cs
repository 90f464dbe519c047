/*
 * Caches one AudioItem per resource name under a single child GameObject and routes play, stop and
 * lookup requests to it. Each Get*Item method builds a key and passes it with a volume getter to
 * GetAudioItem. Sounds, internoise and voices get a "sounds/" prefix, while music uses the bare
 * name. GetAudioItem loads and stores the item on first use, so whichever category first requests
 * a name fixes the AudioSystem volume that item follows. The play and stop helpers fetch the item,
 * loading it if needed, then act on it, and return null when the clip cannot be loaded. Clear
 * drops only items that are not playing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioHost
{
    private GameObject m_root;
    /// <summary>
    /// Keyed by resource path for loaded clips and by clip name for items added through
    /// AddMusicItem; both kinds of key share this one map.
    /// </summary>
    private Dictionary<string, AudioItem> m_audioItems = new Dictionary<string, AudioItem>();

    public AudioHost(GameObject root)
    {
        // Every item is parented under this node, which hangs under the caller's root, so
        // destroying that root destroys every item with it.
        m_root = new GameObject("AudioHost");
        m_root.transform.parent = root.transform;
    }

    public Dictionary<string, AudioItem> audioItems
    {
        get { return m_audioItems; }
    }

    /// <summary>
    /// A failed load returns null and is not cached, so each later request for the same name calls
    /// Resources.Load again.
    /// </summary>
    private AudioItem GetAudioItem(string soundResourceName, Func<float> volumeGetter)
    {
        AudioItem item = null;
        if(!m_audioItems.TryGetValue(soundResourceName, out item))
        {
            item = AudioItem.Create(soundResourceName, m_root, volumeGetter);
            if(item != null)
            {
                m_audioItems.Add(soundResourceName, item);
            }
        }

        return item;
    }

    public AudioItem GetSoundItem(string soundResourceName)
    {
        return GetAudioItem("sounds/" + soundResourceName, GetSoundVolume);       
    }

    public MusicItem AddMusicItem(AudioClip clip)
    {
        // Unlike the Get methods this does not look in the cache first: Dictionary.Add throws if
        // an entry with the clip's name already exists.
        MusicItem item = MusicItem.Create(clip, m_root, GetMusicVolume);

        m_audioItems.Add(clip.name, item);

        return item;
    }

    public AudioItem GetInternoiseItem(string soundResourceName)
    {
        return GetAudioItem("sounds/" + soundResourceName, GetInternoiseVolume);       
    }

    public AudioItem GetMusicItem(string musicResourceName)
    {
        // No "sounds/" prefix here, so music names must be full resource paths.
        return GetAudioItem(musicResourceName, GetMusicVolume);        
    }

    public AudioItem GetVoiceItem(string voiceResourceName)
    {
        return GetAudioItem("sounds/" + voiceResourceName, GetVoiceVolume);        
    }

    private void RemoveItem(string soundResourceName)
    {
        if(m_audioItems.ContainsKey(soundResourceName))
        {
            m_audioItems.Remove(soundResourceName);
        }
    }
    
    public AudioItem PlaySound(string soundResourceName, bool cyclic)
    {
        // Returns null when the clip cannot be loaded, so callers must check before subscribing to
        // the item's onFinish.
        AudioItem item = GetSoundItem(soundResourceName);
        if(item != null)
        {
            item.Play();
            item.cyclic = cyclic;
            return item;
        }
        return null;
    }

    public AudioItem PlaySoundAt(string soundResourceName, float time)
    {
        // Only schedules playback: the item starts once its own DoUpdate has counted the delay
        // down (see AudioItem.PlayAt).
        AudioItem item = GetSoundItem(soundResourceName);
        if(item != null)
        {
            item.PlayAt(time);
            return item;
        }
        return null;
    }

    public AudioItem PlaySoundFrom(string soundResourceName, float time)
    {
        AudioItem item = GetSoundItem(soundResourceName);
        if (item != null)
        {
            item.PlayFrom(time);
            return item;
        }
        return null;
    }

    public AudioItem PlaySoundMultiShot(string soundResourceName)
    {
        AudioItem item = GetSoundItem(soundResourceName);
        if (item != null)
        {
            item.PlayMultiShot();
            return item;
        }
        return null;
    }

    public AudioItem ContinueSound(string soundResourceName)
    {
        AudioItem item = GetSoundItem(soundResourceName);
        if(item != null)
        {
            item.Continue();
            return item;
        }
        return null;
    }

    public void StopSound(string soundResourceName)
    {        
        // Stopping a name that was never played still loads and caches its clip, because the
        // lookup goes through GetSoundItem.
        AudioItem item = GetSoundItem(soundResourceName);
        if(item != null)
        {
            item.Stop();
        }
    }

    public AudioItem PlayVoice(string voiceResourceName)
    {
        AudioItem item = GetVoiceItem(voiceResourceName);
        if(item != null)
        {
            item.Play();
            return item;
        }
        return null;
    }

    public void StopVoice(string voiceResourceName)
    {
        AudioItem item = GetVoiceItem(voiceResourceName);
        if(item != null)
        {
            item.Stop();
        }
    }
       
	
    // volume getters
    private static float GetSoundVolume()
    {
        return AudioSystem.SoundVolume;
    }

    private static float GetMusicVolume()
    {
		return AudioSystem.MusicVolume;
    }

    private static float GetInternoiseVolume()
    {
		return AudioSystem.InternoiseVolume;
    }

    private static float GetVoiceVolume()
    {
		return AudioSystem.VoiceVolume;
    }

    public void Clear()
    {
        // Keys are copied to an array first because removing from a Dictionary while enumerating
        // its Keys throws.
        string[] keys = new string[m_audioItems.Keys.Count];
        m_audioItems.Keys.CopyTo(keys, 0);
        foreach(string resName in keys)
        {
            // UnloadIfUnused destroys the item's GameObject when it is idle and reports true, and
            // only then is the entry removed; playing items stay cached.
            if(m_audioItems[resName].UnloadIfUnused())
            {
                m_audioItems.Remove(resName);
            }
        }
    }  
}
