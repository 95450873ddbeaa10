// Stand-in for Unity's player loop and scene: object registry, messages by name, activation, destroy, scene load, Instantiate, frame order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static bool building;
        internal static string pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && !go.IsPrefab) yield return go;
        }

        internal static void Added(Component c)
        {
            if (c is Collider2D col) colliders.Add(col);
            else if (c is Rigidbody2D rb) bodies.Add(rb);
        }

        // ---- messages ----

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
            return methods[(type, name)] = m;
        }

        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
        }

        internal static void LogException(Exception ex) => Debug.LogError(ex.ToString());

        // ---- activation ----

        static bool Live(GameObject go) => !building && !go.destroyed && !go.IsPrefab;

        // Sends Awake/OnEnable/OnDisable so that each script's state matches its object's activation.
        internal static void Refresh(GameObject go, bool children = true)
        {
            if (!Live(go)) return;
            foreach (var c in go.comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (!go.activeInHierarchy) StopCoroutines(mb);
                if (go.activeInHierarchy && !mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
                bool want = mb.isEnabled && go.activeInHierarchy;
                if (want && !mb.onEnabled)
                {
                    mb.onEnabled = true;
                    if (!mb.live) { mb.live = true; live.Add(mb); }
                    Send(mb, "OnEnable");
                }
                else if (!want && mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Send(mb, "OnDisable");
                }
            }
            if (children)
                foreach (var t in go.transform.children.ToArray()) Refresh(t.go);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj)
        {
            if (!(obj is null)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            // A Transform passed here is left as it is with no message, whereas Unity logs an
            // error that a Transform cannot be destroyed.
            if (obj is GameObject go)
            {
                SendDestroy(go);
                go.transform.p?.children.Remove(go.transform);
                go.transform.p = null;
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && !building) SendDestroy(mb);
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        static void DestroyPending()
        {
            for (int i = 0; i < pendingDestroy.Count; i++) DestroyNow(pendingDestroy[i]);
            pendingDestroy.Clear();
        }

        static void SendDestroy(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
            if (mb.awoken) { mb.awoken = false; Send(mb, "OnDestroy"); }
        }

        static void SendDestroy(GameObject go)
        {
            if (building) return;
            foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour mb) SendDestroy(mb);
            foreach (var t in go.transform.children.ToArray()) SendDestroy(t.go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.comps) c.destroyed = true;
            foreach (var t in go.transform.children) MarkDestroyed(t.go);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.go.keep = true;
        }

        // ---- scenes ----

        internal static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (var go in objects.ToArray())
                if (go.transform.p == null && !go.keep) DestroyNow(go);
            building = true;
            try { build(); }
            catch (Exception ex) { LogException(ex); }
            finally { building = false; }
            foreach (var go in objects.ToArray())
                if (go.transform.p == null) Refresh(go);
            DestroyPending(); // an object destroyed while the scene loads never starts
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            else
            {
                copy.transform.lp = src.transform.position;
                copy.transform.la = src.transform.WorldAngle;
            }
            Refresh(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = go;
            foreach (var c in src.comps)
            {
                var nc = go.AddRaw(c.GetType());
                if (c is Transform t) t.CopyTo((Transform)nc);
                if (c is Behaviour b) ((Behaviour)nc).isEnabled = b.isEnabled;
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.go, map);
                cc.transform.p = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            bool engine = IsEngineType(src.GetType());
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !engine && !Serialized(f)) continue;
                    var v = CloneValue(f.GetValue(src), map, engine, out bool ok);
                    if (ok) f.SetValue(dst, v);
                }
        }

        static bool Serialized(FieldInfo f) =>
            (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        // Copies a field value the way Unity's serializer would; ok is false when Unity would not serialize it.
        static object CloneValue(object v, Dictionary<Object, Object> map, bool engine, out bool ok)
        {
            ok = true;
            switch (v)
            {
                // A null field of a serializable class type stays null in the copy, whereas
                // Unity's serializer gives the copy a new default instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case ValueType _: return v;
                case Delegate _: ok = engine; return v;
                case Array a:
                    {
                        var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, engine, out _), i);
                        return na;
                    }
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) nl.Add(CloneValue(e, map, engine, out _));
                return nl;
            }
            if (v is Events.UnityEventBase ev) return ev.Clone();
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
            {
                var n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, n, map);
                return n;
            }
            ok = engine;
            return v;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in coroutines)
                if (c.owner == (object)mb) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            c.wait = null;
            try
            {
                while (!c.done)
                {
                    var top = c.stack.Peek();
                    if (!top.MoveNext())
                    {
                        c.stack.Pop();
                        if (c.stack.Count == 0) c.done = true;
                        continue;
                    }
                    var cur = top.Current;
                    if (cur is IEnumerator nested) { c.stack.Push(nested); continue; }
                    if (cur is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                    c.wait = cur;
                    return;
                }
            }
            catch (Exception ex)
            {
                c.done = true;
                LogException(ex);
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case WWW w: w.WaitDone(); return true;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                var mb = c.owner;
                if (mb.destroyed || !mb.go.activeInHierarchy) { c.done = true; continue; }
                if (c.frame != Time.frameCount && Ready(c)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- frame ----

        internal static void Frame()
        {
            Time.Advance();
            live.RemoveAll(m => { if (m.onEnabled && !m.destroyed) return false; m.live = false; return true; });

            foreach (var mb in live.ToArray())
                if (mb.onEnabled && !mb.started && !mb.destroyed) { mb.started = true; Send(mb, "Start"); }

            while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-9)
            {
                Time.fixedTimeD += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    foreach (var mb in live.ToArray())
                        if (mb.onEnabled && mb.started) Send(mb, "FixedUpdate");
                    Physics2D.Step(Time.fixedDeltaTime);
                }
                finally { Time.inFixedStep = false; }
            }

            Input.BeginFrame();

            // No LateUpdate is ever sent, unlike Unity, which sends it to enabled scripts after
            // every Update of the frame.
            foreach (var mb in live.ToArray())
                if (mb.onEnabled && mb.started) Send(mb, "Update");

            RunCoroutines();

            DestroyPending();

            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                LoadScene(s);
            }
        }

        internal static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (go.transform.p == null) DestroyNow(go);
            foreach (var go in objects.ToArray()) MarkDestroyed(go);
            objects.Clear(); live.Clear(); colliders.Clear(); bodies.Clear(); coroutines.Clear();
            pendingDestroy.Clear();
            pendingScene = null; building = false;
            Physics2D.contacts.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Load();
        }
    }
}
