// Stand-in for the Unity engine: Time, Input, Application, PlayerPrefs (in memory),
// QualitySettings, Debug (standard output) and SceneManager. What the device would tell (keys,
// tilt, platform, internet) is set by the host.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>One frame is 0.02 s of game time times timeScale.</summary>
    public static class Time
    {
        internal static float _time, _deltaTime;
        internal static bool inFixedStep;

        public static float timeScale = 1;
        public static int frameCount { get; internal set; }
        public static float time { get { return _time; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _deltaTime; } }
    }

    public enum KeyCode { None, Menu }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouseDown;

        public static Vector3 acceleration { get; internal set; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// Any button other than 0 always reads false here, while Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
    }

    public enum RuntimePlatform { WindowsPlayer, IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }

        public static void OpenURL(string url)
        {
            Host.OpenedUrls.Add(url);
            Engine.Print("[open] " + url);
        }

        public static void Quit()
        {
            // The call only raises a flag for the host to read, and the program keeps running,
            // where Unity's player would close.
            Host.QuitRequested = true;
            Engine.Print("[quit]");
        }

        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
    }

    public static class QualitySettings
    {
        public static int antiAliasing;
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
        /// <summary>
        /// Nothing is written to disk; values last only while the process runs and are cleared by
        /// Host.Reset, while Unity's Save stores them.
        /// </summary>
        public static void Save() { }

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>A load happens at the start of the next frame: a single load drops every object
    /// not kept by DontDestroyOnLoad, then the host builds the scene's objects.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string name) { Engine.Load(name, LoadSceneMode.Single); }
        public static void LoadScene(string name, LoadSceneMode mode) { Engine.Load(name, mode); }
        public static AsyncOperation LoadSceneAsync(string name) { return Engine.Load(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) { return Engine.Load(name, mode); }
    }
}
