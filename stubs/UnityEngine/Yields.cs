// Stand-in for Unity's coroutine yield types (the engine is not on this machine): the frame loop in Engine.cs reads them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int kind;      // 0 next frame, 1 scaled seconds, 2 end of frame, 3 until waitOn is done
        internal int frame;
        internal float until;
        internal object waitOn;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    // Real time is the frame loop's unscaled clock (Time.realtimeSinceStartup).
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool done;
        internal bool additive;
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        // Completion runs on the main thread (scene loads; web requests are finished by the frame loop's poll).
        internal void Finish()
        {
            done = true;
            completed?.Invoke(this);
        }
        internal void MarkDone() { done = true; }
    }
}
