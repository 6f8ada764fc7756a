// Stand-in for the Unity player's host side (not a Unity API): what the host program and tests call to run the engine stand-in.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Console output of Debug.Log & co. (logMessageReceived is raised either way).
        public static bool LogToConsole = true;
        // Package names of the apps installed on the stand-in phone (only they have a launch intent).
        public static readonly System.Collections.Generic.HashSet<string> InstalledApps = new System.Collections.Generic.HashSet<string>();

        public static string DataPath { get { return Application.persistentDataPath; } set { Application.dataFolder = value; SystemInfo.Reset(); PlayerPrefs.Forget(); } }
        // Folder that stands for the game's Resources folders (default: "Resources" beside the program).
        public static string ResourcesPath { get { return Resources.Root; } set { Resources.root = value; Resources.Clear(); } }
        public static string Version { get { return Application.version; } set { Application.version = value; } }
        public static bool IsEditor { get { return Application.isEditor; } set { Application.isEditor = value; } }
        public static RuntimePlatform Platform { get { return Application.platform; } set { Application.platform = value; } }
        public static NetworkReachability InternetReachability { get { return Application.internetReachability; } set { Application.internetReachability = value; } }
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        public static bool Started { get { return Engine.started; } }
        // Application.Quit was called (it is carried out at the end of that frame) / OnApplicationQuit has run.
        public static bool QuitRequested { get { return Engine.quitRequested; } }
        public static bool HasQuit { get { return Engine.hasQuit; } }
        public static string ActiveSceneName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }

        // Build index = order of registration. The builder creates the scene's objects; their Awake/OnEnable
        // run after it returns (so it can fill fields first), Start on the next frame.
        public static void RegisterScene(string name, Action build) { Engine.scenes.Add(new System.Collections.Generic.KeyValuePair<string, Action>(name, build)); }

        // A prefab asset: in no scene, never active, no messages; Instantiate gives live copies.
        public static GameObject NewPrefab(string name, params Type[] components) { return new GameObject(name, true, components); }
        // The components a prefab loaded from an asset bundle carries (the game's scripts its bundles use).
        public static Type[] BundlePrefabComponents = new Type[0];
        // Called with the asset path and each prefab loaded from a bundle, for the host to give it the prefab's content.
        public static Action<string, GameObject> BundlePrefabBuilt;

        public static void Start(string firstScene)
        {
            if (Engine.started) throw new InvalidOperationException("The engine is already started; call EngineHost.Reset first.");
            int index = Engine.SceneIndex(firstScene);
            if (index < 0) throw new ArgumentException("No scene registered as '" + firstScene + "'.");
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
            Engine.started = true;
            Engine.mainThread = Thread.CurrentThread.ManagedThreadId;
            var afterScene = Engine.RunRuntimeInit();
            Engine.LoadNow(index, false);
            foreach (var m in afterScene) Engine.Run(m, null, null);
        }

        // One frame: clocks (Time.time += delta * timeScale, not capped; FixedUpdate steps are capped by
        // Time.maximumDeltaTime); pending scene load; Start; FixedUpdate (as many steps as the time allows);
        // Update; queued async continuations; coroutines; Invoke timers; LateUpdate; end-of-frame coroutines;
        // deferred Destroy; a requested Quit. Must be called on the thread that called Start.
        public static void Frame(float deltaSeconds)
        {
            if (!Engine.started) throw new InvalidOperationException("Call EngineHost.Start first.");
            if (Engine.hasQuit) return;
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaSeconds;
            Time.unscaledTime += deltaSeconds;
            Time.realtimeSinceStartup += deltaSeconds;
            float scaled = deltaSeconds * Time.timeScale;
            Time.deltaTime = scaled;
            Time.time += scaled;
            Input.BeginFrame();
            Engine.phase = Engine.Phase.Frame;
            try
            {
                Engine.ApplyPendingLoads();
                Engine.RunStarts();
                Time.fixedAccumulator += Math.Min(scaled, Time.maximumDeltaTime);
                while (Time.fixedDeltaTime > 0 && Time.fixedAccumulator >= Time.fixedDeltaTime)
                {
                    Time.fixedAccumulator -= Time.fixedDeltaTime;
                    Time.fixedTime += Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    Engine.Broadcast("FixedUpdate", true);
                    Time.deltaTime = scaled;
                }
                Engine.Broadcast("Update", true);
                Engine.context.Drain();
                Engine.RunCoroutines(false);
                Engine.RunInvokes();
                Engine.Broadcast("LateUpdate", true);
                Engine.phase = Engine.Phase.EndOfFrame;
                Engine.RunCoroutines(true);
                Engine.RunDestroys();
            }
            finally { Engine.phase = Engine.Phase.Outside; }
            if (Engine.quitRequested) Quit();
        }

        // OnApplicationPause(paused) on every live component of an active object.
        public static void Pause(bool paused)
        {
            foreach (var mb in Engine.behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Engine.Call(mb, "OnApplicationPause", paused);
        }

        // OnApplicationQuit on every live component, then every object is destroyed.
        public static void Quit()
        {
            if (Engine.hasQuit) return;
            foreach (var mb in Engine.behaviours.ToArray())
                if (!mb.destroyed && mb.awoken) Engine.Call(mb, "OnApplicationQuit");
            foreach (var r in Engine.roots.ToArray()) Engine.DestroyNow(r);
            Engine.hasQuit = true;
        }

        // A fresh "process": every object is dropped (no messages; old references compare equal to null) and
        // scenes, time, input, PlayerPrefs cache, device id cache, Resources cache and static hooks are cleared.
        // DataPath, ResourcesPath, Version, IsEditor, Platform and LogToConsole are kept.
        public static void Reset()
        {
            Engine.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Forget();
            SystemInfo.Reset();
            Resources.Clear();
            Social.Reset();
            Application.ClearHooks();
            Animator.ClearHooks();
            Playables.PlayableDirector.ClearHooks();
            lock (AndroidJavaObject.StartedActivities) AndroidJavaObject.StartedActivities.Clear();
            EventSystems.EventSystem.current = null;
        }

        // Host input: the key is down during the next frame.
        public static void PressKey(KeyCode key) { Input.Press(key); }

        // A tap on a button: its onClick listeners run when it is active and interactable. Returns whether it ran.
        public static bool Click(Button button)
        {
            if (button == null || !button.IsActive() || !button.IsInteractable()) return false;
            Run(() => button.onClick.Invoke());
            return true;
        }

        // Runs host-side game code with the main-thread context installed and exceptions logged, as a frame would.
        public static void Run(Action action)
        {
            Engine.Run(typeof(Action).GetMethod("Invoke"), action, null);
        }
    }
}
