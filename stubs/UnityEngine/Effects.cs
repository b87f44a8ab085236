// A stand-in for the Unity engine, not the real one: Animator, Animation, ParticleSystem and AudioSource keep
// their state (parameters, triggers set, playing, clip, volume) so a run can show it; nothing animates or sounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        /// <summary>Host: every trigger set, in order (pending or not).</summary>
        public List<string> setTriggers = new List<string>();

        T Get<T>(string name) => m_Params.TryGetValue(name, out object v) && v is T t ? t : default;
        public void SetFloat(string name, float value) => m_Params[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetTrigger(string name) { setTriggers.Add(name); }
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>The clip name last played ("" for the default clip).</summary>
        public string playing { get; private set; }
        public bool Play() { isPlaying = true; playing = ""; return true; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        internal float m_Duration = 5f;
        internal bool m_PlayOnAwake = true;
        public bool isPlaying { get; private set; }
        public bool isEmitting { get; private set; }
        public bool isPaused { get; private set; }
        public float time { get; set; }

        public MainModule main => new MainModule(this);
        public struct MainModule
        {
            readonly ParticleSystem m_Ps;
            internal MainModule(ParticleSystem ps) { m_Ps = ps; }
            public float duration { set => m_Ps.m_Duration = value; }
        }

        IEnumerable<ParticleSystem> Targets(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren)) { ps.isPlaying = ps.isEmitting = true; ps.isPaused = false; }
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        /// <summary>No particles live on here, so stopping in either way ends playing at once.</summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Targets(withChildren)) { ps.isPlaying = ps.isEmitting = ps.isPaused = false; if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.time = 0f; }
        }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren)) if (ps.isPlaying) { ps.isPlaying = ps.isEmitting = false; ps.isPaused = true; }
        }
        internal override void OnLive(bool live)
        {
            if (live && m_PlayOnAwake) Play(false);
            else if (!live) Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>Plays nothing: it keeps the clip, playing and mute state, and logs each clip it starts.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>Host: the clip given to the last PlayOneShot.</summary>
        public AudioClip lastOneShot { get; private set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public void Play()
        {
            if (clip == null) return;
            isPlaying = true;
            Log(clip);
        }
        public void PlayOneShot(AudioClip clip)
        {
            lastOneShot = clip;
            Log(clip);
        }
        public void Stop() => isPlaying = false;
        void Log(AudioClip played) => Debug.Log("Audio: " + played.name + (mute ? " (muted)" : string.Empty));
        internal override void OnLive(bool live)
        {
            if (!live) isPlaying = false;
        }
    }
}
