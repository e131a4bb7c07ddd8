// Stand-in for Unity's rendering, camera, animation and audio components. Rendering, particles and audio do
// nothing but keep their values; Animation plays named states over simulated time; Animator keeps parameters.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width = 64;
        public int height = 64;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object { }
    public class Mesh : Object { }
    public class AudioClip : Object { public float length = 1f; }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform != null ? transform.lossyScale : Vector3.one;
                return new Bounds(transform != null ? transform.position : Vector3.zero, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public sealed class ParticleSystem : Component
    {
        public float playbackSpeed = 1f;
        public bool enableEmission = true;
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = (float)Screen.width / Screen.height;

        // The first active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in PlayerLoop.FindAll(typeof(Camera)))
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Orthographic projection: the camera's view (2 * orthographicSize high, aspect wide) onto the screen's pixels.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3((d.x / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                (d.y / (2f * orthographicSize) + 0.5f) * Screen.height, d.z);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        [NonSerialized] bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void UnPause() { playing = clip != null; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // Straight lines between the keys; an empty curve is 0.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public sealed class AnimationState
    {
        public string name;
        public float time;
        public float speed = 1f;
        public float length = 1f;
        internal bool playing;
    }

    // Named states are made on demand; Play runs a state for its length at its speed (reverse when the speed
    // is negative); isPlaying is true until it ends.
    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        List<string> order = new List<string>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s))
                {
                    s = new AnimationState { name = name };
                    if (clip != null && clip.name == name) s.length = clip.length;
                    states[name] = s;
                    order.Add(name);
                }
                return s;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states.Values) if (s.playing) return true;
                return false;
            }
        }

        public bool Play()
        {
            if (clip != null) return Play(clip.name);
            return order.Count > 0 && Play(order[0]);
        }

        public bool Play(string animation)
        {
            if (!gameObject.activeInHierarchy) return false;
            foreach (AnimationState other in states.Values) other.playing = false;
            AnimationState s = this[animation];
            if (s.speed >= 0 && s.time >= s.length) s.time = 0f;
            if (s.speed < 0 && s.time <= 0f) s.time = s.length;
            s.playing = true;
            return true;
        }

        public void Stop() { foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0f; } }
        public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0f; }

        internal void Advance(float dt)
        {
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return;
            foreach (AnimationState s in states.Values)
            {
                if (!s.playing) continue;
                s.time += dt * s.speed;
                if (s.speed > 0 && s.time >= s.length) { s.time = s.length; s.playing = false; }
                else if (s.speed < 0 && s.time <= 0f) { s.time = 0f; s.playing = false; }
            }
        }
    }

    public sealed class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
    }
}
