// Stand-in for the Unity engine loop: not Unity, a plain host. It registers and loads scenes,
// runs frames (Start, FixedUpdate, physics, Update, Invokes, coroutines, destroys), sends
// messages by name, copies objects for Instantiate and clears everything for a fresh start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building;
        internal static SceneManagement.Scene activeScene;
        static int? pendingScene;
        public static int Frame { get; private set; }

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        /// <summary>A GameObject that stays out of the scene (no messages, not found), for Instantiate.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { prefabRoot = true };

        /// <summary>All active scene roots, in the order made.</summary>
        public static GameObject[] Roots() => objects.Where(g => g.transform.parent == null && !g.IsPrefab && g.activeInHierarchy).ToArray();

        internal static void RequestLoad(int buildIndex) => pendingScene = buildIndex;

        public static void LoadScene(int buildIndex)
        {
            pendingScene = null;
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) DestroyNow(g);
            var (name, build) = scenes[buildIndex];
            activeScene = new SceneManagement.Scene { buildIndex = buildIndex, name = name };
            int first = components.Count;
            building = true;
            try { build(); } finally { building = false; }
            foreach (var c in components.Skip(first).ToList())
                if (c && !c.gameObject.IsPrefab && c.gameObject.activeInHierarchy) Wake(c);
        }

        /// <summary>Clears everything, kept objects too, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear(); components.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear();
            pendingScene = null;
            Time.time = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            // Seeds Random with a fixed 1, so runs repeat exactly; Unity seeds it differently at
            // each start.
            Random.rng = new System.Random(1);
            Input.Clear();
            SteamVR_TrackedController.pressed.Clear();
            SteamVR_TrackedObject.aim = null;
            Networking.NetworkServer.active = Networking.NetworkClient.active = false;
            PlayerPrefs.values.Clear();
        }

        /// <summary>Runs one frame of FixedStep seconds of game time, scaled by Time.timeScale.</summary>
        public static void Step()
        {
            Frame++;
            // Every frame here is exactly FixedStep of game time, with one FixedUpdate and one
            // physics step per frame. Unity's frame time varies, and it may run FixedUpdate zero
            // or several times in a frame.
            Time.deltaTime = FixedStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FixedStep;
            Input.BeginFrame();
            SteamVR_TrackedController.BeginFrame();
            foreach (var b in Running(false)) { b.started = true; Send(b, "Start"); }
            if (Time.timeScale > 0)
            {
                foreach (var b in Running(true)) Send(b, "FixedUpdate");
                Physics.Step();
            }
            foreach (var b in Running(true)) Send(b, "Update");
            for (int i = 0; i < invokes.Count; i++)
            {
                var (owner, method, due) = invokes[i];
                if (due > Time.time + 1e-4f) continue;
                invokes.RemoveAt(i--);
                if (owner) Call(owner, FindMethod(owner.GetType(), method, 0), new object[0]);
            }
            foreach (var c in coroutines.ToList())
                if (!c.stopped && c.owner && c.owner.gameObject.activeInHierarchy)
                {
                    if (c.resumeFrame < Frame && c.resumeAt <= Time.time + 1e-4f) Advance(c);
                }
                else coroutines.Remove(c);
            for (int i = 0; i < destroys.Count; i++)
            {
                if (destroys[i].due > Time.time + 1e-4f) continue;
                var o = destroys[i].obj;
                destroys.RemoveAt(i--);
                DestroyNow(o);
            }
            if (pendingScene.HasValue) LoadScene(pendingScene.Value);
        }

        static List<Behaviour> Running(bool started) => components.OfType<MonoBehaviour>()
            .Where(b => b && b.awoken && b.enabledField && b.started == started && b.gameObject.activeInHierarchy && !b.gameObject.IsPrefab)
            .Cast<Behaviour>().ToList();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { c.stopped = true; coroutines.Remove(c); return; }
            c.resumeFrame = Frame;
            // Only WaitForSeconds delays a coroutine here; any other yielded value, a nested
            // Coroutine included, resumes on the next frame. Unity waits for a yielded coroutine
            // to finish.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        /// <summary>Awake, then OnEnable, once, as when a component first becomes active.</summary>
        internal static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c is Behaviour b && b.enabledField && c) Send(c, "OnEnable");
        }

        public static void Send(Component c, string message, params object[] args)
        {
            if (c is MonoBehaviour) Call(c, FindMethod(c.GetType(), message, args.Length), args);
        }

        static void Call(object target, MethodInfo m, object[] args)
        {
            if (m == null) return;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e) => Console.Error.WriteLine("exception: " + e);

        /// <summary>The most derived method of that name, private and inherited ones included.</summary>
        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
            return messages[(type, name)] = found;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is not null) destroys.Add((obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                var tree = g.Subtree().ToList();
                foreach (var c in tree.SelectMany(x => x.components).ToList()) DestroyComponent(c, g.activeInHierarchy);
                foreach (var x in tree) { x.destroyed = true; objects.Remove(x); }
                g.transform.SetParentRaw(null);
            }
            else if (obj is Component c) DestroyComponent(c, c.gameObject.activeInHierarchy);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (active && c.awoken && c is Behaviour b && b.enabledField && c.gameObject.activeInHierarchy) Send(c, "OnDisable");
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            components.Remove(c);
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is Component oc)
            {
                var g = (GameObject)Clone(oc.gameObject, position, rotation);
                return g.components[oc.gameObject.components.IndexOf(oc)];
            }
            if (original is not GameObject go) return original.Copy();
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(go, map);
            foreach (var pair in map)
                if (pair.Key is Component src && src is not Transform)
                {
                    CopyFields(src, (Component)pair.Value, map);
                    if (src is Behaviour sb) ((Behaviour)pair.Value).enabledField = sb.enabledField;
                }
            copy.name = go.name + "(Clone)";
            copy.transform.position = position ?? go.transform.position;
            copy.transform.rotation = rotation ?? go.transform.rotation;
            // During a scene build, Instantiate does not call Awake; LoadScene wakes those copies
            // after the build. Unity calls Awake inside Instantiate.
            if (!building && copy.activeInHierarchy)
                foreach (var c in copy.Subtree().Where(x => x.activeInHierarchy).SelectMany(x => x.components).ToList()) Wake(c);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { active = src.active, layer = src.layer };
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            foreach (var c in src.components.Where(c => c is not Transform))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children) CloneTree(child.gameObject, map).transform.SetParentRaw(g.transform);
            return g;
        }

        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Networking.NetworkBehaviour), typeof(object) };

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; !engineBases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(CopyValue(e, map));
                    return list;
            }
            // A reference field whose class lacks [Serializable] keeps the same object in the
            // copy. Unity does not serialize such fields, so its clone gets a fresh default
            // instead.
            if (v is not string && !v.GetType().IsValueType && v.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }

        /// <summary>Arrays, lists, strings and [Serializable] classes in serialized fields start empty, never null.</summary>
        internal static void InitSerialized(object c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                var t = f.FieldType;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    var n = Activator.CreateInstance(t);
                    InitSerialized(n);
                    f.SetValue(c, n);
                }
            }
        }
    }
}
