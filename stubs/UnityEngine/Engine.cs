// Stand-in for Unity's player loop and scene loading: the host builds a scene, then steps frames with Engine.Step.
// Awake/OnEnable on activation, Start before the first Update, FixedUpdate with 2D physics at fixed steps,
// Update, coroutines, LateUpdate, then the frame's Destroy calls, as Unity orders them. OnApplicationFocus(true) once the
// app has started, OnApplicationFocus(false) and PlayerPrefs written when it quits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, List<MonoBehaviour>> phases = new Dictionary<string, List<MonoBehaviour>>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly string[] PhaseNames = { "FixedUpdate", "Update", "LateUpdate" };
        static List<Component> pending;
        static int cloning, fillDepth;
        static float fixedAccumulator;
        static bool reloadScene, focused;

        /// <summary>Called when the game asks for scene 0 again (SceneManager.LoadScene): the host rebuilds it.</summary>
        public static Action onLoadScene;

        /// <summary>Builds a scene: objects made inside <paramref name="build"/> are awoken only when it returns,
        /// once their serialized fields left null have been filled, as Unity loads a scene.</summary>
        public static void LoadScene(Action build)
        {
            pending = new List<Component>();
            try { build(); }
            finally
            {
                var loaded = pending;
                pending = null;
                for (int i = 0; i < loaded.Count; i++) Fill(loaded[i]);
                foreach (GameObject root in roots.ToArray()) if (root.activeInHierarchy) ActivationChanged(root, true);
            }
        }

        /// <summary>Marks an object as a prefab asset: never awake, never found, only copied by Instantiate.
        /// With a path, Resources.Load(path) returns it.</summary>
        public static GameObject AddPrefab(GameObject prefab, string path = null)
        {
            prefab.transform.parent = null;
            prefab.isPrefab = true;
            if (path != null) Resources.prefabs[path] = prefab;
            return prefab;
        }

        /// <summary>Destroys every object of the scene and every prefab (before a scene is built again).</summary>
        public static void Clear()
        {
            foreach (GameObject root in roots.ToArray()) root.DestroyNow();
            roots.Clear();
            coroutines.Clear();
            behaviours.Clear();
            foreach (var list in phases.Values) list.Clear();
            Resources.prefabs.Clear();
            Input.keysDown.Clear();
            focused = false;
        }

        /// <summary>The app quits (the host's end, or Application.Quit): the behaviours lose the focus, PlayerPrefs are written.</summary>
        public static void Quit()
        {
            // Only OnApplicationFocus(false) goes out here; Unity also sends OnApplicationQuit to
            // the game's objects when it quits.
            SendToAll("OnApplicationFocus", false);
            PlayerPrefs.Save();
        }

        static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.m_destroyed && mb.isActiveAndEnabled) Call(mb, message, arg);
        }

        /// <summary>One frame of <paramref name="dt"/> real seconds.</summary>
        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.realtimeSinceStartup += dt;
            // Time.deltaTime here is dt times the time scale with no cap, unlike Unity, which
            // limits it to Time.maximumDeltaTime; so a long step also runs every fixed step it
            // covers in the loop below.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            behaviours.RemoveAll(b => b.m_destroyed);
            if (!focused) { focused = true; SendToAll("OnApplicationFocus", true); }

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                RunPhase("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            RunPhase("Update");
            RunCoroutines();
            RunPhase("LateUpdate");

            foreach (Object o in destroyQueue.ToArray()) Object.DestroyImmediate(o);
            destroyQueue.Clear();
            Input.keysDown.Clear();
            if (reloadScene)
            {
                reloadScene = false;
                Clear();
                focused = true; // a scene loaded again keeps the app's focus
                onLoadScene?.Invoke();
            }
        }

        internal static void RequestReload() { reloadScene = true; }

        static void RunPhase(string phase)
        {
            foreach (MonoBehaviour mb in phases[phase].ToArray())
                if (mb.started && !mb.m_destroyed && mb.isActiveAndEnabled) Call(mb, phase);
            phases[phase].RemoveAll(mb => mb.m_destroyed);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<GameObject>(roots.Where(r => !r.isPrefab).Reverse());
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            methods[(type, name)] = found;
            return found;
        }

        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        // A component was added by AddComponent.
        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) Register(mb);
            if (cloning > 0) return;
            if (pending != null) { pending.Add(c); return; }
            Fill(c);
            if (c is Behaviour b && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Register(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            foreach (string phase in PhaseNames)
            {
                if (!phases.TryGetValue(phase, out var list)) phases[phase] = list = new List<MonoBehaviour>();
                if (FindMethod(mb.GetType(), phase) != null) list.Add(mb);
            }
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; if (b is MonoBehaviour mb) Call(mb, "Awake"); }
            if (b.m_enabled && !b.m_destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b) { if (b is MonoBehaviour mb) Call(mb, "OnEnable"); }
        internal static void Disable(Behaviour b) { if (b is MonoBehaviour mb) Call(mb, "OnDisable"); }

        // go's activeInHierarchy became 'active': walk the objects whose state follows it, parents first.
        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (pending != null || cloning > 0) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b) || c.m_destroyed) continue;
                if (active) Wake(b);
                else if (b.awoken)
                {
                    if (b.m_enabled) Disable(b);
                    if (b is MonoBehaviour mb) StopAll(mb);
                }
                if (go.activeInHierarchy != active) return;
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.m_activeSelf && go.activeInHierarchy == active) ActivationChanged(child.gameObject, active);
        }

        // Serialized fields of the game's own components that are still null get what an empty scene node holds:
        // a blank child object carrying the component, an empty array or list, an empty string.
        static void Fill(Component c)
        {
            if (c.m_destroyed || fillDepth > 3) return;
            fillDepth++;
            try
            {
                foreach (FieldInfo f in SerializedFields(c.GetType()))
                {
                    if (f.DeclaringType.Assembly == typeof(Engine).Assembly || f.GetValue(c) != null) continue;
                    Type t = f.FieldType;
                    // A GameObject or non-abstract component field left null gets a new blank
                    // child object here, unlike Unity, which leaves an unassigned reference null;
                    // nested fills stop after four levels, so deeper fields stay null.
                    if (t == typeof(GameObject)) f.SetValue(c, BlankChild(c, f.Name));
                    else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                        f.SetValue(c, t == typeof(Transform) ? BlankChild(c, f.Name).transform : BlankChild(c, f.Name).AddComponent(t));
                    else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t == typeof(string)) f.SetValue(c, "");
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                    else if (t.IsClass && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(t));
                }
            }
            finally { fillDepth--; }
        }

        static GameObject BlankChild(Component c, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(c.transform);
            return child;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        // Instantiate: a deep copy of the object tree; references inside it point at the copy.
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<object, object>();
            GameObject copy;
            cloning++;
            try
            {
                copy = CopyTree(source, parent, map);
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform))
                        foreach (FieldInfo f in SerializedFields(from.GetType()))
                            f.SetValue(pair.Value, Remap(f.GetValue(from), map));
            }
            finally { cloning--; }
            copy.name = source.name + "(Clone)";
            if (copy.activeInHierarchy) ActivationChanged(copy, true);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.m_activeSelf = source.m_activeSelf;
            if (parent != null) go.transform.SetParent(parent);
            Transform st = source.transform, gt = go.transform;
            gt.localPosition = st.localPosition;
            gt.localRotation = st.localRotation;
            gt.localScale = st.localScale;
            map[source] = go;
            map[st] = gt;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).m_enabled = b.m_enabled;
                map[c] = cc;
            }
            foreach (Transform child in st.children) CopyTree(child.gameObject, gt, map);
            return go;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            Type type = value.GetType();
            if (type.IsClass && type.IsSerializable && type != typeof(string) && !(value is Object) && !(value is Delegate))
            {
                // A serializable class is copied by value, its references remapped.
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, Remap(f.GetValue(value), map));
                return copy;
            }
            return value;
        }

        // Coroutines: run to the first yield at once, then resumed each frame after Update.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, name, routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitingFor = null;
            while (co.stack.Count > 0 && !co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); break; }
                if (!more) { co.stack.Pop(); continue; }
                object yielded = top.Current;
                if (yielded is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (yielded is WaitForSeconds w) co.waitingFor = Time.time + w.seconds;
                else if (yielded is WWW || yielded is Coroutine) co.waitingFor = yielded;
                else co.waitingFor = Time.frameCount + 1;
                return;
            }
            co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitingFor)
            {
                case float until: return Time.time >= until;
                case int frame: return Time.frameCount >= frame;
                case WWW www: return www.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.m_destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines) if (co.owner == owner && which(co)) co.done = true;
        }
        internal static void StopAll(MonoBehaviour owner) { StopCoroutines(owner, c => true); }
    }
}
