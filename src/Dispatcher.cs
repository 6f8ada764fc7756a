using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dispatcher
{
    /// <summary>
    /// Runs work handed over from socket and SDK threads on the main thread. Invoke only queues
    /// (from any thread); Update runs what was queued before this frame began.
    /// </summary>
    public class Dispatcher : MonoBehaviour
    {
        public static Dispatcher Instance;

        private readonly Queue<Action> _actions = new Queue<Action>();

        // Nothing in the scenes holds a Dispatcher, so it creates itself before the first scene
        // loads and lives across scene loads.
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void CreateInstance()
        {
            GameObject dispatcherObject = new GameObject("Dispatcher");
            Instance = dispatcherObject.AddComponent<Dispatcher>();
            DontDestroyOnLoad(dispatcherObject);
        }

        public void Invoke(Action action)
        {
            lock (_actions)
            {
                _actions.Enqueue(action);
            }
        }

        private void Update()
        {
            int count;
            lock (_actions)
            {
                count = _actions.Count;
            }
            // Work queued while draining waits for the next frame. An action that throws leaves
            // the rest queued for the next frame.
            for (int i = 0; i < count; i++)
            {
                Action action;
                lock (_actions)
                {
                    action = _actions.Dequeue();
                }
                action();
            }
        }
    }
}
