// Stand-in for Unity's UnityEngine.Playables (the engine is not on this machine): a director that records what it plays, with a host hook.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }
    public enum DirectorWrapMode { Hold, Loop, None }

    public class PlayableAsset : ScriptableObject
    {
        public virtual double duration { get { return 0; } }
    }

    public class PlayableDirector : Behaviour
    {
        // Raised synchronously by every Play call (playableAsset is what it plays); the host fires the timeline's signals.
        public static event Action<PlayableDirector> Played;
        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset { get; set; }
        public PlayState state { get; private set; }
        public double time { get; set; }
        public double duration { get { return playableAsset == null ? 0 : playableAsset.duration; } }
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;

        public void Play(PlayableAsset asset) { playableAsset = asset; Play(); }
        public void Play()
        {
            state = PlayState.Playing;
            time = 0;
            played?.Invoke(this);
            Played?.Invoke(this);
        }
        public void Stop()
        {
            if (state != PlayState.Playing) return;
            state = PlayState.Paused;
            stopped?.Invoke(this);
        }
        public void Pause() { state = PlayState.Paused; }
        public void Resume() { state = PlayState.Playing; }
        public void Evaluate() { }
        internal static void ClearHooks() { Played = null; }
    }
}
