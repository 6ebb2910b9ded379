// Stand-in for the game engine: the scene, the life cycle and the frame loop's internals.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineCore
    {
        private const BindingFlags DeclaredInstance =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static long serialCounter;

        // Scene roots in order (a re-rooted object goes last).
        internal static readonly List<GameObject> roots = new List<GameObject>();
        // Prefabs made by the host, kept so Reset can kill them.
        internal static readonly List<GameObject> prefabs = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly HashSet<GameObject> keepOnLoad = new HashSet<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static string pendingScene;
        internal static readonly List<string> errors = new List<string>();

        internal static long NextSerial()
        {
            return ++serialCounter;
        }

        internal static void Register(GameObject go)
        {
            go.serial = NextSerial();
            if (go.isPrefab)
            {
                prefabs.Add(go);
            }
            else
            {
                roots.Add(go);
            }
        }

        // ---- hierarchy ----

        internal static void Reparent(Transform t, Transform newParent, bool worldPositionStays)
        {
            GameObject go = t.gameObject;
            if (go == null || go.isDestroyed)
            {
                return;
            }
            if (newParent != null && newParent.isDestroyed)
            {
                newParent = null;
            }
            if (ReferenceEquals(newParent, t.parentTransform))
            {
                return;
            }
            if (newParent != null && newParent.IsChildOf(t))
            {
                Debug.LogError("SetParent: '" + go.name + "' cannot become a child of its own descendant");
                return;
            }
            bool was = go.activeInHierarchy;
            Vector3 world = t.position;
            if (t.parentTransform != null)
            {
                t.parentTransform.children.Remove(t);
            }
            else
            {
                roots.Remove(go);
            }
            t.parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(t);
            }
            else if (!go.isPrefab)
            {
                roots.Add(go);
            }
            // Only the world position is restored here, unlike Unity, where SetParent with
            // worldPositionStays keeps the world rotation and scale as well.
            if (worldPositionStays)
            {
                t.position = world;
            }
            bool now = go.activeInHierarchy;
            if (was != now)
            {
                PropagateActivation(go, now);
            }
        }

        // ---- life cycle ----

        internal static Component CreateComponent(Type type)
        {
            return (Component)Serialization.NewInstance(type);
        }

        internal static void OnComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (!go.activeInHierarchy)
            {
                return;
            }
            Wake(c);
        }

        // Awake (once) then OnEnable, for a component whose object is active in the hierarchy.
        private static void Wake(Component c)
        {
            GameObject go = c.gameObject;
            if (!c.awoken)
            {
                c.awoken = true;
                CallMessage(c, "Awake");
            }
            if (c.IsEnabled && !c.enabledCalled && !c.isDestroyed && go.activeInHierarchy)
            {
                c.enabledCalled = true;
                c.EngineEnable();
                CallMessage(c, "OnEnable");
            }
        }

        private static void Sleep(Component c, bool objectDeactivated)
        {
            if (!c.enabledCalled)
            {
                return;
            }
            c.enabledCalled = false;
            CallMessage(c, "OnDisable");
            c.EngineDisable(objectDeactivated);
        }

        // Runs Awake/OnEnable (or OnDisable) through a subtree whose activity just changed.
        internal static void PropagateActivation(GameObject go, bool active)
        {
            if (active)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!go.activeInHierarchy)
                    {
                        return;
                    }
                    if (!c.isDestroyed && ReferenceEquals(c.gameObject, go))
                    {
                        Wake(c);
                    }
                }
                foreach (Transform child in go.rectTransform.children.ToArray())
                {
                    if (!go.activeInHierarchy)
                    {
                        return;
                    }
                    GameObject cg = child.gameObject;
                    if (cg.selfActive && ReferenceEquals(child.parentTransform, go.rectTransform))
                    {
                        PropagateActivation(cg, true);
                    }
                }
            }
            else
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (go.activeInHierarchy)
                    {
                        return;
                    }
                    if (!c.isDestroyed)
                    {
                        Sleep(c, true);
                    }
                }
                foreach (Transform child in go.rectTransform.children.ToArray())
                {
                    if (go.activeInHierarchy)
                    {
                        return;
                    }
                    GameObject cg = child.gameObject;
                    if (cg.selfActive)
                    {
                        PropagateActivation(cg, false);
                    }
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || !b.awoken || b.isDestroyed || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Wake(b);
            }
            else
            {
                Sleep(b, false);
            }
        }

        // ---- messages ----

        // The most-derived declaration of a parameterless method (any visibility), or null.
        internal static MethodInfo FindMessage(Type type, string name)
        {
            (Type, string) key = (type, name);
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out MethodInfo cached))
                {
                    return cached;
                }
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(DeclaredInstance))
                    {
                        if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition)
                        {
                            found = m;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                methodCache[key] = found;
                return found;
            }
        }

        // Calls a message on a MonoBehaviour if it declares one; an IEnumerator Start runs as a coroutine.
        internal static void CallMessage(Component c, string name)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            MethodInfo m = FindMessage(c.GetType(), name);
            if (m == null)
            {
                return;
            }
            object result = Invoke(m, c, name);
            // Any message that returns an IEnumerator starts a coroutine here, whether it is
            // Awake, OnEnable or Update. Unity differs: Start may be a coroutine, but Awake and
            // Update may not.
            if (result is IEnumerator routine && mb.gameObject.activeInHierarchy)
            {
                mb.StartCoroutine(routine);
            }
        }

        internal static object Invoke(MethodInfo m, object target, string what)
        {
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e, target, what);
                return null;
            }
        }

        // Logs an exception from game code and goes on, as the engine does.
        internal static void ReportException(Exception e, object target, string what)
        {
            string where = target is Component c ? c.GetType().Name + " on '" + c.gameObject?.name + "'" : target?.GetType().Name;
            string message = e.GetType().Name + " in " + where + "." + what + ": " + e.Message;
            errors.Add(message + "\n" + e.StackTrace);
            Debug.LogError(message + "\n" + e.StackTrace);
        }

        // An animation event: the method on every MonoBehaviour of the object that has it.
        internal static void SendEvent(GameObject go, string method)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.isDestroyed)
                {
                    continue;
                }
                // FindMessage matches only parameterless methods, so an event receiver that takes
                // an argument is not called here. Unity's animation events can instead pass one
                // float, int, string, object or AnimationEvent argument to the receiver.
                MethodInfo m = FindMessage(c.GetType(), method);
                if (m != null)
                {
                    any = true;
                    Invoke(m, c, method);
                }
            }
            if (!any)
            {
                Debug.LogWarning("Animation event '" + method + "' on '" + go.name + "' has no receiver");
            }
        }

        // ---- traversal and lookup ----

        // Every live object of the scene, depth first, roots in order.
        internal static List<GameObject> AllObjects(bool activeOnly)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                Collect(root, list, activeOnly);
            }
            return list;
        }

        private static void Collect(GameObject go, List<GameObject> list, bool activeOnly)
        {
            if (go.isDestroyed || (activeOnly && !go.selfActive))
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.rectTransform.children)
            {
                Collect(child.gameObject, list, activeOnly);
            }
        }

        internal static GameObject FindActiveByName(string name)
        {
            foreach (GameObject go in AllObjects(true))
            {
                if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        // Active objects first, then inactive ones; prefabs are not searched.
        internal static Object FindAnyObjectByType(Type type)
        {
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (GameObject go in AllObjects(pass == 0))
                {
                    foreach (Component c in go.components)
                    {
                        if (!c.isDestroyed && type.IsInstanceOfType(c))
                        {
                            return c;
                        }
                    }
                }
            }
            return null;
        }

        // ---- destruction and scene loading ----

        internal static void QueueDestroy(Object o)
        {
            if (o.destroyPending || o.isDestroyed)
            {
                return;
            }
            o.destroyPending = true;
            destroyQueue.Add(o);
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component c)
            {
                go = c.gameObject;
            }
            if (go == null)
            {
                return;
            }
            // This stub walks up to the root and keeps the whole root. Unity differs:
            // DontDestroyOnLoad on an object that is not a root only logs a warning and keeps
            // nothing.
            while (go.rectTransform.parentTransform != null)
            {
                go = go.rectTransform.parentTransform.gameObject;
            }
            keepOnLoad.Add(go);
        }

        internal static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o.isDestroyed)
                {
                    continue;
                }
                if (o is GameObject go)
                {
                    DestroyNow(go);
                }
                else if (o is Transform t)
                {
                    DestroyNow(t.gameObject);
                }
                else if (o is Component c)
                {
                    DestroyComponentNow(c);
                }
                else
                {
                    o.isDestroyed = true;
                }
            }
        }

        // OnDisable, OnDestroy, then the subtree is detached and dead.
        internal static void DestroyNow(GameObject go)
        {
            if (go == null || go.isDestroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                go.selfActive = false;
                PropagateActivation(go, false);
            }
            CallOnDestroy(go);
            Transform t = go.rectTransform;
            if (t.parentTransform != null)
            {
                t.parentTransform.children.Remove(t);
                t.parentTransform = null;
            }
            roots.Remove(go);
            prefabs.Remove(go);
            keepOnLoad.Remove(go);
            MarkDead(go);
        }

        private static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && !c.isDestroyed)
                {
                    CallMessage(c, "OnDestroy");
                }
            }
            foreach (Transform child in go.rectTransform.children.ToArray())
            {
                CallOnDestroy(child.gameObject);
            }
        }

        private static void MarkDead(GameObject go)
        {
            go.isDestroyed = true;
            go.destroyPending = false;
            foreach (Component c in go.components)
            {
                c.isDestroyed = true;
                c.destroyPending = false;
                c.EngineDisable(true);
            }
            foreach (Transform child in go.rectTransform.children)
            {
                MarkDead(child.gameObject);
            }
        }

        private static void DestroyComponentNow(Component c)
        {
            if (c.isDestroyed)
            {
                return;
            }
            Sleep(c, true);
            if (c.awoken)
            {
                CallMessage(c, "OnDestroy");
            }
            c.isDestroyed = true;
            c.destroyPending = false;
            c.EngineDisable(true);
            c.gameObject.components.Remove(c);
        }

        internal static void EndOfFrame()
        {
            ProcessDestroyQueue();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                UnityEngine.SceneManagement.SceneManager.Load(scene);
                ProcessDestroyQueue();
            }
        }

        // Destroys every root object not kept by DontDestroyOnLoad.
        internal static void UnloadScene()
        {
            foreach (GameObject root in roots.ToArray())
            {
                if (!keepOnLoad.Contains(root))
                {
                    DestroyNow(root);
                }
            }
        }

        // ---- the frame ----

        internal static void Step()
        {
            Time.frameCount++;
            // Every frame here lasts exactly one thirtieth of a second of unscaled time, unlike
            // Unity, where deltaTime measures the real time the previous frame took.
            Time.unscaledDeltaTime = 1f / Engine.FrameRate;
            Time.deltaTime = Time.timeScale / Engine.FrameRate;
            Time.unscaledTimeD += 1.0 / Engine.FrameRate;
            Time.timeD += (double)Time.timeScale / Engine.FrameRate;

            // Start for components that became active since the last frame.
            List<MonoBehaviour> running = RunningBehaviours();
            bool anyStarted = false;
            foreach (MonoBehaviour mb in running)
            {
                if (!mb.started && IsRunning(mb))
                {
                    mb.started = true;
                    anyStarted = true;
                    CallMessage(mb, "Start");
                }
            }
            // Update (a component woken by a Start above gets its Start first).
            if (anyStarted)
            {
                running = RunningBehaviours();
            }
            foreach (MonoBehaviour mb in running)
            {
                if (!IsRunning(mb))
                {
                    continue;
                }
                if (!mb.started)
                {
                    mb.started = true;
                    CallMessage(mb, "Start");
                    if (!IsRunning(mb))
                    {
                        continue;
                    }
                }
                CallMessage(mb, "Update");
            }
            // Coroutines run right after Update, and this loop calls neither FixedUpdate nor
            // LateUpdate. Unity differs: it calls FixedUpdate on its fixed timestep and LateUpdate
            // after these coroutines.
            Coroutines.StepAll();
            Animator.StepAll();
            AudioSource.StepAll();
            EndOfFrame();
        }

        private static readonly Dictionary<Type, bool> needsFrames = new Dictionary<Type, bool>();

        // Whether a behaviour still needs its Start, or has an Update.
        private static bool NeedsFrames(MonoBehaviour mb)
        {
            Type t = mb.GetType();
            if (!needsFrames.TryGetValue(t, out bool has))
            {
                has = FindMessage(t, "Update") != null;
                needsFrames[t] = has;
            }
            return has || !mb.started;
        }

        private static bool IsRunning(MonoBehaviour mb)
        {
            return !mb.isDestroyed && mb.enabledCalled && mb.gameObject.activeInHierarchy;
        }

        // Active and enabled MonoBehaviours in hierarchy order, components in add order.
        private static List<MonoBehaviour> RunningBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            for (int i = 0; i < roots.Count; i++)
            {
                CollectRunning(roots[i], list);
            }
            return list;
        }

        private static void CollectRunning(GameObject go, List<MonoBehaviour> list)
        {
            if (go.isDestroyed || !go.selfActive)
            {
                return;
            }
            List<Component> comps = go.components;
            for (int i = 0; i < comps.Count; i++)
            {
                if (comps[i] is MonoBehaviour mb && mb.enabledCalled && !mb.isDestroyed && NeedsFrames(mb))
                {
                    list.Add(mb);
                }
            }
            List<Transform> children = go.rectTransform.children;
            for (int i = 0; i < children.Count; i++)
            {
                CollectRunning(children[i].gameObject, list);
            }
        }

        // Kills everything without calling game code and clears the registries.
        internal static void Reset()
        {
            foreach (GameObject go in roots.ToArray())
            {
                MarkDead(go);
            }
            foreach (GameObject go in prefabs.ToArray())
            {
                MarkDead(go);
            }
            foreach (Object o in destroyQueue)
            {
                o.isDestroyed = true;
            }
            roots.Clear();
            prefabs.Clear();
            destroyQueue.Clear();
            keepOnLoad.Clear();
            pendingScene = null;
            errors.Clear();
            Coroutines.Reset();
            Animator.ResetAll();
            AudioSource.ResetAll();
            UnityEngine.SceneManagement.SceneManager.Reset();
            Resources.ClearCache();
            Time.Reset();
            Screen.Reset();
            Application.Reset();
        }
    }
}
