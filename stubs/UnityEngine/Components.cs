// Stand-in for Unity's built-in components Animator, AudioSource, Canvas, CanvasGroup (the engine is not on this machine): plain holders plus the Animator hook.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        // Raised synchronously, with the state or parameter name, when the code calls Play (state name),
        // SetTrigger / SetBool / SetInteger (parameter name; hashed names are resolved through StringToHash),
        // and with "" when the Animator starts its default state (it becomes enabled on an active object,
        // or its object becomes active). The host fires the animation's events from here (deferring them).
        public static event Action<Animator, string> Played;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public string CurrentState { get; private set; } = "";

        public static int StringToHash(string name)
        {
            int h = 0;
            foreach (char c in name) h = h * 31 + c;
            lock (hashNames) hashNames[h] = name;
            return h;
        }
        static string NameOf(int hash) { lock (hashNames) return hashNames.TryGetValue(hash, out var n) ? n : hash.ToString(); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        /// <summary>
        /// Layer and normalized time are ignored, and any name becomes the current state; Unity
        /// warns when the state does not exist.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { CurrentState = stateName; Raise(stateName); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { Play(NameOf(stateNameHash), layer, normalizedTime); }
        public void SetTrigger(string name) { parameters[name] = true; Raise(name); }
        public void SetTrigger(int id) { SetTrigger(NameOf(id)); }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void ResetTrigger(int id) { ResetTrigger(NameOf(id)); }
        public void SetBool(string name, bool value) { parameters[name] = value; Raise(name); }
        public void SetBool(int id, bool value) { SetBool(NameOf(id), value); }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public bool GetBool(int id) { return GetBool(NameOf(id)); }
        public void SetInteger(string name, int value) { parameters[name] = value; Raise(name); }
        public void SetInteger(int id, int value) { SetInteger(NameOf(id), value); }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public int GetInteger(int id) { return GetInteger(NameOf(id)); }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetFloat(int id, float value) { SetFloat(NameOf(id), value); }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public float GetFloat(int id) { return GetFloat(NameOf(id)); }
        public void Rebind() { parameters.Clear(); CurrentState = ""; }

        internal override void EngineEnabled() { Raise(""); }
        void Raise(string what) { Played?.Invoke(this, what); }
        internal static void ClearHooks() { Played = null; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// The delay is ignored, so play starts at once; Unity waits that many samples, counted at
        /// 44.1 kHz.
        /// </summary>
        public void Play() { isPlaying = clip != null; time = 0; }
        public void Play(ulong delay) { Play(); }
        /// <summary>
        /// Both overloads do nothing and leave isPlaying unchanged; Unity plays the clip over
        /// whatever is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
        internal override void EngineDisabled() { isPlaying = false; }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
