// Stand-in for the Unity engine's player loop (Unity engine): the host API that builds scenes and runs frames, and the runtime behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static Action<string> Output = Console.WriteLine;
        internal static void Emit(string line) => (Output ?? Console.WriteLine)(line);

        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
        public static void LoadScene(string name) => Engine.LoadNow(name);

        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            g.live = false;
            return g;
        }

        public static void Step(int frames = 1, float deltaTime = 0)
        {
            // Each stepped frame gets the given deltaTime or exactly one frame at Fps, not the
            // real time that passed. Unity instead measures deltaTime from the real time between
            // frames.
            for (int i = 0; i < frames; i++) Engine.RunFrame(deltaTime > 0 ? deltaTime : 1f / Engine.Fps);
        }

        public static void Run(float seconds)
        {
            var sw = Stopwatch.StartNew();
            double simulated = 0;
            while (simulated + 1e-6 < seconds)
            {
                float dt = 1f / Engine.Fps;
                Engine.RunFrame(dt);
                simulated += dt;
                double wait = simulated - sw.Elapsed.TotalSeconds;
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        public static void Reset()
        {
            foreach (var g in Engine.objects.ToArray()) Engine.DestroyNow(g, true);
            Engine.objects.Clear();
            Engine.coroutines.Clear();
            Engine.destroyQueue.Clear();
            Engine.pendingLoad = null;
            Engine.activeScene = "";
            Engine.frame = 0;
            Time.Reset();
            Application.targetFrameRate = -1;
            AudioListener.volume = 1f;
            Screen.width = 1280;
            Screen.height = 720;
            Physics.ResetState();
            PlayerPrefs.ClearCache();
            Firebase.Analytics.FirebaseAnalytics.Events.Clear();
            UnityEngine.EventSystems.EventSystem.current = null;
        }

        public static IEnumerable<GameObject> Live => Engine.LiveRoots();
        public static int Frame => Engine.frame;

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
            foreach (var g in Engine.objects.ToArray())
                if (!g.destroyed) g.GetComponent<Canvas>()?.Fit();
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        internal static string activeScene = "";
        internal static int building;
        internal static int frame;
        internal static (string name, AsyncOperation op, int stage)? pendingLoad;

        /// <summary>
        /// A targetFrameRate of zero or below gives a fixed 30 frames per second here. Unity
        /// instead runs at the platform's default rate when targetFrameRate is -1.
        /// </summary>
        internal static int Fps => Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;

        internal static List<GameObject> LiveRoots() =>
            objects.Where(g => !g.destroyed && g.live && g.transform.parentT == null).ToList();

        // Live objects that are active in the hierarchy, parents before children.
        internal static List<GameObject> ActiveObjects()
        {
            var list = new List<GameObject>();
            foreach (var r in LiveRoots()) Walk(r, list);
            return list;
        }
        static void Walk(GameObject g, List<GameObject> list)
        {
            if (!g.activeField || g.destroyed) return;
            list.Add(g);
            foreach (var c in g.transform.children.ToArray()) Walk(c.go, list);
        }
        internal static List<T> Active<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var g in ActiveObjects())
                foreach (var c in g.components) if (c is T t && !c.destroyed) list.Add(t);
            return list;
        }

        // ---- reflection ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        internal static MethodInfo[] FindMethods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
            return methodCache[(type, name)] = list.ToArray();
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(target, m.Name, e.InnerException ?? e); }
            catch (Exception e) { LogException(target, m.Name, e); }
            return null;
        }

        internal static void LogException(object target, string method, Exception e)
        {
            // Only the first non-empty line of the exception's stack trace is kept in the one
            // output line. Unity's console logs the exception with its full stack trace.
            string where = e.StackTrace?.Split('\n').Select(s => s.Trim()).FirstOrDefault(s => s.Length > 0);
            Host.Emit("[error] " + (target?.GetType().Name ?? "?") + "." + method + ": " + e.GetType().Name + ": " + e.Message + (where != null ? " " + where : ""));
        }

        // Calls a message method taking nothing or the given argument; an IEnumerator result runs as a coroutine.
        internal static void Message(MonoBehaviour b, string name, object arg = null)
        {
            foreach (var m in FindMethods(b.GetType(), name))
            {
                var ps = m.GetParameters();
                if (ps.Length > 1 || (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))) continue;
                var r = Invoke(b, m, ps.Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && !Object.IsNull(b)) b.StartCoroutine(e);
                return;
            }
        }

        // ---- lifecycle ----
        internal static void Wake(GameObject g)
        {
            if (building > 0 || g.destroyed || !g.isLive || !g.activeInHierarchy) return;
            WakeTree(g);
        }
        static void WakeTree(GameObject g)
        {
            if (g.destroyed || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) WakeOne(b);
            foreach (var ch in g.transform.children.ToArray()) WakeTree(ch.go);
        }
        static void WakeOne(MonoBehaviour b)
        {
            if (!b.go.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Message(b, "Awake"); }
            if (b.enabled && !b.enabledCalled && !b.destroyed && b.go.activeInHierarchy) { b.enabledCalled = true; Message(b, "OnEnable"); }
        }
        static void SleepTree(GameObject g, bool silent)
        {
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour b)) continue;
                b.StopAllCoroutines();
                if (b.enabledCalled) { b.enabledCalled = false; if (!silent) Message(b, "OnDisable"); }
            }
            foreach (var ch in g.transform.children.ToArray()) SleepTree(ch.go, silent);
        }

        internal static void ActivityChanged(GameObject g, bool wasRunning)
        {
            bool now = g.isLive && g.activeInHierarchy;
            if (wasRunning && !now) SleepTree(g, false);
            else if (!wasRunning && now) Wake(g);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || building > 0) return;
            if (mb.enabled && !mb.enabledCalled && mb.go.isLive && mb.go.activeInHierarchy) { mb.enabledCalled = true; Message(mb, "OnEnable"); }
            else if (!mb.enabled && mb.enabledCalled) { mb.enabledCalled = false; Message(mb, "OnDisable"); }
        }

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(g.transform)) return g.transform;
                return ReplaceTransform(g, (Transform)Activator.CreateInstance(type, true));
            }
            if (typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(Canvas))
                if (!(g.transform is RectTransform)) ReplaceTransform(g, new RectTransform());
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            g.components.Add(c);
            c.OnAdded();
            if (c is MonoBehaviour b && building == 0 && g.isLive && g.activeInHierarchy) WakeOne(b);
            return c;
        }

        static Transform ReplaceTransform(GameObject g, Transform t)
        {
            var old = g.transform;
            t.go = g;
            t.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = t;
            foreach (var c in old.children) { c.parentT = t; t.children.Add(c); }
            t.lrot = old.lrot;
            t.lscale = old.lscale;
            t.localPosition = old.localPosition;
            g.components[0] = t;
            g.transform = t;
            old.destroyed = true;
            return t;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string method)
        {
            if (b.go != null && !(b.go.isLive && b.go.activeInHierarchy))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            if (routine == null) return null;
            var c = new Coroutine { owner = b, routine = routine, method = method };
            b.coroutines.Add(c);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        // ---- SendMessage ----
        internal static void SendMessage(GameObject g, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            if (Object.IsNull(g) || !g.isLive || !g.activeInHierarchy) return;
            bool received = false;
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || c.destroyed) continue;
                MethodInfo chosen = null, none = null;
                object[] args = null;
                foreach (var m in FindMethods(b.GetType(), name))
                {
                    var ps = m.GetParameters();
                    if (ps.Length == 0) { none ??= m; continue; }
                    if (ps.Length != 1 || !hasArg || chosen != null) continue;
                    if (TryConvert(arg, ps[0].ParameterType, out var v)) { chosen = m; args = new[] { v }; }
                }
                chosen ??= none;
                if (chosen == null)
                {
                    if (FindMethods(b.GetType(), name).Length > 0)
                    {
                        received = true;
                        Debug.LogError("SendMessage " + name + ": " + b.GetType().Name + "." + name + " does not take " + (hasArg ? arg?.GetType().Name ?? "null" : "no argument"));
                    }
                    continue;
                }
                received = true;
                var r = Invoke(b, chosen, chosen == none ? null : args);
                if (r is IEnumerator e && !Object.IsNull(b)) b.StartCoroutine(e);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static bool TryConvert(object arg, Type type, out object value)
        {
            value = arg;
            if (arg == null) return !type.IsValueType;
            if (type.IsInstanceOfType(arg)) return true;
            if (type.IsPrimitive && arg.GetType().IsPrimitive)
            {
                try { value = Convert.ChangeType(arg, type); return true; } catch { }
            }
            return false;
        }

        // ---- Instantiate ----
        internal static T Instantiate<T>(T original, Transform parent, bool setPose, Vector3 pos, Quaternion rot, bool worldSpace) where T : Object
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                var copy = original is Material m ? new Material(m) : original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Transform st) CopyFields(st, (Transform)pair.Value, typeof(Transform), map);
                else if (pair.Key is Component sc)
                {
                    var dc = (Component)pair.Value;
                    CopyFields(sc, dc, typeof(Component), map);
                }
            }
            var t = root.transform;
            if (parent != null)
            {
                t.parentT = parent;
                parent.children.Add(t);
            }
            if (setPose) { t.position = pos; t.rotation = rot; }
            else if (parent == null || worldSpace) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            Wake(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g.activeField = src.activeField;
            if (src.transform.GetType() != typeof(Transform)) ReplaceTransform(g, (Transform)Activator.CreateInstance(src.transform.GetType(), true));
            g.transform.lrot = src.transform.lrot;
            g.transform.lscale = src.transform.lscale;
            g.transform.lpos = src.transform.lpos;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.go = g;
                g.components.Add(d);
                map[c] = d;
            }
            foreach (var ch in src.transform.children)
            {
                var cg = CloneTree(ch.go, map);
                cg.transform.parentT = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(object src, object dst, Type stop, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue; // runtime state, as Unity leaves [NonSerialized] fields out
                    var v = f.GetValue(src);
                    if (v is ICollection && !(v is Array) && !(v is IList) && !(v is IDictionary)) continue; // keep the copy's own fresh collection
                    f.SetValue(dst, Remap(v, map));
                }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a when a.Rank == 1:
                    {
                        var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                        return n;
                    }
                case IList l when v.GetType().GetConstructor(Type.EmptyTypes) != null:
                    {
                        var n = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in l) n.Add(Remap(e, map));
                        return n;
                    }
                case IDictionary d when v.GetType().GetConstructor(Type.EmptyTypes) != null:
                    {
                        var n = (IDictionary)Activator.CreateInstance(v.GetType());
                        foreach (DictionaryEntry e in d) n[Remap(e.Key, map)] = Remap(e.Value, map);
                        return n;
                    }
                default: return v;
            }
        }

        // ---- Destroy ----
        internal static void Destroy(Object o, float t)
        {
            if (Object.IsNull(o)) return;
            destroyQueue.Add((o, Time.now + t));
        }

        internal static void DestroyNow(Object o, bool silent)
        {
            if (Object.IsNull(o)) return;
            switch (o)
            {
                case GameObject g: DestroyObject(g, silent); break;
                case Transform _: Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the game object instead."); break;
                case Component c: DestroyComponent(c, silent); break;
                default: o.destroyed = true; break;
            }
        }

        static void DestroyObject(GameObject g, bool silent)
        {
            if (g.destroyed) return;
            foreach (var ch in g.transform.children.ToArray()) DestroyObject(ch.go, silent);
            foreach (var c in g.components.ToArray()) if (!(c is Transform)) DestroyComponent(c, silent);
            g.transform.parentT?.children.Remove(g.transform);
            g.transform.parentT = null;
            g.transform.destroyed = true;
            g.destroyed = true;
            objects.Remove(g);
        }

        static void DestroyComponent(Component c, bool silent)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                b.StopAllCoroutines();
                if (b.enabledCalled) { b.enabledCalled = false; if (!silent) Message(b, "OnDisable"); }
                if (b.awoken && !silent) Message(b, "OnDestroy");
            }
            c.go.components.Remove(c);
            c.destroyed = true;
        }

        // ---- scenes ----
        internal static void LoadNow(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return;
            }
            foreach (var r in LiveRoots()) DestroyObject(r, false);
            coroutines.RemoveAll(c => c.done);
            destroyQueue.RemoveAll(d => Object.IsNull(d.obj));
            Physics.ResetContacts();
            activeScene = name;
            building++;
            try { build?.Invoke(); }
            finally { building--; }
            foreach (var r in LiveRoots()) Wake(r);
        }

        // ---- the frame ----
        internal static void RunFrame(float dt)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.now += Time.deltaTime;

            foreach (var b in Active<MonoBehaviour>())
                if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Message(b, "Start"); }
            CallAll("Update");
            foreach (var c in coroutines.ToArray()) c.Step();
            coroutines.RemoveAll(c => c.done);
            CallAll("LateUpdate");
            // Physics advances once per frame, after LateUpdate, by that frame's scaled deltaTime,
            // and no FixedUpdate message is ever sent. Unity instead steps physics in fixed
            // Time.fixedDeltaTime steps before Update, calling FixedUpdate on each step, so the
            // number of steps per frame can be zero or several.
            Physics.Step(Time.deltaTime);

            foreach (var d in destroyQueue.ToArray())
                if (d.due <= Time.now + 1e-5) { destroyQueue.Remove(d); DestroyNow(d.obj, false); }
            destroyQueue.RemoveAll(d => Object.IsNull(d.obj));

            if (pendingLoad.HasValue)
            {
                var (name, op, stage) = pendingLoad.Value;
                // An async load always takes two frames here, whatever the scene holds. The first
                // frame sets progress to 0.9, and the next frame loads the scene if
                // allowSceneActivation is set. In Unity the load runs for however long the real
                // loading work takes.
                if (stage == 0) { op.progress = 0.9f; pendingLoad = (name, op, 1); }
                else if (op.allowSceneActivation)
                {
                    pendingLoad = null;
                    LoadNow(name);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        static void CallAll(string method)
        {
            foreach (var b in Active<MonoBehaviour>())
                if (b.started && !b.destroyed && b.isActiveAndEnabled && b.go.isLive) Message(b, method);
        }
    }
}
