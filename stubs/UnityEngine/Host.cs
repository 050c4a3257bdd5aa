// Stand-in for the Unity engine: the host's side, which the real engine and device would play.
// The example and the tests step frames, build each scene's objects when told of its load, reset
// everything between runs, register assets and set input. Nothing else.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Told the name of each scene loaded; builds its objects (they wake together
        /// once it returns).</summary>
        public static Action<string> SceneBuilder;

        public static readonly List<string> LoadedScenes = new List<string>();
        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;

        /// <summary>Runs frames; Step(0) only loads pending scenes and wakes what the host built.</summary>
        public static void Step(int frames = 1)
        {
            if (frames == 0) { Engine.ProcessLoads(); Engine.AwakenPending(); }
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        /// <summary>Runs frames for that many seconds of game time at the current timeScale.</summary>
        public static void StepSeconds(float seconds) { Step((int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1e-3)); }

        /// <summary>Puts an asset where Resources.Load finds it; a GameObject becomes a prefab,
        /// out of the scene.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
                foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
                {
                    t.gameObject.isAsset = true;
                    Engine.objects.Remove(t.gameObject);
                }
            Resources.assets[path] = asset;
        }

        public static void SetKey(KeyCode key, bool down) { if (down) Input.keys.Add(key); else Input.keys.Remove(key); }

        /// <summary>The left mouse button goes down during the next frame.</summary>
        public static void MouseDown() { Input.mouseDown = true; }

        public static Vector3 Acceleration { set { Input.acceleration = value; } }
        public static RuntimePlatform Platform { set { Application.platform = value; } }
        public static NetworkReachability Internet { set { Application.internetReachability = value; } }

        public static void Reset()
        {
            foreach (GameObject go in Engine.objects.Concat(Resources.assets.Values.OfType<GameObject>()).ToArray())
                foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
                {
                    t.gameObject.destroyed = true;
                    foreach (Component c in t.gameObject.components) c.destroyed = true;
                }
            Engine.objects.Clear();
            Engine.coroutines.Clear();
            Engine.loads.Clear();
            Engine.dispatchDepth = 0;
            Resources.assets.Clear();
            PlayerPrefs.DeleteAll();
            Input.keys.Clear();
            Input.mouseDown = false;
            Input.acceleration = Vector3.zero;
            Application.platform = RuntimePlatform.WindowsPlayer;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.targetFrameRate = -1;
            QualitySettings.antiAliasing = 0;
            Time.timeScale = 1;
            Time._time = Time._deltaTime = 0;
            Time.frameCount = 0;
            Random.rng = new System.Random(0);
            SceneBuilder = null;
            LoadedScenes.Clear();
            Log.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
        }
    }
}
