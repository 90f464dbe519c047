/*
 * Wraps one AudioClip and its own AudioSource on a child GameObject, and drives playback, delayed
 * starts, fades, pausing on freeze and end-of-playback notification from a per-frame DoUpdate. The
 * static Create methods build the object and call Init, which must run before any other member
 * because they all use the source and clip. Each frame DoUpdate first counts down a pending PlayAt
 * delay, then detects a finished source so onFinish fires once. It then recomputes the volume as
 * the item's own level times the category level from the getter, scaled by fade progress. All
 * volume writes pass through SetActualVolume.
 */
using System;
using UnityEngine;

public class AudioItem : MonoBehaviourEx 
{
    public const float DEFAULT_FADE_TIME = 0.5f;
    /// <summary>
    /// Applied after clamping in SetActualVolume, so the AudioSource volume never exceeds 0.8.
    /// </summary>
    public const float GLOBAL_VOLUME_FACTOR = 0.8f;

    protected AudioSource m_source;
    protected AudioClip m_clip;
    
    private float m_volume = 1.0f;
    public float volume
    {
        get { return m_volume; }
        // Per-item level in 0..1; on every update it is multiplied by the category level from
        // m_volumeGetter.
        set { m_volume = Mathf.Clamp01(value); }
    }

    public bool cyclic
    {
        get { return m_source.loop; }
        set { m_source.loop = value; }
    }

    public float length
    {
        get { return m_clip.length; }
    }

    public float time
    {
        get { return m_source.time; }
    }

    private Func<float> m_volumeGetter;

    private bool m_wasPlayingOnFreeze;
    /// <summary>
    /// Set on each update while the source plays and cleared by Stop, Pause and a completed
    /// fade-out. A source that ends by itself therefore fires OnFinish exactly once, on the next
    /// update.
    /// </summary>
    private bool m_wasPlayingOnLastUpdate;

    public AudioItem()
	{      
	}
	
	public static AudioItem Create(string audioResourceName, GameObject parent, Func<float> volumeGetter)
	{
        // The as-cast yields null both for a missing path and for an asset that is not an
        // AudioClip.
        AudioClip clip = Resources.Load(audioResourceName) as AudioClip;
		if(clip == null)
		{
			Debug.Log("Cannot load audio clip " + audioResourceName);
			return null;
		}
		
		AudioItem newItem = AudioItem.Create(clip, parent, volumeGetter);
		// Overrides the clip name set by the other overload, so the object carries the full
		// resource path.
		newItem.name = audioResourceName;
		
		return newItem;
	}

    public static AudioItem Create(AudioClip clip, GameObject parent, Func<float> volumeGetter)
    {
        if(clip == null)
            return null;

        GameObject scope = new GameObject();
        scope.transform.parent = parent.transform;
        scope.name = clip.name;

        AudioItem newItem = scope.AddComponent<AudioItem>();
        AudioSource source = scope.AddComponent<AudioSource>();
        // Keeps the source silent until Play or PlayOneShot is called.
        source.playOnAwake = false;

        newItem.Init(source, clip, volumeGetter);

        return newItem;
    }

    public void Init(AudioSource source, AudioClip clip, Func<float> volumeGetter)
    {
        m_source = source;
        m_clip = clip;
        m_source.clip = m_clip;

        m_volumeGetter = volumeGetter;
    }

    public virtual void Play()
    {
        PrepareVolume();
        m_source.Play();
    }

    public void PlayFrom(float time)
    {
        if (time < 0)
            time = 0;

        // Wraps the offset into the clip length: for a 3 s clip, a request of 7 s becomes 4 and
        // then 1. Unlike Play, this does not call PrepareVolume first.
        while(time > m_clip.length)
        {
            time -= m_clip.length;
        }
         m_source.time = time;
         m_source.Play();
    }

    /// <summary>
    /// Seconds left before a scheduled Play. Any value not above zero means nothing is pending, so
    /// PlayAt with zero or a negative time never starts playback.
    /// </summary>
    private float m_playDelay = -1;
    public void PlayAt(float time)
    {
        m_playDelay = time;
    }

    public void PlayMultiShot()
    {
        PrepareVolume();
        // PlayOneShot lets overlapping copies of the clip sound on the same source.
        m_source.PlayOneShot(m_clip);
    }

    public void Continue()
    {
        // Restarts only when idle; a source that is already playing is left untouched.
        if (m_source.isPlaying == false)
            Play();
    }

    public void Stop()
    {
        m_wasPlayingOnFreeze = false;
        m_wasPlayingOnLastUpdate = false;
        m_source.Stop();
        m_playDelay = -1;
    }

