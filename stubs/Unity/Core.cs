// Stand-in for UnityEngine (Unity engine): objects, game objects, components, transforms, behaviours, coroutines, time, logging.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value ?? ""; }

        internal static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";
        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, false, default, default, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent, false, default, default, false);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            Engine.Instantiate(original, parent, false, default, default, instantiateInWorldSpace);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Instantiate(original, null, true, position, rotation, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Engine.Instantiate(original, parent, true, position, rotation, true);

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj, false);
        public static void DestroyObject(Object obj) => Engine.Destroy(obj, 0f);
        public static void DestroyObject(Object obj, float t) => Engine.Destroy(obj, t);
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live = true;      // false for prefabs (assets); children follow their root
        internal bool activeField = true;
        public Transform transform { get; internal set; }
        /// <summary>
        /// Any string is accepted as a tag here; Unity raises an error when a tag that is not
        /// defined in the project is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform { go = this };
            components.Add(t);
            transform = t;
            Engine.objects.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public bool activeSelf => activeField;
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool activeInHierarchy => activeField && (transform.parentT == null || transform.parentT.go.activeInHierarchy);
        internal bool isLive
        {
            get
            {
                Transform r = transform;
                while (r.parentT != null) r = r.parentT;
                return r.go.live && !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeField || destroyed) return;
            bool was = isLive && activeInHierarchy;
            activeField = value;
            Engine.ActivityChanged(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var c = GetComponent<T>();
            if (c != null) return c;
            foreach (var ch in transform.children)
            {
                var r = ch.go.GetComponentInChildren<T>(includeInactive);
                if (r != null) return r;
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Gather(this, list, includeInactive);
            return list.ToArray();
        }
        static void Gather<T>(GameObject g, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            list.AddRange(g.GetComponents<T>());
            foreach (var ch in g.transform.children) Gather(ch.go, list, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type);

        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, null, false, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, true, options);

        /// <summary>
        /// Compares strings only; Unity raises an error when the tag compared is not defined in the
        /// project.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject Find(string name)
        {
            foreach (var g in Engine.objects) if (!g.destroyed && g.name == name && g.isLive && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public bool CompareTag(string tag) => go.tag == tag;

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);

        internal virtual void OnAdded() { }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        [NonSerialized] internal bool awoken, started, enabledCalled;
        public bool enabled
        {
            get => enabledField;
            set { if (enabledField == value) return; enabledField = value; Engine.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled => enabledField && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            foreach (var m in Engine.FindMethods(GetType(), methodName))
            {
                int n = m.GetParameters().Length;
                if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType) || n > 1) continue;
                if (go != null && !(go.isLive && go.activeInHierarchy)) return Engine.StartCoroutine(this, null, methodName);
                var e = Engine.Invoke(this, m, n == 0 ? null : new[] { value }) as IEnumerator;
                return e == null ? null : Engine.StartCoroutine(this, e, methodName);
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.ToArray()) if (c.routine == routine) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.ToArray()) if (c.method == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lpos;
        internal Quaternion lrot = Quaternion.identity;
        internal Vector3 lscale = Vector3.one;

        public virtual Vector3 localPosition { get => lpos; set => lpos = value; }
        public Quaternion localRotation { get => lrot; set => lrot = value.Safe(); }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public Vector3 localEulerAngles { get => lrot.eulerAngles; set => lrot = Quaternion.Euler(value); }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var r = this; while (r.parentT != null) r = r.parentT; return r; } }
        public int childCount => children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lrot : (parentT.rotation * lrot);
            set => lrot = parentT == null ? value.Safe() : (Quaternion.Inverse(parentT.rotation) * value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPosition + lrot * Vector3.Scale(lscale, p);
            return parentT == null ? q : parentT.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentT == null ? p : parentT.InverseTransformPoint(p);
            q = Quaternion.Inverse(lrot) * (q - localPosition);
            return new Vector3(Div(q.x, lscale.x), Div(q.y, lscale.y), Div(q.z, lscale.z));
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var a = p; a != null; a = a.parentT)
                if (a == this) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
            bool was = go.isLive && go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                rotation = wr;
                position = wp;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                lscale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.ActivityChanged(go, was);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal double resumeAt;
        internal int lastFrame;
        internal object waitFor;

        internal void Stop()
        {
            done = true;
            owner?.coroutines.Remove(this);
        }

        internal void Step()
        {
            if (done) return;
            var g = owner?.gameObject;
            if (Object.IsNull(owner) || (g != null && !(g.isLive && g.activeInHierarchy))) { Stop(); return; }
            if (waitFor is Coroutine c && !c.done) return;
            if (waitFor is AsyncOperation op && !op.isDone) return;
            if (Engine.frame <= lastFrame || Time.now + 1e-5 < resumeAt) return;
            Advance();
        }

        internal void Advance()
        {
            waitFor = null;
            resumeAt = 0;
            lastFrame = Engine.frame;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Engine.LogException(owner, method ?? "coroutine", e); more = false; }
            if (!more) { Stop(); return; }
            switch (routine.Current)
            {
                case WaitForSeconds w: resumeAt = Time.now + w.seconds; break;
                case Coroutine inner: waitFor = inner; break;
                case AsyncOperation op: waitFor = op; break;
                case IEnumerator nested: waitFor = owner.StartCoroutine(nested); break;
            }
        }
    }

    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        /// <summary>
        /// Starts at a fixed 1/30 s here; in Unity it is the measured duration of the last frame.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1f / 30f;
        public static float unscaledDeltaTime { get; internal set; } = 1f / 30f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => Engine.frame;
        internal static void Reset() { now = 0; deltaTime = unscaledDeltaTime = 1f / 30f; timeScale = 1f; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always true here; in Unity it is false in edit mode.
        /// </summary>
        public static bool isPlaying => true;
        /// <summary>
        /// Only writes the address to the stub's output; Unity opens it with the system's browser
        /// or handler.
        /// </summary>
        public static void OpenURL(string url) => Host.Emit("[url] " + url);
        public static bool CanStreamedLevelBeLoaded(string levelName) => levelName != null && Engine.scenes.ContainsKey(levelName);
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here; Unity reports the actual screen or window size.
        /// </summary>
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Debug
    {
        static string Text(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Host.Emit(Text(message));
        /// <summary>
        /// The context object is ignored here; in Unity it links the message to that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Host.Emit("[warning] " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Host.Emit("[error] " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Host.Emit("[error] " + exception);
        /// <summary>
        /// Draw calls do nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
    }
}
