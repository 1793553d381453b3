// Stand-in for the Unity player's loop (UnityEngine): frames, the life cycle of MonoBehaviours (Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, SendMessage, Instantiate and Destroy.
// The host and the tests drive it with PlayerLoop.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Runs the player: one call of Frame() is one frame.</summary>
    public static class PlayerLoop
    {
        /// <summary>Fixed length of a frame, in seconds.</summary>
        public const float FrameTime = 1f / 30f;
        /// <summary>True once Application.Quit has taken effect.</summary>
        public static bool hasQuit => Engine.hasQuit;

        public static void Frame() => Engine.Frame();

        /// <summary>Runs frames for the given time of unscaled seconds.</summary>
        public static void Run(float seconds)
        {
            int n = Mathf.CeilToInt(seconds / FrameTime);
            for (int i = 0; i < n && !Engine.hasQuit; i++) Engine.Frame();
        }

        /// <summary>Ends the player: every object goes without callbacks; time, input and PlayerPrefs start again.</summary>
        public static void Reset() => Engine.Reset();
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// This stub's frame never sends FixedUpdate, unlike Unity. A yielded WaitForFixedUpdate
    /// matches no case in Step except the default, so it resumes on the next frame just as yield
    /// return null does.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
        /// <summary>
        /// Because unscaledTime only advances in whole frames of 1/30 s, a realtime wait ends at
        /// the first frame boundary at or after its end time, never in the middle of a frame as
        /// with Unity's clock.
        /// </summary>
        public override bool keepWaiting => Time.unscaledTime < until;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int readyFrame;
        internal float readyTime;
        internal bool endOfFrame, done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress in this stub is only 0 before completion and 1 after, with no steps in between;
        /// Unity reports intermediate values while a load runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after Complete() has run is never called in this stub; Unity calls such
        /// a late handler at once when the operation is already done.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// This stub's real time is only unscaledTime, which moves by one FrameTime per Frame() and
        /// stands still within a frame; Unity reads the real clock, which also advances during a
        /// frame.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - Engine.levelLoadTime;
        /// <summary>
        /// Every frame lasts exactly FrameTime (1/30 s) times timeScale in this stub, whereas Unity
        /// measures the real length of each frame, so deltaTime here never varies while timeScale
        /// stays the same.
        /// </summary>
        public static float deltaTime => PlayerLoop.FrameTime * timeScale;
        public static float unscaledDeltaTime => PlayerLoop.FrameTime;
        /// <summary>
        /// No smoothing is done here: smoothDeltaTime is just deltaTime, while Unity averages it
        /// over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static bool hasQuit, quitRequested;
        internal static float levelLoadTime;
        static bool inFrame;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float time, rate; }

        /// <summary>Number of blank entries a placeholder gives a serialized array or list.</summary>
        internal const int PlaceholderArrayLength = 8;
        const int MaxPlaceholderDepth = 4;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.rootScene = SceneManager.GetActiveScene();
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.isDestroyed).ToList();

        internal static IEnumerable<GameObject> Subtree(GameObject root, bool includeInactive)
        {
            if (root.isDestroyed || (!includeInactive && !root.activeInHierarchy && !root.isAsset)) yield break;
            yield return root;
            foreach (var c in root.transform.children.ToList())
                foreach (var g in Subtree(c.gameObject, includeInactive)) yield return g;
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            var live = LiveObjects().Where(g => g.activeInHierarchy);
            return type == typeof(GameObject) ? live
                : live.SelectMany(g => g.components).Where(c => !c.isDestroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled));
        }

        internal static GameObject Find(string name)
        {
            var live = LiveObjects().Where(g => g.activeInHierarchy);
            if (!name.Contains('/')) return live.FirstOrDefault(g => g.name == name);
            var parts = name.TrimStart('/').Split('/');
            foreach (var root in live.Where(g => g.name == parts[0] && (g.transform.parentRef == null || !name.StartsWith("/"))))
            {
                var t = root.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => !c.isDestroyed && c.name == parts[i]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        // ---------------------------------------------------------------- components and life cycle

        internal static bool CanAdd(Type type) =>
            typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Component) && type != typeof(Behaviour)
            && type != typeof(MonoBehaviour) && !typeof(Transform).IsAssignableFrom(type);

        /// <summary>Adds a component; onPart: a view's script on a part, whose fields take the components the part carries.</summary>
        internal static Component AddComponent(GameObject go, Type type, bool onPart = false)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            if (!CanAdd(type)) throw new ArgumentException($"Cannot add component of type {type}");
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && CanAdd(req) && !go.components.Any(c => !c.isDestroyed && req.IsInstanceOfType(c))) AddComponent(go, req);
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.gameObjectRef = go;
            go.components.Add(comp);
            // As Unity's serializer does, a component's serialized events are never null, nor are a prefab's or scene's strings.
            foreach (var f in AllFields(type).Where(f => (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) || (f.FieldType == typeof(string) && go.isPlaceholder))
                && IsSerialized(f) && f.GetValue(comp) == null))
                f.SetValue(comp, f.FieldType == typeof(string) ? "" : Activator.CreateInstance(f.FieldType));
            // Unity leaves an unassigned serialized object field null. In this stub, a placeholder
            // object's empty fields and empty arrays or lists are instead filled with blank
            // objects made on the spot.
            if (go.isPlaceholder) FillSerializedFields(comp, go, onPart);
            if (comp is MonoBehaviour mb && !go.isAsset) { behaviours.Add(mb); RefreshActivation(go); }
            return comp;
        }

        /// <summary>Brings every MonoBehaviour below go into the state its activity asks for (Awake, OnEnable, OnDisable).</summary>
        internal static void RefreshActivation(GameObject go)
        {
            if (go.isAsset || go.isDestroyed) return;
            foreach (var g in Subtree(go, true).ToList())
            {
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.isDestroyed || g.isDestroyed) continue;
                    bool active = g.activeInHierarchy;
                    if (active && !mb.awoken)
                    {
                        mb.awoken = true;
                        Call(mb, "Awake");
                        if (mb.isDestroyed || !g.activeInHierarchy) continue;
                    }
                    bool shouldEnable = mb.enabledFlag && g.activeInHierarchy;
                    if (shouldEnable && !mb.enabledState) { mb.enabledState = true; Call(mb, "OnEnable"); }
                    else if (!shouldEnable && mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
                }
                if (!g.activeInHierarchy) StopCoroutines(c => c.owner.gameObjectRef == g);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            var key = (type, name, withArgument);
            if (methodCache.TryGetValue(key, out var m)) return m;
            MethodInfo best = null;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition).ToList();
                best = ms.FirstOrDefault(x => x.GetParameters().Length == (withArgument ? 1 : 0))
                    ?? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (!withArgument && x.GetParameters()[0].IsOptional))
                    ?? ms.FirstOrDefault();
                if (best != null) break;
            }
            return methodCache[key] = best;
        }

        /// <summary>Calls a life-cycle message; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static void Call(MonoBehaviour mb, string name) => Call(mb, Message(mb.GetType(), name));

        static MethodInfo Message(Type type, string name)
        {
            var m = FindMethod(type, name, false);
            return m != null && m.GetParameters().Length == 0 ? m : null;
        }

        static void Call(MonoBehaviour mb, MethodInfo m)
        {
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, null);
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }

        internal static bool SendMessageTo(GameObject go, string methodName, object value, bool withArgument)
        {
            bool any = false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.isDestroyed) continue;
                var m = FindMethod(mb.GetType(), methodName, withArgument);
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { withArgument ? value : (ps[0].IsOptional ? ps[0].DefaultValue : null) };
                try
                {
                    var r = m.Invoke(mb, args);
                    if (r is IEnumerator e) StartCoroutine(mb, e);
                }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            }
            return any;
        }

        // ---------------------------------------------------------------- placeholders

        internal static GameObject MakePlaceholderChild(GameObject parent, string name)
        {
            var go = new GameObject(name, parent.isAsset) { isPlaceholder = true, placeholderDepth = parent.placeholderDepth + 1 };
            go.transform.parentRef = parent.transform;
            parent.transform.children.Add(go.transform);
            return go;
        }

        /// <summary>Types whose objects live in the scene (the scene table's root scripts): a prefab's field never makes one.</summary>
        internal static readonly HashSet<Type> sceneRootTypes = new HashSet<Type>();

        static bool IsStubAssembly(Type t) => t.Assembly == typeof(Engine).Assembly;

        static void FillSerializedFields(Component comp, GameObject go, bool onPart)
        {
            if (go.placeholderDepth >= MaxPlaceholderDepth) return;
            // A stand-in's own fields stay as it sets them, but for a scene's root script (the match-3 kit's LevelManager).
            for (var t = comp.GetType(); t != null && (!IsStubAssembly(t) || sceneRootTypes.Contains(t)); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.IsDefined(typeof(HideInInspector), true)) continue;
                    var ft = f.FieldType;
                    object current = f.GetValue(comp);
                    if (ft.IsArray && IsFillable(ft.GetElementType()))
                    {
                        if (current is Array a && a.Length > 0) continue;
                        var arr = Array.CreateInstance(ft.GetElementType(), PlaceholderArrayLength);
                        for (int i = 0; i < arr.Length; i++) arr.SetValue(MarkSlot(MakeBlank(ft.GetElementType(), $"{f.Name}[{i}]", go)), i);
                        f.SetValue(comp, arr);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsFillable(ft.GetGenericArguments()[0]))
                    {
                        if (current is IList l && l.Count > 0) continue;
                        var list = (IList)Activator.CreateInstance(ft);
                        for (int i = 0; i < PlaceholderArrayLength; i++) list.Add(MarkSlot(MakeBlank(ft.GetGenericArguments()[0], $"{f.Name}[{i}]", go)));
                        f.SetValue(comp, list);
                    }
                    else if (IsFillable(ft) && (current == null || (current is Object o && o == null)))
                        // On a part, a component the part itself carries is the field's (a ToggleController's Toggle). A
                        // scene's objects sit under its canvases and panels, not under the scene's root script: each of a
                        // root script's objects stands in a slot of its own, as array entries do.
                        f.SetValue(comp, (onPart ? OwnComponent(go, comp, ft) : null) ?? (sceneRootTypes.Contains(comp.GetType()) ? MarkSlot(MakeBlank(ft, f.Name, go)) : MakeBlank(ft, f.Name, go)));
                }
            }
        }

        static object OwnComponent(GameObject go, Component comp, Type t) => typeof(Transform).IsAssignableFrom(t) ? null
            : go.components.FirstOrDefault(c => c != comp && !c.isDestroyed && t.IsInstanceOfType(c));

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static bool IsFillable(Type t) =>
            t == typeof(GameObject) || t == typeof(Sprite) || t == typeof(Texture2D) || t == typeof(Texture) || t == typeof(AudioClip) || t == typeof(Material)
            || (typeof(Component).IsAssignableFrom(t) && (typeof(Transform).IsAssignableFrom(t) || CanAdd(t)) && !sceneRootTypes.Contains(t));

        static object MarkSlot(object blank)
        {
            var t = blank is GameObject g ? g.transform : (blank as Component)?.transform;
            if (t != null) t.slotPending = true;
            return blank;
        }

        /// <summary>Puts a placeholder's array entry into a slot object of its own ("name Slot") in its place, when a script first asks for its parent.</summary>
        internal static void MakeSlot(Transform entry)
        {
            entry.slotPending = false;
            var owner = entry.parentRef;
            if (owner == null) return;
            var slot = MakePlaceholderChild(owner.gameObject, entry.name + " Slot").transform;
            owner.children.Remove(slot);
            owner.children[owner.children.IndexOf(entry)] = slot;
            entry.parentRef = slot;
            slot.children.Add(entry);
        }

        static object MakeBlank(Type t, string name, GameObject owner)
        {
            if (t == typeof(Sprite)) return Sprite.Blank(name);
            if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(2, 2) { name = name };
            if (t == typeof(AudioClip)) return AudioClip.Create(name, 1, 1, 44100, false);
            if (t == typeof(Material)) return new Material((Shader)null) { name = name };
            var go = MakePlaceholderChild(owner, name);
            if (t == typeof(GameObject)) return go;
            return AddComponent(go, t);
        }

        // ---------------------------------------------------------------- instantiate and destroy

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? at)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original is GameObject g ? g : original is Component c ? c.gameObject : null;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                foreach (var f in AllFields(original.GetType())) f.SetValue(copy, f.GetValue(original));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(srcGo, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var x in Subtree(clone, true)) { x.isAsset = false; objects.Add(x); behaviours.AddRange(x.components.OfType<MonoBehaviour>()); }
            clone.rootScene = SceneManager.GetActiveScene();
            if (parent != null)
            {
                clone.transform.parentRef = parent;
                parent.children.Add(clone.transform);
                if (worldStays && !at.HasValue) { clone.transform.position = srcGo.transform.position; clone.transform.rotation = srcGo.transform.rotation; }
            }
            if (at.HasValue) { clone.transform.position = at.Value.pos; clone.transform.rotation = at.Value.rot; }
            RefreshActivation(clone);
            return original is Component oc ? map[oc] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { activeFlag = src.activeFlag, isPlaceholder = src.isPlaceholder, placeholderDepth = src.placeholderDepth, tag = src.tag, layer = src.layer };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var sc in src.components.Skip(1).Where(x => !x.isDestroyed))
            {
                var cc = (Component)Activator.CreateInstance(sc.GetType(), true);
                cc.gameObjectRef = go;
                go.components.Add(cc);
                map[sc] = cc;
            }
            foreach (var child in src.transform.children.Where(x => !x.isDestroyed))
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.parentRef = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (var f in AllFields(src.GetType()))
            {
                if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) continue;
                bool stub = IsStubAssembly(f.DeclaringType);
                if (f.IsInitOnly || (!stub && !IsSerialized(f))) continue;
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(dst, CloneValue(f.GetValue(src), map, stub ? 0 : 1));
            }
            if (src is Transform st && dst is Transform dt) { dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale; }
            if (src is Behaviour sb && dst is Behaviour db) db.enabledFlag = sb.enabledFlag;
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(CloneValue(x, map, depth));
                    return list;
                case Events.UnityEventBase _:
                    // A cloned component gets a new, empty event here, so listeners set on the
                    // original are not carried over; Unity's Instantiate copies an event's
                    // persistent listeners to the clone.
                    return Activator.CreateInstance(v.GetType());
            }
            var type = v.GetType();
            if (type.IsValueType || depth > 3 || !type.IsDefined(typeof(SerializableAttribute), false) || type.GetConstructor(Type.EmptyTypes) == null) return v;
            var copy = Activator.CreateInstance(type);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
            return copy;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var tree = Subtree(go, true).ToList();
                foreach (var g in tree)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                        if (mb.enabledState && !mb.isDestroyed) { mb.enabledState = false; Call(mb, "OnDisable"); }
                foreach (var g in tree)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                        if (mb.awoken && !mb.isDestroyed) Call(mb, "OnDestroy");
                foreach (var g in tree)
                {
                    foreach (var c in g.components) c.isDestroyed = true;
                    g.isDestroyed = true;
                }
                go.transform.parentRef?.children.Remove(go.transform);
                StopCoroutines(c => c.owner.isDestroyed);
                invokes.RemoveAll(i => i.owner.isDestroyed);
            }
            else if (obj is Component c)
            {
                // Here, destroying a Transform destroys its whole GameObject; Unity refuses to
                // destroy a Transform component and logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                    StopCoroutines(x => x.owner == mb);
                    invokes.RemoveAll(i => i.owner == mb);
                }
                c.isDestroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.isDestroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target is GameObject g ? g : (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.rootScene = SceneManager.dontDestroyOnLoadScene;
        }

        // ---------------------------------------------------------------- coroutines and invokes

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) => StopCoroutines(c => c.owner == owner && which(c));
        static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(which).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine c)
        {
            c.wait = null; c.endOfFrame = false;
            while (!c.done)
            {
                if (c.owner.isDestroyed) { c.done = true; break; }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.done = true; break; }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                var y = top.Current;
                switch (y)
                {
                    case WaitForSeconds w: c.readyTime = Time.time + w.seconds; c.readyFrame = Time.frameCount + 1; c.wait = w; return;
                    case WaitForEndOfFrame _: c.endOfFrame = true; return;
                    case CustomYieldInstruction ci: if (!ci.keepWaiting) continue; c.wait = ci; return;
                    case Coroutine other: if (other.done) continue; c.wait = other; return;
                    case AsyncOperation op: if (op.isDone) continue; c.wait = op; return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    default: c.readyFrame = Time.frameCount + 1; return;
                }
            }
            coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.readyTime - 1e-5f && Time.frameCount >= c.readyFrame;
                case CustomYieldInstruction ci: return !ci.keepWaiting;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount >= c.readyFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.endOfFrame != endOfFrame) continue;
                if (c.owner.isDestroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                if (endOfFrame || Ready(c)) Step(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) =>
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, rate = rate });
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) => invokes.Any(i => i.owner == owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (!invokes.Contains(i) || Time.time < i.time - 1e-5f) continue;
                if (i.owner.isDestroyed) { invokes.Remove(i); continue; }
                if (i.rate > 0) i.time += i.rate; else invokes.Remove(i);
                if (!i.owner.gameObject.activeInHierarchy) continue;
                var m = FindMethod(i.owner.GetType(), i.method, false);
                if (m == null) { Debug.LogError($"Trying to Invoke method: {i.owner.GetType().Name}.{i.method} couldn't be called."); continue; }
                try { m.Invoke(i.owner, m.GetParameters().Length == 0 ? null : new object[] { null }); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            }
        }

        // ---------------------------------------------------------------- the frame

        internal static void Frame()
        {
            if (hasQuit) return;
            inFrame = true;
            try
            {
                Time.frameCount++;
                Time.unscaledTime += PlayerLoop.FrameTime;
                Time.time += Time.deltaTime;
                SceneManager.ProcessPendingLoad();
                RunStarts();
                foreach (var mb in behaviours.ToList())
                    if (mb.update != null && mb.isActiveAndEnabled) Call(mb, mb.update);
                RunInvokes();
                RunCoroutines(false);
                foreach (var mb in behaviours.ToList())
                    if (mb.lateUpdate != null && mb.isActiveAndEnabled) Call(mb, mb.lateUpdate);
                RunCoroutines(true);
                ProcessDestroys(false);
            }
            finally { inFrame = false; Input.EndFrame(); }
            if (quitRequested) Quit();
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var pending = behaviours.Where(b => !b.started && b.isActiveAndEnabled).ToList();
                if (pending.Count == 0) break;
                foreach (var mb in pending)
                {
                    if (mb.started || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    mb.update = Message(mb.GetType(), "Update");
                    mb.lateUpdate = Message(mb.GetType(), "LateUpdate");
                    Call(mb, "Start");
                }
            }
        }

        internal static void ProcessDestroys(bool all)
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var due = destroyQueue.Where(d => all || Time.time >= d.time - 1e-5f).ToList();
                if (due.Count == 0) break;
                foreach (var d in due) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            }
            objects.RemoveAll(g => g.isDestroyed);
            behaviours.RemoveAll(b => b.isDestroyed);
        }

        /// <summary>Destroys every object of the scenes that do not survive a load, as a scene change does.</summary>
        internal static void UnloadScene(Scene keep)
        {
            foreach (var go in objects.Where(g => !g.isDestroyed && g.transform.parentRef == null && g.rootScene.handle != keep.handle).ToList())
                DestroyNow(go);
            objects.RemoveAll(g => g.isDestroyed);
            behaviours.RemoveAll(b => b.isDestroyed);
            levelLoadTime = Time.time;
        }

        internal static void RequestQuit() { quitRequested = true; if (!inFrame) Quit(); }

        static void Quit()
        {
            quitRequested = false;
            foreach (var mb in behaviours.ToList()) if (!mb.isDestroyed) Call(mb, "OnApplicationQuit");
            hasQuit = true;
            foreach (var go in objects.Where(g => !g.isDestroyed && g.transform.parentRef == null).ToList()) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
        }

        internal static void Reset()
        {
            foreach (var go in objects) { go.isDestroyed = true; foreach (var c in go.components) c.isDestroyed = true; }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            hasQuit = quitRequested = false;
            Time.time = Time.unscaledTime = 0; Time.frameCount = 0; Time.timeScale = 1f; levelLoadTime = 0;
            Input.EndFrame();
            SceneManager.ResetScenes();
            PlayerPrefs.Reload();
        }
    }
}
