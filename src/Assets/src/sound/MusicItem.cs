/*
 * Audio item for music: it is built on its own child object named after the clip, and it frees its
 * clip when unloaded.
 */
using System;
using UnityEngine;

public class MusicItem : AudioItem
{
    public static new MusicItem Create(AudioClip clip, GameObject parent, Func<float> volumeGetter)
    {
        if(clip == null)
            return null;

        GameObject scope = new GameObject();
        scope.transform.parent = parent.transform;
        scope.name = clip.name;

        MusicItem newItem = scope.AddComponent<MusicItem>();
        AudioSource source = scope.AddComponent<AudioSource>();
        // With playOnAwake off, the new source stays silent until the item is played.
        source.playOnAwake = false;

        newItem.Init(source, clip, volumeGetter);

        return newItem;
    }

    // a music clip is loaded on its own: let it go with its item
    public override bool UnloadIfUnused()
    {
        if(!base.UnloadIfUnused())
            return false;

        // Runs only when the base call returned true; the clip's memory is then released.
        Resources.UnloadAsset(m_clip);
        return true;
    }
}