    public void Pause()
    {
        m_source.Pause();
        m_wasPlayingOnFreeze = false;
        m_wasPlayingOnLastUpdate = false;
    }

    public void FadeIn()
    {
        FadeIn(DEFAULT_FADE_TIME);
    }

    public void FadeIn(float time)
    {
        m_fadingIn = time;
        m_fadeTime = time;
        // Silences the source at once. The ramp back up happens in DoUpdate only while the source
        // is playing, so FadeIn does not start playback by itself.
        SetActualVolume(0);
        m_fadingOut = -1;
    }

    public void FadeOut()
    {
        FadeOut(DEFAULT_FADE_TIME);
    }

    private float m_fadingIn = -1;
    private float m_fadingOut = -1;
    private float m_fadeTime = -1;
    private float m_actualVolume = 1.0f;
    public void FadeOut(float time)
    {
        m_fadingOut = time;
        m_fadeTime = time;
        m_fadingIn = -1;
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // Leftover time after the delay expires is carried on: with 0.1 s pending and a 0.25 s
        // frame, the delay reaches -0.15, Play runs, and the rest of the update uses 0.15 s. While
        // still waiting, the update returns early and skips finish detection and volume.
        if(m_playDelay > 0)
        {
            m_playDelay -= timeDelta;
            if(m_playDelay <= 0)
            {
                Play();
                timeDelta = -m_playDelay;
                m_playDelay = -1;

            }
            else
            {
                return;
            }
        }

        if(m_source.isPlaying == false)
        {
            if(m_wasPlayingOnLastUpdate)
            {
                OnFinish();
                m_wasPlayingOnLastUpdate = false;
            }            
            return;
        }

        m_wasPlayingOnLastUpdate = true;
        float volume = m_volumeGetter();
        if(m_fadingIn > 0)
        {
            m_fadingIn -= timeDelta;
            if(m_fadingIn <= 0)
            {
                SetActualVolume(m_volume * volume);
            }
            else
            {
                // Linear ramp: with a 0.5 s fade and 0.3 s left, the factor is (0.5 - 0.3) / 0.5 =
                // 0.4 of the full level.
                SetActualVolume(((m_fadeTime - m_fadingIn) / m_fadeTime) * m_volume * volume);
            }
            return;
        }

        if(m_fadingOut > 0)
        {
            m_fadingOut -= timeDelta;
            if(m_fadingOut <= 0)
            {
                // A completed fade-out stops the source and fires OnFinish directly. The flag is
                // cleared so the next update does not fire it a second time.
                m_source.Stop();
                m_wasPlayingOnLastUpdate = false;
                OnFinish();
            }
            else
            {
                SetActualVolume((m_fadingOut / m_fadeTime) * m_volume * volume);
            }
            return;
        }
        SetActualVolume(m_volume * volume);
    }

    private void PrepareVolume()
    {
        // Starting during a fade-in begins from silence, so the ramp is not skipped.
        if(m_fadingIn > 0)
        {
            SetActualVolume(0);
        }
        else
        {
            SetActualVolume(volume * m_volumeGetter());
        }
    }

    public override void OnFreeze()
    {
        base.OnFreeze();

        // Remembers whether to resume later. Stop and Pause clear this, so a sound stopped while
        // frozen stays stopped on unfreeze.
        m_wasPlayingOnFreeze = m_source.isPlaying;
        if (m_wasPlayingOnFreeze)
            m_source.Pause();
    }

    public override void OnUnFreeze()
    {
        base.OnUnFreeze();
        if (m_wasPlayingOnFreeze)
        {
            m_source.Play();
            m_wasPlayingOnFreeze = false;
        }
    }
	
	public override void WillDestroy()
	{
		Detach();
        // Fades out over one second and uses Unity's Invoke to call the method named Destroy after
        // that same second. onFinish is cleared so the end of the fade does not notify listeners.
        FadeOut(1);
        Invoke("Destroy", 1);
        onFinish = null;
	}

    private void SetActualVolume(float vol)
    {
        vol = Mathf.Clamp01(vol) * GLOBAL_VOLUME_FACTOR;
        // Example: 1.5 clamps to 1 and becomes 0.8. The write is skipped when the value is
        // unchanged, and the stored value is read back from the source.
        if(m_actualVolume != vol)
        {
            m_source.volume = vol;
            m_actualVolume = m_source.volume;
        }
    }

    public Action<AudioItem> onFinish;
    public virtual void OnFinish()
    {
        if (onFinish != null)
            onFinish(this);
    }

    public virtual bool UnloadIfUnused()
    {
        // A null source counts as unused, so items whose Init never ran are still destroyed.
        if (m_source == null || m_source.isPlaying == false)
        {
            GameObject.Destroy(gameObject);
            return true;
        }
        return false;
    }
}
