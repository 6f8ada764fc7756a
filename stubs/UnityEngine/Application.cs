// Stand-in for Unity's Application, Time, Screen, Input and SystemInfo (the engine is not on this machine): values the host sets and the frame loop advances.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        internal static string dataFolder;
        internal static readonly List<string> openedUrls = new List<string>();

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        public static string version { get; internal set; } = "1.0";
        public static string identifier { get; internal set; } = "com.company.product";
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
        public static bool isEditor { get; internal set; }
        public static bool isPlaying { get { return !Engine.hasQuit; } }
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static string persistentDataPath
        {
            get
            {
                // Unity picks a folder per platform and app; here every app shares one folder
                // under the system temp path, and the folder is created on each read.
                if (string.IsNullOrEmpty(dataFolder)) dataFolder = Path.Combine(Path.GetTempPath(), "unity-standin", "player-data");
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
        }
        public static string temporaryCachePath
        {
            get { var p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; }
        }

        // Every URL the game opened, in order (the host and tests read it).
        public static IReadOnlyList<string> OpenedURLs { get { return openedUrls; } }
        public static void OpenURL(string url)
        {
            lock (openedUrls) openedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        // Unity quits at the end of the frame: OnApplicationQuit, then every object is destroyed.
        public static void Quit() { Engine.quitRequested = true; }
        /// <summary>
        /// The exit code is ignored here; Unity hands it to the process as its exit status on
        /// Windows, macOS and Linux players.
        /// </summary>
        public static void Quit(int exitCode) { Quit(); }

        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            // A stable id per device, in the advertising id's GUID form.
            var id = new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier))).ToString();
            Engine.context.Post(s => delegateMethod(id, true, ""), null);
            return true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type, bool mainThread)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            if (mainThread) logMessageReceived?.Invoke(condition, stackTrace, type);
        }
        internal static void ClearHooks()
        {
            logMessageReceived = null; logMessageReceivedThreaded = null;
            lock (openedUrls) openedUrls.Clear();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        // The frame loop's unscaled clock (so tests can run frames faster than the wall clock).
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        internal static float levelLoadTime, fixedAccumulator;

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = levelLoadTime = fixedAccumulator = 0;
            timeScale = 1f; frameCount = 0; fixedDeltaTime = 0.02f;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static float dpi { get; internal set; } = 420f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    // Keys are pressed by the host (EngineHost.PressKey): down during the next frame, up the frame after.
    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// GetKey is true here only in the one frame after a press, the same as GetKeyDown; in
        /// Unity it stays true every frame while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        internal static void Press(KeyCode key) { lock (queued) queued.Add(key); }
        internal static void BeginFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            lock (queued) { down.UnionWith(queued); queued.Clear(); }
            up.ExceptWith(down);
        }
        internal static void Reset() { lock (queued) queued.Clear(); down.Clear(); up.Clear(); }
    }

    public static class SystemInfo
    {
        static string deviceId;
        // Made once per data folder and kept in a file there, so it stays the same across process starts.
        public static string deviceUniqueIdentifier
        {
            get
            {
                lock (typeof(SystemInfo))
                {
                    if (deviceId != null) return deviceId;
                    var file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                    string id = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
                    if (id.Length == 0)
                    {
                        id = Guid.NewGuid().ToString("N");
                        File.WriteAllText(file, id);
                    }
                    return deviceId = id;
                }
            }
        }
        public static string deviceModel { get; internal set; } = "Generic Android Phone";
        public static string deviceName { get; internal set; } = "<unknown>";
        public static string operatingSystem { get; internal set; } = "Android OS 13 / API-33";
        internal static void Reset() { lock (typeof(SystemInfo)) deviceId = null; }
    }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    /// <summary>
    /// Both constructors drop the height, while Unity keeps it in a height field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    /// <summary>
    /// The line counts are dropped, while Unity keeps them as minLines and maxLines.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        /// <summary>
        /// Only one- and two-type forms exist here; Unity also has a form that takes three types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }

    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1, AfterAssembliesLoaded = 2, BeforeSplashScreen = 3, SubsystemRegistration = 4 }
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; set; }
        public RuntimeInitializeOnLoadMethodAttribute() { loadType = RuntimeInitializeLoadType.AfterSceneLoad; }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }
}
