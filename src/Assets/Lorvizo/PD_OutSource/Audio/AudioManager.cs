using System.Collections.Generic;
using UnityEngine;

namespace Lorvizo.Audio
{
    public class AudioManager : MonoBehaviour
    {
        private static AudioManager p_instance = null;

        public static AudioManager instance
        {
            get
            {
                if (p_instance == null)
                {
                    GameObject go = new GameObject("AudioManager");
                    DontDestroyOnLoad(go);
                    p_instance = go.AddComponent<AudioManager>();
                }
                return p_instance;
            }
        }

        public float soundVolume = 1f;
        public float musicVolume = 1f;

        private bool _soundEnabled = true;
        private bool _musicEnabled = true;
        private AudioSource _background;
        private List<AudioSource> _sounds = new List<AudioSource>();

        public bool paused { get; private set; }
        public bool pausedBackground { get; private set; }

        public bool soundEnabled
        {
            get { return _soundEnabled; }
            set
            {
                _soundEnabled = value;
                foreach (AudioSource source in _sounds)
                    source.mute = !value;
            }
        }

        public bool musicEnabled
        {
            get { return _musicEnabled; }
            set
            {
                _musicEnabled = value;
                Background.mute = !value;
            }
        }

        public bool isBackgroundMusicPlaying
        {
            get { return Background.isPlaying; }
        }

        private AudioSource Background
        {
            get
            {
                if (_background == null)
                    _background = gameObject.AddComponent<AudioSource>();
                return _background;
            }
        }

        // a source that is free (not paused by Pause) or already holds this clip, else a new one
        private AudioSource GetSource(AudioClip clip)
        {
            AudioSource free = _sounds.Find(s => (!s.isPlaying && !paused) || (s.clip == clip && !s.loop));
            if (free == null)
            {
                free = gameObject.AddComponent<AudioSource>();
                _sounds.Add(free);
            }
            return free;
        }

        public AudioSource Play(AudioClip clip, float volume, bool loop)
        {
            if (!_soundEnabled || clip == null)
                return null;
            AudioSource source = GetSource(clip);
            source.clip = clip;
            source.volume = volume;
            source.loop = loop;
            source.mute = false;
            source.Play();
            return source;
        }

        public AudioSource PlayBackgroundMusic(AudioClip clip, float volume, bool loop)
        {
            AudioSource source = Background;
            source.clip = clip;
            source.volume = volume;
            source.loop = loop;
            source.mute = !_musicEnabled;
            source.Play();
            pausedBackground = false;
            return source;
        }

        public void Pause()
        {
            paused = true;
            foreach (AudioSource source in _sounds)
                source.Pause();
        }

        public void Resume()
        {
            paused = false;
            foreach (AudioSource source in _sounds)
                source.UnPause();
        }

        public void Stop()
        {
            foreach (AudioSource source in _sounds)
                source.Stop();
        }

        public void PauseBackgroundMusic()
        {
            pausedBackground = true;
            Background.Pause();
        }

        public void ResumeBackgroundMusic()
        {
            pausedBackground = false;
            Background.UnPause();
        }

        public void StopBackgroundMusic()
        {
            Background.Stop();
        }
    }
}
