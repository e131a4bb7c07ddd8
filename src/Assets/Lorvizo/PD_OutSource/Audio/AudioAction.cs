using System;
using System.Collections.Generic;
using UnityEngine;
using Lorvizo.Audio;

[Serializable]
public class AudioAction : ICloneable
{
    [Serializable]
    public class Clip
    {
        public AudioClip clip;
        public bool loop;
    }

    public bool backgroundMusic;
    public List<Clip> clips = new List<Clip>();

    [NonSerialized]
    private List<AudioSource> _sources = new List<AudioSource>();

    public void InvokeAction()
    {
        foreach (Clip c in clips)
        {
            if (c.clip == null)
                continue;
            AudioSource source = backgroundMusic
                ? AudioManager.instance.PlayBackgroundMusic(c.clip, AudioManager.instance.musicVolume, c.loop)
                : AudioManager.instance.Play(c.clip, AudioManager.instance.soundVolume, c.loop);
            if (source != null)
                _sources.Add(source);
        }
    }

    public void Stop()
    {
        foreach (AudioSource source in _sources)
        {
            if (source != null && clips.Exists(c => c.clip == source.clip))
                source.Stop();
        }
        _sources.Clear();
    }

    public void StopAndPlay()
    {
        Stop();
        InvokeAction();
    }

    public object Clone()
    {
        AudioAction copy = new AudioAction();
        copy.backgroundMusic = backgroundMusic;
        foreach (Clip c in clips)
            copy.clips.Add(new Clip { clip = c.clip, loop = c.loop });
        return copy;
    }
}
