// Stand-in for the Unity engine: the player loop. Keeps the scene's objects, calls the scripts'
// messages (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy) by name whatever
// their access, runs coroutines, clones objects and loads scenes. The host drives it (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Each Frame call runs, in order, the queued scene loads, Awake for objects not yet woken,
    /// Start, one FixedUpdate pass with a physics step, Update, a normal and an end-of-frame
    /// coroutine pass, and last the deferred destroys. Script messages are found by reflection
    /// among methods declared below MonoBehaviour, and exceptions they throw are printed and
    /// swallowed instead of stopping the loop. An object the host builds outside a script waits for
    /// the next frame to wake, since dispatchDepth is then 0.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(string name, bool additive, AsyncOperation op)> loads = new List<(string, bool, AsyncOperation)>();
        internal static readonly List<Object> destroyLater = new List<Object>();

        /// <summary>Above zero while the engine runs a script: Awake is then immediate, as in
        /// Unity. Objects the host builds wake up together at the next frame.</summary>
        internal static int dispatchDepth;

        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void Print(string line)
        {
            Console.WriteLine(line);
            Host.Log.Add(line);
        }

        static IEnumerable<MethodInfo> Methods(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(AllInstance))
                    if (m.Name == name) yield return m;
        }

        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            dispatchDepth++;
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Print("Exception: " + e.InnerException);
                return null;
            }
            finally { dispatchDepth--; }
        }

        static void Call(Behaviour b, string name)
        {
            if (!(b is MonoBehaviour)) return;
            MethodInfo m = Methods(b.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m != null) Invoke(b, m, null);
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo[] candidates = Methods(mb.GetType(), name).ToArray();
                MethodInfo withArg = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 &&
                    (value == null ? !m.GetParameters()[0].ParameterType.IsValueType || !hasValue
                                   : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
                MethodInfo noArg = candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (hasValue && withArg != null) Invoke(mb, withArg, new[] { value });
                else if (noArg != null) Invoke(mb, noArg, null);
                else if (withArg != null)
                {
                    Type p = withArg.GetParameters()[0].ParameterType;
                    Invoke(mb, withArg, new[] { p.IsValueType ? Activator.CreateInstance(p) : null });
                }
            }
        }

        /// <summary>Brings the scripts under go in line with its state: Awake on first activation
        /// (deferred while the host builds), OnEnable/OnDisable as they start or stop running.</summary>
        internal static void Refresh(GameObject go, bool wake = false)
        {
            foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
            {
                GameObject g = t.gameObject;
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
                {
                    if (b.destroyed) continue;
                    if (!b.awoken && g.activeInHierarchy && (wake || dispatchDepth > 0) && !g.isAsset)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
                    bool shouldLive = b.awoken && b.enabled && g.activeInHierarchy && !b.destroyed;
                    if (shouldLive && !b.live) { b.live = true; Call(b, "OnEnable"); }
                    else if (!shouldLive && b.live) { b.live = false; Call(b, "OnDisable"); }
                }
            }
        }

        internal static void AwakenPending()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) Refresh(go, true);
        }

        static IEnumerable<Behaviour> Live()
        {
            return objects.ToArray().SelectMany(go => go.components.OfType<Behaviour>().ToArray()).Where(b => b.live).ToArray();
        }

        internal static void Frame()
        {
            ProcessLoads();
            AwakenPending();
            Time.frameCount++;
            // Each frame advances time by exactly fixedDeltaTime times timeScale and runs one
            // FixedUpdate pass, unlike Unity, where frame time is measured and a frame can hold
            // zero or several fixed steps.
            Time._deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time._time += Time._deltaTime;
            foreach (Behaviour b in Live())
                if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
            if (Time.timeScale > 0)
            {
                Time.inFixedStep = true;
                foreach (Behaviour b in Live()) if (b.live) Call(b, "FixedUpdate");
                foreach (Rigidbody rb in objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToArray())
                    rb.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            foreach (Behaviour b in Live()) if (b.live) Call(b, "Update");
            RunCoroutines(false);
            RunCoroutines(true);
            while (destroyLater.Count > 0)
            {
                Object o = destroyLater[0];
                destroyLater.RemoveAt(0);
                Object.Destroy(o);
            }
            Input.mouseDown = false;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Print("Error: Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Advance(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (true)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                dispatchDepth++;
                try { more = top.MoveNext(); }
                catch (Exception e) { Print("Exception: " + e); c.done = true; return; }
                finally { dispatchDepth--; }
                if (c.stopped) { c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = current;
                c.resumeFrame = Time.frameCount;
                if (current is WaitForSeconds ws) c.resumeTime = Time.time + ws.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.stopped || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    coroutines.Remove(c);
                    continue;
                }
                bool ready;
                switch (c.waitFor)
                {
                    case WaitForEndOfFrame _: ready = endOfFrame; break;
                    case WaitForSeconds _: ready = !endOfFrame && Time.time >= c.resumeTime; break;
                    case AsyncOperation op: ready = !endOfFrame && op.isDone; break;
                    case Coroutine other: ready = !endOfFrame && (other.done || other.stopped); break;
                    // A plain yield, null or any other value, resumes in the normal pass of a
                    // later frame, never in the frame it yielded in, because resumeFrame holds
                    // that frame's count.
                    default: ready = !endOfFrame && Time.frameCount > c.resumeFrame; break;
                }
                if (!ready) continue;
                Advance(c);
                if (c.done) coroutines.Remove(c);
            }
        }

        // ---- destroy and clone ----

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
            {
                foreach (Component c in t.gameObject.components.ToArray()) DestroyComponent(c, true);
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
            go.transform.SetParent(null, false);
        }

        internal static void DestroyComponent(Component c, bool withObject = false)
        {
            if (c.destroyed || (c is Transform && !withObject)) return;
            if (c is Behaviour b)
            {
                if (b.live) { b.live = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.destroyed = true;
            if (!withObject) c.gameObject.components.Remove(c);
        }

        internal static GameObject Clone(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                // Every instance field declared on the script's own types is copied, private and
                // non-serialized ones too, unlike Unity's Instantiate, which copies serialized
                // fields only; lists and other collections stay shared with the original, and only
                // Object references and Object arrays are pointed at the clones.
                for (Type t = pair.Key.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(AllInstance))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            }
            Refresh(copy);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is Object[] array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array[i], map), i);
                return copy;
            }
            return value;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyLocal(source.transform);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in source.components.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = go;
                go.components.Add(n);
                if (c is Behaviour cb) ((Behaviour)n).enabled = cb.enabled;
                map[c] = n;
            }
            foreach (Transform child in source.transform.children.ToArray())
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        // ---- scenes ----

        internal static AsyncOperation Load(string name, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            loads.Add((name, mode == LoadSceneMode.Additive, op));
            return op;
        }

        /// <summary>
        /// Queued loads run at the start of the next Frame and finish within it, so the
        /// AsyncOperation is done after one frame; a load that is not additive destroys every root
        /// object not kept on load.
        /// </summary>
        internal static void ProcessLoads()
        {
            while (loads.Count > 0)
            {
                var (name, additive, op) = loads[0];
                loads.RemoveAt(0);
                if (!additive)
                    foreach (GameObject go in objects.ToArray())
                        if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad) DestroyGameObject(go);
                Print("[scene] " + (additive ? "adding " : "loading ") + name);
                Host.LoadedScenes.Add(name);
                int depth = dispatchDepth;
                dispatchDepth = 0;
                try { Host.SceneBuilder?.Invoke(name); }
                finally { dispatchDepth = depth; }
                AwakenPending();
                op.isDone = true;
            }
        }
    }
}
