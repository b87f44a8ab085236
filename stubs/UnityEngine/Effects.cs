// A stand-in for the Unity engine, not the real one: Animator, Animation, ParticleSystem and AudioSource keep
// their state (parameters, triggers set, playing, clip, volume) so a run can show it; nothing animates or sounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();
        /// <summary>Host: every trigger set, in order (pending or not).</summary>
        public List<string> setTriggers = new List<string>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        /// <summary>The state last asked for with Play (null before).</summary>
        public string currentState { get; private set; }

        T Get<T>(string name) => m_Params.TryGetValue(name, out object v) && v is T t ? t : default;
        public void SetFloat(string name, float value) => m_Params[name] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => m_Params[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetBool(string name, bool value) => m_Params[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public void SetInteger(string name, int value) => m_Params[name] = value;
        public int GetInteger(string name) => Get<int>(name);
        public void SetTrigger(string name) { m_Triggers.Add(name); setTriggers.Add(name); }
        public void ResetTrigger(string name) => m_Triggers.Remove(name);
        /// <summary>Host: whether the trigger is set and not reset.</summary>
        public bool GetTrigger(string name) => m_Triggers.Contains(name);
        public void Play(string stateName) => currentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime = 0f) => currentState = stateName;
        public void CrossFade(string stateName, float transitionDuration) => currentState = stateName;
        public void Rebind() { m_Params.Clear(); m_Triggers.Clear(); currentState = null; }
    }

    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public bool isPlaying { get; private set; }
        /// <summary>The clip name last played ("" for the default clip).</summary>
        public string playing { get; private set; }
        public bool Play() { isPlaying = true; playing = ""; return true; }
        public bool Play(string animation) { isPlaying = true; playing = animation; return true; }
        public bool IsPlaying(string name) => isPlaying && playing == name;
        public void Stop() { isPlaying = false; playing = null; }
        public void Stop(string name) { if (playing == name) Stop(); }
        public System.Collections.IEnumerator GetEnumerator() => new object[0].GetEnumerator();
        internal override void OnLive(bool live) { if (live && playAutomatically && clip != null) Play(); }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        internal float m_Duration = 5f, m_StartLifetime = 5f, m_StartSpeed = 5f, m_SimulationSpeed = 1f;
        internal bool m_Loop = true, m_PlayOnAwake = true;
        internal Color m_StartColor = Color.white;
        public bool isPlaying { get; private set; }
        public bool isEmitting { get; private set; }
        public bool isPaused { get; private set; }
        public bool isStopped => !isPlaying && !isPaused;
        public float time { get; set; }

        public MainModule main => new MainModule(this);
        public struct MainModule
        {
            readonly ParticleSystem m_Ps;
            internal MainModule(ParticleSystem ps) { m_Ps = ps; }
            public float duration { get => m_Ps.m_Duration; set => m_Ps.m_Duration = value; }
            public bool loop { get => m_Ps.m_Loop; set => m_Ps.m_Loop = value; }
            public bool playOnAwake { get => m_Ps.m_PlayOnAwake; set => m_Ps.m_PlayOnAwake = value; }
            public float startLifetimeMultiplier { get => m_Ps.m_StartLifetime; set => m_Ps.m_StartLifetime = value; }
            public float startSpeedMultiplier { get => m_Ps.m_StartSpeed; set => m_Ps.m_StartSpeed = value; }
            public float simulationSpeed { get => m_Ps.m_SimulationSpeed; set => m_Ps.m_SimulationSpeed = value; }
            public Color startColor { get => m_Ps.m_StartColor; set => m_Ps.m_StartColor = value; }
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
        public void Clear(bool withChildren = true) { foreach (ParticleSystem ps in Targets(withChildren)) ps.time = 0f; }
        public void Emit(int count) { }
        public bool IsAlive(bool withChildren = true) { foreach (ParticleSystem ps in Targets(withChildren)) if (ps.isPlaying) return true; return false; }
        internal override void OnLive(bool live)
        {
            if (live && m_PlayOnAwake) Play(false);
            else if (!live) Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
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
