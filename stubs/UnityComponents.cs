// Stand-in for the Unity engine's components that only draw or sound: each keeps the state the
// battle layer sets and reads; Camera also projects world points to the screen.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Play and Stop only flip flags here, and a clip's end never clears them, unlike Unity;
    /// Animation also knows only five fixed clip names.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float focal = Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float depth = Math.Abs(local.z) < 1e-4f ? 1e-4f : local.z;
            return new Vector3(Screen.width / 2f + local.x * focal / depth, Screen.height / 2f + local.y * focal / depth, local.z);
        }
    }

    public class Renderer : Component
    {
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public int sortingLayerID;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Clear does nothing here, while Unity's Clear removes every point of the trail.
        /// </summary>
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AnimationClip : Object
    {
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public string playing;

        public Animation()
        {
            foreach (string clip in new[] { "stand", "run", "wound", "attack", "stop" })
            {
                clips[clip] = new AnimationClip { name = clip };
            }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationClip clip;
            return clips.TryGetValue(name, out clip) ? clip : null;
        }

        public bool Play(string name)
        {
            playing = name;
            return clips.ContainsKey(name);
        }

        public bool IsPlaying(string name) { return playing == name; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
