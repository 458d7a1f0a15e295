// Stand-in for the Unity engine's player loop: the headless frame loop, lifecycle messages, coroutines and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The headless player loop that host/ and the tests drive.</summary>
    public static class Engine
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Object> _pendingDestroy = new List<Object>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<string> _errors = new List<string>();
        /// <summary>Behaviours whose OnEnable ran and OnDisable did not (enabled, on an object active in the hierarchy), in enable order.</summary>
        static readonly List<MonoBehaviour> _live = new List<MonoBehaviour>();
        static Action _sceneBuilder;
        static bool _reloadPending;
        static bool _inFrame;
        internal static bool _building;

        public static float FrameDeltaTime { get; set; } = 1f / 30f;
        public static IReadOnlyList<string> Errors => _errors;
        public static bool QuitRequested { get; internal set; }
        /// <summary>Raised each frame after Update and the coroutines (the tween stand-in advances here).</summary>
        public static event Action Updated;
        /// <summary>Raised by Reset() after all objects are gone.</summary>
        public static event Action Resetting;

        /// <summary>Runs <paramref name="build"/> in scene mode (serialized fields filled as a scene would leave them), then Awake/OnEnable of the objects it made; remembered for SceneManager.LoadScene.</summary>
        public static void LoadScene(Action build)
        {
            _sceneBuilder = build;
            RunBuild();
        }

        static void RunBuild()
        {
            int first = _objects.Count;
            _building = true;
            try
            {
                build();
                Filler.ResolveSingletons();
            }
            finally { _building = false; }
            // Awake/OnEnable of everything the build made, in creation order, for objects active in the hierarchy.
            foreach (var go in _objects.Skip(first).ToArray())
                if (!go._destroyed && go.activeInHierarchy)
                    foreach (var c in go._components.ToArray())
                        if (c is MonoBehaviour b && !b._destroyed && go.activeInHierarchy) AwakeAndEnable(b);

            void build()
            {
                try { _sceneBuilder(); }
                catch (Exception e) { ReportError(e); }
            }
        }

        /// <summary>Destroys every object at once and forgets time, errors, the scene, PlayerPrefs (reloaded from the current persistentDataPath) and input.</summary>
        public static void Reset()
        {
            foreach (var go in _objects.ToArray())
                if (!go._destroyed && go.transform._parent == null) DestroyNow(go);
            _objects.Clear();
            _pendingDestroy.Clear();
            _coroutines.Clear();
            _live.Clear();
            _errors.Clear();
            _sceneBuilder = null;
            _reloadPending = false;
            _building = false;
            QuitRequested = false;
            Time.ResetTime();
            Filler.ResetScene();
            Resources.ResetCache();
            Input.ResetInput();
            Resetting?.Invoke();
            PlayerPrefs.Reload();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>Runs frames until <paramref name="seconds"/> of unscaled frame time have passed.</summary>
        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameDeltaTime - 1e-4);
            RunFrames(Math.Max(frames, 0));
        }

        /// <summary>Runs frames until <paramref name="condition"/> holds (checked before each frame); false if it never did within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>Sends OnApplicationPause(paused) to every component of the active objects, as when the app goes to the background or comes back.</summary>
        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>Ends the program: OnApplicationQuit to every component of the active objects, then PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            // Unity follows OnApplicationQuit with OnDisable and OnDestroy of the objects. This
            // stub sends neither and leaves every object in place.
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (var go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go._components.OfType<MonoBehaviour>().ToArray())
                        if (!c._destroyed && c._awoken) Call(c, message, args);
        }

        /// <summary>
        /// Unity also runs FixedUpdate and physics in its frame. This loop sends only Start, Update
        /// and LateUpdate, plus the coroutine and destroy passes.
        /// </summary>
        static void Frame()
        {
            _inFrame = true;
            try
            {
                Time.Advance(FrameDeltaTime);
                Input.NextFrame();
                var behaviours = _live.ToArray();
                foreach (var b in behaviours)
                    if (!b._started && IsLive(b)) { b._started = true; CallStart(b); }
                foreach (var b in behaviours)
                    if (b._started && HasMessage(b, "Update") && IsLive(b)) Call(b, "Update");
                ResumeCoroutines(false);
                try { Updated?.Invoke(); } catch (Exception e) { ReportError(e); }
                foreach (var b in behaviours)
                    if (b._started && HasMessage(b, "LateUpdate") && IsLive(b)) Call(b, "LateUpdate");
                ResumeCoroutines(true);
                ProcessDestroys();
                if (_reloadPending) ReloadScene();
            }
            finally { _inFrame = false; }
        }

        static bool IsLive(MonoBehaviour b) => b._enabledCalled && !b._destroyed;

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            go._registered = true;
            _objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var go in _objects.ToArray())
                if (!go._destroyed) yield return go;
        }

        // ---- components and lifecycle ----

        internal static Filler.Mode FillModeFor(GameObject go) => _building || go._placeholder ? Filler.Mode.Scene : Filler.Mode.Basic;

        internal static Component AddComponent(GameObject go, Type type, Filler.Mode mode)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go._transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!rc.m_Type0.IsAbstract && !go._components.Any(c => rc.m_Type0.IsInstanceOfType(c)))
                    AddComponent(go, rc.m_Type0, mode);
            var comp = (Component)Activator.CreateInstance(type, true);
            comp._gameObject = go;
            go._components.Add(comp);
            Filler.Fill(comp, mode);
            if (!go._isAsset && !_building && comp is MonoBehaviour mb && go.activeInHierarchy) AwakeAndEnable(mb);
            return comp;
        }

        static void AwakeAndEnable(MonoBehaviour b)
        {
            if (!b._awoken)
            {
                b._awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b._enabledCalled && !b._destroyed && b._gameObject.activeInHierarchy)
            {
                b._enabledCalled = true;
                _live.Add(b);
                Call(b, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b._enabledCalled) return;
            b._enabledCalled = false;
            _live.RemoveAt(_live.FindIndex(x => ReferenceEquals(x, b)));
            Call(b, "OnDisable");
        }

        /// <summary>Awake/OnEnable for a subtree that became active in the hierarchy (skipped while a scene is being built).</summary>
        static void Activate(GameObject go)
        {
            if (go._destroyed || !go._activeSelf) return;
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour b && !b._destroyed && go.activeInHierarchy) AwakeAndEnable(b);
            foreach (var child in go._transform._children.ToArray()) Activate(child._gameObject);
        }

        /// <summary>OnDisable and coroutine stop for a subtree that left the hierarchy's active part (its root's own flag is already off).</summary>
        static void Deactivate(GameObject go, bool root)
        {
            if (!root && !go._activeSelf) return;
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour b)
                {
                    Disable(b);
                    StopAllCoroutines(b);
                }
            foreach (var child in go._transform._children.ToArray()) Deactivate(child._gameObject, false);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (_building || go._isAsset || !go._registered) return;
            if (active) Activate(go);
            else Deactivate(go, true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (_building || !(b is MonoBehaviour mb) || b._gameObject == null || b._gameObject._isAsset || !b._gameObject.activeInHierarchy || !mb._awoken) return;
            if (b.enabled) AwakeAndEnable(mb); else Disable(mb);
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        static bool HasMessage(MonoBehaviour b, string name) => FindMessage(b.GetType(), name) != null;

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && !x.IsGenericMethod && (x.GetParameters().Length == 0 || name == "OnApplicationPause" && x.GetParameters().Length == 1));
                if (m != null) break;
            }
            _methods[(type, name)] = m;
            return m;
        }

        internal static object Call(MonoBehaviour b, string name, params object[] args)
        {
            var m = FindMessage(b.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { ReportError(e.InnerException ?? e); }
            catch (Exception e) { ReportError(e); }
            return null;
        }

        static void CallStart(MonoBehaviour b)
        {
            var r = Call(b, "Start");
            if (r is IEnumerator routine) StartCoroutine(b, routine);
        }

        internal static void ReportError(Exception e)
        {
            var text = e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace;
            _errors.Add(text);
            Debug.LogError(text);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner._gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = owner };
            co._stack.Push(routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co)
        {
            if (co != null && co._owner == owner) Finish(co, false);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in _coroutines.ToArray())
                if (co._owner == owner) Finish(co, false);
        }

        static void Finish(Coroutine co, bool notify)
        {
            if (co._done) return;
            co._done = true;
            _coroutines.Remove(co);
            if (!notify) return;
            foreach (var w in _coroutines.ToArray())
                if (!w._done && w._waitFor == co) { w._waitFor = null; Step(w); }
        }

        static void Step(Coroutine co)
        {
            co._wait = Coroutine.Wait.None;
            while (!co._done)
            {
                var top = co._stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    ReportError(e);
                    Finish(co, true);
                    return;
                }
                if (co._done) return;
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) { Finish(co, true); return; }
                    continue;
                }
                var y = top.Current;
                switch (y)
                {
                    case Coroutine child:
                        if (child._done) continue;
                        co._wait = Coroutine.Wait.Child;
                        co._waitFor = child;
                        return;
                    case WaitForEndOfFrame _:
                        co._wait = Coroutine.Wait.EndOfFrame;
                        co._resumeFrame = _inFrame ? Time.frameCount : Time.frameCount + 1;
                        return;
                    case WaitForSeconds s:
                        co._wait = Coroutine.Wait.Time;
                        co._resumeFrame = Time.frameCount + 1;
                        co._resumeTime = Time._time + s.m_Seconds;
                        return;
                    case IEnumerator nested:
                        co._stack.Push(nested);
                        continue;
                    default:
                        // Any other yielded value, null included, waits exactly one frame. Unity
                        // waits on an AsyncOperation until it is done, and on WaitForFixedUpdate
                        // until the physics step; this stub models neither.
                        co._wait = Coroutine.Wait.Frame;
                        co._resumeFrame = Time.frameCount + 1;
                        return;
                }
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co._done) continue;
                bool ready;
                if (endOfFrame) ready = co._wait == Coroutine.Wait.EndOfFrame && Time.frameCount >= co._resumeFrame;
                else switch (co._wait)
                {
                    case Coroutine.Wait.Frame: ready = Time.frameCount >= co._resumeFrame; break;
                    case Coroutine.Wait.Time: ready = Time.frameCount >= co._resumeFrame && Time._time >= co._resumeTime - 1e-6; break;
                    case Coroutine.Wait.Child: ready = co._waitFor == null || co._waitFor._done; break;
                    default: ready = false; break;
                }
                if (ready) Step(co);
            }
        }

        // ---- destruction ----

        internal static void DestroyDeferred(Object obj)
        {
            if (obj._destroyPending) return;
            obj._destroyPending = true;
            _pendingDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (_pendingDestroy.Count > 0)
            {
                var list = _pendingDestroy.ToArray();
                _pendingDestroy.Clear();
                foreach (var o in list) if (!o._destroyed) DestroyNow(o);
            }
            _objects.RemoveAll(go => go._destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) HierarchyActiveChanged(go, false);
                    SendDestroy(go);
                    go._transform._parent?._children.Remove(go._transform);
                    go._transform._parent = null;
                    MarkDestroyed(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    if (c is MonoBehaviour b)
                    {
                        Disable(b);
                        StopAllCoroutines(b);
                        if (b._awoken) Call(b, "OnDestroy");
                    }
                    c._gameObject?._components.Remove(c);
                    c._destroyed = true;
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        static void SendDestroy(GameObject go)
        {
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour b && b._awoken && !b._destroyed)
                {
                    StopAllCoroutines(b);
                    Call(b, "OnDestroy");
                }
            foreach (var child in go._transform._children.ToArray()) SendDestroy(child._gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go._destroyed = true;
            foreach (var c in go._components)
            {
                c._destroyed = true;
                if (c is MonoBehaviour b) StopAllCoroutines(b);
            }
            foreach (var child in go._transform._children.ToArray()) MarkDestroyed(child._gameObject);
        }

        // ---- scenes ----

        /// <summary>SceneManager.LoadScene: the scene is rebuilt at the end of the current (or, between frames, the next) frame.</summary>
        internal static void RequestSceneReload()
        {
            if (_sceneBuilder == null) { Debug.LogError("SceneManager.LoadScene: no scene was built with Engine.LoadScene"); return; }
            _reloadPending = true;
        }

        static void ReloadScene()
        {
            _reloadPending = false;
            foreach (var go in _objects.ToArray())
                if (!go._destroyed && go._transform._parent == null) DestroyNow(go);
            _objects.RemoveAll(go => go._destroyed);
            Filler.ResetScene();
            RunBuild();
        }
    }

    /// <summary>
    /// Unity's public Time.time, unscaledDeltaTime and realtimeSinceStartup have no counterpart
    /// here. The scaled clock is kept only in the internal _time.
    /// </summary>
    public static class Time
    {
        internal static double _time;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            // The step is not capped the way Unity caps deltaTime with Time.maximumDeltaTime. Any
            // FrameDeltaTime times timeScale is used as it is.
            deltaTime = dt * timeScale;
            _time += deltaTime;
        }

        internal static void ResetTime()
        {
            _time = 0;
            deltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, Frame, EndOfFrame, Time, Child }
        internal MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal Wait _wait;
        internal int _resumeFrame;
        internal double _resumeTime;
        internal Coroutine _waitFor;
        internal Coroutine() { }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
}
