// Stand-in for the Unity engine: the player loop, scenes, lifecycle calls, coroutines, cloning,
// 2-D triggers and UI raycasts. The host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> sceneRoots = new List<GameObject>();
        static readonly List<GameObject> keptRoots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> deferredAwake = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static int building;

        /// <summary>Builds the unwritten scene of that name (the host's scene builder).</summary>
        public static Action<string> SceneBuilder;
        public static string ActiveScene { get; private set; } = "";
        public static int FrameCount { get; private set; }
        /// <summary>While true, new GameObjects are assets (prefabs): outside the scene, never called.</summary>
        public static bool MakingAsset;

        internal static readonly HashSet<Type> CarriedTypes = new HashSet<Type>
        {
            typeof(Text), typeof(Image), typeof(Slider), typeof(Toggle), typeof(CanvasGroup), typeof(RectTransform),
            typeof(Animator), typeof(ContentSizeFitter), typeof(GraphicRaycaster), typeof(CanvasScaler), typeof(Canvas), typeof(AudioSource)
        };

        /// <summary>Makes a prefab under a Resources path: built outside the scene, then registered for Resources.Load.</summary>
        public static GameObject Prefab(string path, Action<GameObject> build)
        {
            MakingAsset = true;
            try
            {
                var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                build(go);
                Resources.Register(path, go);
                return go;
            }
            finally { MakingAsset = false; }
        }

        /// <summary>Everything back to an empty engine (the registered prefabs stay).</summary>
        public static void Reset()
        {
            foreach (var r in sceneRoots.Concat(keptRoots).ToList()) DestroyNow(r);
            sceneRoots.Clear(); keptRoots.Clear(); behaviours.Clear(); deferredAwake.Clear(); coroutines.Clear();
            invokes.Clear(); destroys.Clear(); contacts.Clear(); loading.Clear();
            pendingScene = null; ActiveScene = ""; FrameCount = 0;
            Time.Reset(); Input.Clear(); Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        internal static void AddRoot(GameObject go) { if (!sceneRoots.Contains(go)) sceneRoots.Add(go); }

        internal static void RemoveRoot(GameObject go) { sceneRoots.Remove(go); keptRoots.Remove(go); }

        internal static void Keep(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            var root = go.transform;
            while (root.parent != null) root = root.parent;
            if (sceneRoots.Remove(root.gameObject) && !keptRoots.Contains(root.gameObject)) keptRoots.Add(root.gameObject);
        }

        /// <summary>Scene roots, then the kept ones (drawn on top).</summary>
        public static IEnumerable<GameObject> Roots() => sceneRoots.Concat(keptRoots).Where(r => !r.destroyed).ToList();

        internal static bool InScene(GameObject go)
        {
            var t = go.transform;
            while (t.parent != null) t = t.parent;
            return sceneRoots.Contains(t.gameObject) || keptRoots.Contains(t.gameObject);
        }

        /// <summary>Every object of the scene and the kept ones, in hierarchy order (later is on top).</summary>
        public static IEnumerable<GameObject> AllInScene() => Roots().SelectMany(r => Walk(r.transform)).ToList();

        internal static IEnumerable<GameObject> Walk(Transform t)
        {
            yield return t.gameObject;
            foreach (var c in t.children.ToList())
                foreach (var g in Walk(c)) yield return g;
        }

        // ---------- lifecycle ----------

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (mb.go.Live) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (building > 0) { if (!deferredAwake.Contains(mb)) deferredAwake.Add(mb); return; }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && mb.go.Live && !mb.destroyed) Call(mb, "OnEnable");
        }

        internal static void Enable(GameObject go)
        {
            foreach (var g in Walk(go.transform))
                if (g.Live)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                        if (!mb.destroyed) Wake(mb);
        }

        internal static void Disable(GameObject go)
        {
            foreach (var g in Walk(go.transform))
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (mb.awoken && mb.enabled && !mb.destroyed) Call(mb, "OnDisable");
        }

        static MethodInfo Message(Type type, string name)
        {
            if (!messages.TryGetValue((type, name), out var m))
                messages[(type, name)] = m = MethodOf(type, name, typeof(MonoBehaviour));
            return m;
        }

        /// <summary>The method of that name declared on the type or a base below <paramref name="stop"/>.</summary>
        internal static MethodInfo MethodOf(Type type, string name, Type stop)
        {
            for (var t = type; t != null && t != stop; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name) return m;
            return null;
        }

        /// <summary>Calls a message such as Awake or Update when the behaviour has it; an exception is logged, as in Unity.</summary>
        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Message(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        // ---------- frames ----------

        /// <summary>One frame, in Unity's order.</summary>
        public static void Tick()
        {
            FrameCount++;
            Time.Advance();
            foreach (var mb in behaviours.ToList())
                if (!mb.started && mb.awoken && !mb.destroyed && mb.enabled && mb.go.Live)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            // FixedUpdate runs exactly once per Tick, unlike Unity, which runs it zero or more
            // times a frame according to the fixed timestep.
            ForLive("FixedUpdate");
            Triggers();
            ForLive("Update");
            RunCoroutines();
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Call(inv.owner, inv.method);
            }
            foreach (var op in loading.ToList())
            {
                // Progress rises by a fixed 0.3 per Tick and is capped at 0.9, so an op with
                // activation allowed is ready on its third Tick (0.3, 0.6, 0.9) and loads in that
                // Tick, unlike Unity, where progress follows real loading work.
                op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation && pendingScene == null)
                {
                    loading.Remove(op);
                    pendingScene = op.sceneName;
                    op.loaded = true;
                }
            }
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.Clear();
            if (pendingScene != null) LoadNow();
        }

        /// <summary>The player stops: live behaviours get OnApplicationQuit, as in Unity.</summary>
        public static void Quit()
        {
            foreach (var mb in behaviours.ToList())
                if (mb.awoken && !mb.destroyed && mb.go.Live) Call(mb, "OnApplicationQuit");
        }

        static void ForLive(string message)
        {
            foreach (var mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.enabled && mb.go.Live) Call(mb, message);
        }

        // ---------- scenes ----------

        internal static void RequestScene(string name) => pendingScene = name;

        internal static AsyncOperation RequestSceneAsync(string name)
        {
            var op = new AsyncOperation { sceneName = name };
            loading.Add(op);
            return op;
        }

        /// <summary>Loads the requested scene now: the scene's roots are destroyed and the scene builder builds the new one.</summary>
        public static void LoadNow(string name = null)
        {
            name = name ?? pendingScene;
            pendingScene = null;
            foreach (var r in sceneRoots.ToList()) DestroyNow(r);
            sceneRoots.Clear();
            foreach (var op in loading.ToList()) if (op.loaded) { op.isDone = true; op.progress = 1; loading.Remove(op); }
            loading.RemoveAll(op => op.sceneName != name);
            ActiveScene = name;
            Build(() => SceneBuilder?.Invoke(name));
        }

        /// <summary>Runs code that adds objects as a scene load does: Awake and OnEnable come once it has all been made.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building--; }
            if (building > 0) return;
            var pending = deferredAwake.ToList();
            deferredAwake.Clear();
            foreach (var mb in pending)
                if (!mb.destroyed && mb.go.Live) Wake(mb);
        }

        // ---------- destroy ----------

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            destroys.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.Live) Disable(go);
                foreach (var g in Walk(go.transform).Reverse())
                {
                    foreach (var c in g.components)
                    {
                        if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                        c.destroyed = true;
                        if (c is MonoBehaviour m2) behaviours.Remove(m2);
                    }
                    g.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                RemoveRoot(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.awoken && mb.enabled && mb.go.Live) Call(mb, "OnDisable");
                    if (mb.awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---------- coroutines and Invoke ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && which(c)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = FrameCount;
            co.wait = null;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            switch (co.routine.Current)
            {
                case WaitForSeconds w:
                    float at = Time.time + w.seconds;
                    co.wait = () => Time.time >= at;
                    break;
                case Coroutine inner:
                    co.wait = () => inner.done;
                    break;
                case AsyncOperation op:
                    co.wait = () => op.isDone;
                    break;
                case IEnumerator nested:
                    var child = StartCoroutine(co.owner, nested, null);
                    co.wait = () => child.done;
                    break;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.lastFrame == FrameCount) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if (co.wait == null || co.wait()) Step(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.time + time));

        // ---------- Instantiate ----------

        internal static T Clone<T>(T original, Transform parent, (Vector3 pos, Quaternion rot)? place, bool worldSpace) where T : Object
        {
            var srcGo = original is Component oc ? oc.gameObject : original as GameObject;
            // Only GameObjects and components can be cloned here, unlike Unity, which can
            // instantiate any Object, such as a ScriptableObject.
            if (srcGo == null) throw new ArgumentException("Instantiate: only GameObjects and components can be cloned here");
            var map = new Dictionary<Object, Object>();
            T result = null;
            Build(() =>
            {
                var copy = CloneTree(srcGo, map);
                copy.name = srcGo.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                else AddRoot(copy);
                // The rotation is set as the local rotation and the worldSpace argument is never
                // read, unlike Unity, which applies the given position and rotation in world
                // space.
                if (place.HasValue)
                {
                    copy.transform.position = place.Value.pos;
                    copy.transform.localRotation = place.Value.rot;
                }
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
                foreach (var g in Walk(copy.transform))
                    foreach (var mb in g.components.OfType<MonoBehaviour>())
                        if (g.Live) Wake(mb);
                result = (T)map[original];
            });
            return result;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { activeFlag = src.activeFlag, tag = src.tag, isAsset = false };
            map[src] = go;
            var st = (RectTransform)src.transform;
            var t = (RectTransform)go.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale; t.sizeDelta = st.sizeDelta;
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in st.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(t, false);
            }
            return go;
        }

        /// <summary>Copies what Unity would: built-in state, and the game's public or [SerializeField] fields (lists copied, references into the clone remapped).</summary>
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var type = src.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Engine).Assembly;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Fields of any type are copied, dictionaries and types without [Serializable]
                    // included, unlike Unity, which leaves fields it cannot serialize at their
                    // initial values in the clone.
                    if (!engine && (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        || typeof(Delegate).IsAssignableFrom(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
            if (dst is MonoBehaviour m)
            {
                m.awoken = m.started = false;
                behaviours.Add(m);
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o when map.TryGetValue(o, out var mapped): return mapped;
                case Events.UnityEventBase e: return e.Copy();
                case IList list when v.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) l.Add(CopyValue(item, map));
                    return l;
                // A value that is not a mapped Object, an event or a generic list is copied as a
                // reference, so a [Serializable] class field is shared by the original and the
                // clone, unlike Unity, which gives the clone its own copy.
                default: return v;
            }
        }

        // ---------- 2-D triggers ----------

        static void Triggers()
        {
            var cols = AllColliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Any two overlapping enabled Collider2Ds get trigger messages, without Unity's need
            // for a Rigidbody2D and a collider marked isTrigger.
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if (Overlaps(cols[i].WorldRect, cols[j].WorldRect)) now.Add((cols[i], cols[j]));
            foreach (var pair in now.Where(p => !contacts.Contains(p)).ToList())
            {
                contacts.Add(pair);
                Send(pair.Item1, "OnTriggerEnter2D", pair.Item2);
                Send(pair.Item2, "OnTriggerEnter2D", pair.Item1);
            }
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
            {
                contacts.Remove(pair);
                Send(pair.Item1, "OnTriggerExit2D", pair.Item2);
                Send(pair.Item2, "OnTriggerExit2D", pair.Item1);
            }
        }

        static List<Collider2D> AllColliders()
        {
            var list = new List<Collider2D>();
            foreach (var go in AllInScene())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.OfType<Collider2D>())
                        if (c.enabled) list.Add(c);
            return list;
        }

        static bool Overlaps(Rect a, Rect b) => a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax;

        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (to.destroyed) return;
            foreach (var mb in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) Call(mb, message, other);
        }

        // ---------- UI raycasts ----------

        /// <summary>Objects under the point that hold a Text, Image or Button, topmost first.</summary>
        internal static List<GameObject> Raycast(Vector2 point, Transform under)
        {
            var all = under == null ? AllInScene() : Walk(under).ToList();
            var hits = new List<GameObject>();
            foreach (var go in all)
            {
                if (!go.activeInHierarchy) continue;
                // A Button counts as a hit on its own, unlike Unity's GraphicRaycaster, which hits
                // only Graphics such as Text or Image.
                if (!go.components.Any(c => (c is Graphic || c is Button) && ((Behaviour)c).enabled)) continue;
                if (!((RectTransform)go.transform).WorldRect.Contains(point)) continue;
                if (Blocked(go, point)) continue;
                hits.Add(go);
            }
            hits.Reverse();
            return hits;
        }

        static bool Blocked(GameObject go, Vector2 point)
        {
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components)
                {
                    if (c is CanvasGroup g && !g.blocksRaycasts) return true;
                    if (c is ICanvasRaycastFilter f && (!(c is Behaviour b) || b.enabled) && !f.IsRaycastLocationValid(point, null)) return true;
                }
            return false;
        }
    }
}
