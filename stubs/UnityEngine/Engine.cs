// Stand-in only (no Unity API): the runtime behind the engine stand-in, and the calls the host and the tests make.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own API (not Unity):
    /// <list type="bullet">
    /// <item>Frame(float deltaTime): runs one frame: Start of new behaviours, Update, trigger messages, coroutines
    /// and Invoke, LateUpdate; then the frame's Destroy calls and scene loads take effect, in that order.
    /// Outside a frame, Destroy and SceneManager.LoadScene take effect at once.</item>
    /// <item>Reset(): destroys every object (prefabs too); clears scenes, builders, prefabs, tags, layers, input,
    /// coroutines and the quit flag; clocks back to zero, timeScale 1.</item>
    /// <item>RegisterScene(string name, Action build): the builder that LoadScene(name) calls; the objects made
    /// while it runs belong to that scene. Objects made at other times belong to the last scene loaded alone.</item>
    /// <item>CreatePrefab(string name, Action&lt;GameObject&gt; build): an asset object; the objects made while build
    /// runs belong to it (no messages, not found, no physics). RegisterPrefab(string path, GameObject prefab):
    /// what Resources.Load&lt;GameObject&gt;(path) returns. Instantiate clones of a prefab are live.</item>
    /// <item>DefineTag(params string[] tags), DefineLayer(string name, int layer): the tag and layer tables
    /// ("Untagged" is always defined).</item>
    /// <item>SetAxis(string axis, float value): Input.GetAxis returns it. PressKey(KeyCode key): GetKeyDown and
    /// GetKeyUp are true during the next frame.</item>
    /// <item>QuitRequested: set by Application.Quit. Quit(): sends OnApplicationQuit to every live behaviour.</item>
    /// <item>LoadedScenes: the names of the loaded scenes, in load order.</item>
    /// </list>
    /// Exceptions thrown by messages, coroutines and invoked methods are logged, as Unity does.
    /// </summary>
    public static class Engine
    {
        const string KeptScene = "DontDestroyOnLoad";

        static readonly List<GameObject> objects = new List<GameObject>(), assets = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(string name, LoadSceneMode mode)> loadQueue = new List<(string, LoadSceneMode)>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly List<string> loaded = new List<string>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static readonly HashSet<string> tags = new HashSet<string> { "Untagged" };
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        static string activeScene, buildingScene;
        static int prefabDepth;
        static bool inFrame;

        public static bool QuitRequested { get; internal set; }

        public static IReadOnlyList<string> LoadedScenes { get { return loaded.AsReadOnly(); } }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            inFrame = true;
            try
            {
                List<MonoBehaviour> live = Behaviours(null);
                foreach (MonoBehaviour b in live)
                    StartIfDue(b);
                foreach (MonoBehaviour b in live)
                {
                    StartIfDue(b);
                    if (Running(b))
                        Send(b, "Update");
                }
                // No FixedUpdate is sent and no fixed physics step runs here: trigger checks run
                // once per frame, after Update. In Unity, trigger messages come from the physics
                // steps, which run before Update.
                Triggers();
                StepCoroutines();
                RunInvokes();
                foreach (MonoBehaviour b in live)
                    if (b.started && Running(b))
                        Send(b, "LateUpdate");
                while (destroyQueue.Count > 0 || loadQueue.Count > 0)
                {
                    if (destroyQueue.Count > 0)
                    {
                        Object o = destroyQueue[0];
                        destroyQueue.RemoveAt(0);
                        DestroyNow(o);
                    }
                    else
                    {
                        var load = loadQueue[0];
                        loadQueue.RemoveAt(0);
                        LoadNow(load.name, load.mode);
                    }
                }
            }
            finally
            {
                inFrame = false;
                Input.EndFrame();
                objects.RemoveAll(g => g.destroyed);
                components.RemoveAll(c => c.destroyed);
            }
        }

        /// <summary>Starts afresh: no objects, scenes, prefabs, tables or input; clocks at zero.</summary>
        public static void Reset()
        {
            builders.Clear();
            loadQueue.Clear();
            destroyQueue.Clear();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null)
                    DestroyNow(go);
            foreach (GameObject go in objects)
                go.destroyed = true;
            foreach (GameObject go in assets)
                go.destroyed = true;
            objects.Clear();
            assets.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            prefabs.Clear();
            loaded.Clear();
            touching.Clear();
            tags.Clear();
            tags.Add("Untagged");
            layers.Clear();
            activeScene = buildingScene = null;
            prefabDepth = 0;
            inFrame = false;
            QuitRequested = false;
            Input.Reset();
            Time.Reset();
        }

        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        public static GameObject CreatePrefab(string name, Action<GameObject> build)
        {
            prefabDepth++;
            try
            {
                GameObject go = new GameObject(name);
                if (build != null)
                    build(go);
                return go;
            }
            finally
            {
                prefabDepth--;
            }
        }

        public static void RegisterPrefab(string path, GameObject prefab) { prefabs[path] = prefab; }

        internal static GameObject Prefab(string path)
        {
            GameObject prefab;
            // An unregistered path gets a new empty prefab named after the text after the last
            // slash. Unity's Resources.Load instead returns null for a path with no asset.
            if (!prefabs.TryGetValue(path, out prefab))
                prefabs[path] = prefab = CreatePrefab(path.Substring(path.LastIndexOf('/') + 1), null);
            return prefab;
        }

        public static void DefineTag(params string[] names) { tags.UnionWith(names); }

        public static void DefineLayer(string name, int layer) { layers[name] = layer; }

        public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }

        public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours(null))
                Send(b, "OnApplicationQuit");
        }

        // ---- objects and components

        internal static void Register(GameObject go)
        {
            if (prefabDepth > 0)
            {
                go.asset = true;
                assets.Add(go);
            }
            else
            {
                go.scene = buildingScene ?? activeScene;
                objects.Add(go);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (!go.asset)
            {
                components.Add(c);
                Awaken(c);
            }
            return c;
        }

        static void Awaken(Component c)
        {
            c.awoken = true;
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null)
                return;
            // Awake is sent even when the object is inactive. Unity does not call Awake on a
            // component of an inactive GameObject until that object is first activated.
            Send(b, "Awake");
            if (Running(b))
                Send(b, "OnEnable");
        }

        /// <summary>The live behaviours of the object and its descendants (of every live object when null).</summary>
        internal static List<MonoBehaviour> Behaviours(GameObject root)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            if (root == null)
            {
                foreach (Component c in components)
                    if (c is MonoBehaviour b && !b.destroyed)
                        list.Add(b);
            }
            else
            {
                foreach (Component c in root.components)
                    if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                        list.Add(b);
                foreach (Transform child in root.transform.children)
                    list.AddRange(Behaviours(child.go));
            }
            return list;
        }

        static bool Running(MonoBehaviour b)
        {
            return b.awoken && !b.destroyed && b.enabled && !b.go.asset && b.go.activeInHierarchy;
        }

        static void StartIfDue(MonoBehaviour b)
        {
            if (!b.started && Running(b))
            {
                b.started = true;
                Send(b, "Start");
            }
        }

        /// <summary>Applies a change, then calls OnDisable/OnEnable of the behaviours whose running state it changed.
        /// Coroutines of behaviours left on an inactive object stop.</summary>
        internal static void ChangeState(List<MonoBehaviour> list, Action change)
        {
            bool[] was = list.ConvertAll(Running).ToArray();
            change();
            for (int i = 0; i < list.Count; i++)
            {
                MonoBehaviour b = list[i];
                bool now = Running(b);
                if (was[i] && !now)
                    Send(b, "OnDisable");
                else if (!was[i] && now)
                    Send(b, "OnEnable");
                if (!b.go.activeInHierarchy)
                    StopAll(b);
            }
        }

        internal static Object Find(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return objects.Find(g => !g.destroyed && g.activeInHierarchy);
            return components.Find(c => !c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (go == null)
                return;
            Transform root = go.transform;
            while (root.parentT != null)
                root = root.parentT;
            root.go.scene = KeptScene;
        }

        // ---- Instantiate

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source == null)
                return original.Copy();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> made = new List<Component>();
            GameObject root = Clone(source, map, made);
            root.objectName = source.objectName + "(Clone)";
            root.transform.localPosition = position ?? source.transform.position;
            root.transform.localRotation = rotation ?? source.transform.rotation;
            root.transform.localScale = source.transform.localScale;
            foreach (Component c in made)
                Remap(c, map);
            if (!root.asset)
            {
                components.AddRange(made);
                foreach (Component c in made)
                    if (!c.destroyed)
                        Awaken(c);
            }
            return map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map, List<Component> made)
        {
            GameObject go = new GameObject(source.objectName);
            go.active = source.active;
            go.layer = source.layer;
            go.tagName = source.tagName;
            Transform t = go.transform, from = source.transform;
            t.localPosition = from.localPosition;
            t.localRotation = from.localRotation;
            t.localScale = from.localScale;
            map[source] = go;
            map[from] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)c.Copy();
                copy.go = go;
                copy.awoken = copy.started = false;
                go.components.Add(copy);
                map[c] = copy;
                made.Add(copy);
            }
            foreach (Transform child in from.children)
            {
                Transform ct = Clone(child.go, map, made).transform;
                ct.parentT = t;
                t.children.Add(ct);
            }
            return go;
        }

        /// <summary>Points the copied fields that refer into the original tree at the clones; lists, arrays and dictionaries are copied.</summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    object mapped = Remap(value, map);
                    if (!ReferenceEquals(value, mapped))
                        f.SetValue(c, mapped);
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object clone) ? clone : value;
            if (value is Array array && array.Rank == 1)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    if (copy.GetValue(i) is Object e)
                        copy.SetValue(Remap(e, map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in list)
                    copy.Add(Remap(e, map));
                return copy;
            }
            // Dictionary fields are copied and remapped here. Unity's Instantiate goes through its
            // serializer, which does not serialize Dictionary fields.
            if (value is IDictionary dictionary && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry e in dictionary)
                    copy.Add(e.Key, Remap(e.Value, map));
                return copy;
            }
            return value;
        }

        // ---- Destroy

        internal static void Destroy(Object obj)
        {
            // Destroying a Transform is ignored silently here. Unity logs an error saying the
            // Transform can't be destroyed and that Destroy should be called on the GameObject.
            if (ReferenceEquals(obj, null) || obj.destroyed || obj is Transform)
                return;
            if (!inFrame)
                DestroyNow(obj);
            else if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go == null && component == null)
            {
                obj.destroyed = true;
                return;
            }
            if (component != null && component.go == null)
                return;
            List<MonoBehaviour> list = go != null ? Behaviours(go) : new List<MonoBehaviour>();
            if (component is MonoBehaviour mb && mb.awoken)
                list.Add(mb);
            foreach (MonoBehaviour b in list)
                if (Running(b))
                    Send(b, "OnDisable");
            foreach (MonoBehaviour b in list)
                if (!b.destroyed)
                    Send(b, "OnDestroy");
            foreach (MonoBehaviour b in list)
                StopAll(b);
            if (component != null)
            {
                component.destroyed = true;
                component.go.components.Remove(component);
                return;
            }
            if (go.transform.parentT != null)
                go.transform.parentT.children.Remove(go.transform);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform child in go.transform.children)
                MarkDestroyed(child.go);
        }

        // ---- scenes

        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            if (inFrame)
                loadQueue.Add((name, mode));
            else
                LoadNow(name, mode);
        }

        static void LoadNow(string name, LoadSceneMode mode)
        {
            Action build;
            if (!builders.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform.parentT == null && go.scene != KeptScene)
                        DestroyNow(go);
                objects.RemoveAll(g => g.destroyed);
                components.RemoveAll(c => c.destroyed);
                loaded.Clear();
                activeScene = name;
            }
            loaded.Add(name);
            string outer = buildingScene;
            buildingScene = name;
            try
            {
                build();
            }
            finally
            {
                buildingScene = outer;
            }
        }

        // ---- messages

        internal static MethodInfo Message(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            MethodInfo found;
            if (messages.TryGetValue(key, out found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters)
                    {
                        found = m;
                        break;
                    }
            messages[key] = found;
            return found;
        }

        static void Send(MonoBehaviour b, string name, object argument = null)
        {
            MethodInfo m = Message(b.GetType(), name, argument == null ? 0 : 1);
            if (m == null)
                return;
            try
            {
                m.Invoke(b, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // ---- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine, IEnumerator enumerator)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && (c == routine || (enumerator != null && c.routine == enumerator)))
                    c.done = true;
        }

        static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner))
                    c.done = true;
        }

        /// <summary>Runs the coroutine to its next yield. A yielded IEnumerator (a CustomYieldInstruction, the game's
        /// WaitForRealSeconds) is stepped as a nested routine until its MoveNext is false.</summary>
        static void Step(Coroutine c)
        {
            c.steppedFrame = Time.frame;
            while (true)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (c.done)
                    return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0)
                        continue;
                    c.done = true;
                    Coroutine waiter = c.waiter;
                    if (waiter != null && !waiter.done && waiter.waitFor == c)
                    {
                        waiter.waitFor = null;
                        Step(waiter);
                    }
                    return;
                }
                object yielded = top.Current;
                if (yielded is WaitForSeconds wait)
                    c.resumeAt = Time.scaled + wait.seconds;
                else if (yielded is Coroutine inner && !inner.done)
                {
                    c.waitFor = inner;
                    inner.waiter = c;
                }
                else if (yielded is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                else if (yielded is Coroutine)
                    continue;
                // Any other yielded value, null included, resumes on a later frame's coroutine
                // pass. WaitForEndOfFrame and WaitForFixedUpdate get no special timing here,
                // unlike Unity, which resumes them at the end of the frame or after a physics
                // step.
                return;
            }
        }

        static void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.waitFor != null || c.steppedFrame == Time.frame || Time.scaled < c.resumeAt)
                    continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
                    c.done = true;
                else
                    Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay)
        {
            if (Message(target.GetType(), method, 0) == null)
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
            else
                invokes.Add((target, method, Time.scaled + delay));
        }

        static void RunInvokes()
        {
            var due = invokes.FindAll(i => Time.scaled >= i.time);
            invokes.RemoveAll(i => Time.scaled >= i.time);
            foreach (var i in due)
                if (!i.target.destroyed)
                    Send(i.target, i.method);
        }

        // ---- physics

        internal static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Component c in components)
                if (c is Collider col && !col.destroyed && col.enabled && col.go.activeInHierarchy)
                    list.Add(col);
            return list;
        }

        static bool Touchable(Collider c) { return !c.destroyed && c.enabled && c.go.activeInHierarchy; }

        /// <summary>Trigger messages go to the behaviours (disabled ones too, as in Unity) on each collider's own object.
        /// No OnTriggerExit is sent for a collider that was disabled, deactivated or destroyed.</summary>
        static void Triggers()
        {
            List<Collider> list = Colliders();
            for (int i = 0; i < list.Count; i++)
            {
                list[i].order = i;
                list[i].Measure();
            }
            list.Sort((a, b) => (a.wc.x - a.Extent).CompareTo(b.wc.x - b.Extent));
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < list.Count; i++)
            {
                Collider a = list[i];
                for (int j = i + 1; j < list.Count && list[j].wc.x - list[j].Extent <= a.wc.x + a.Extent; j++)
                {
                    Collider b = list[j];
                    // The pair needs only one trigger collider here. In Unity, one of the two must
                    // also have a Rigidbody before any trigger message is sent.
                    if ((a.isTrigger || b.isTrigger) && a.go != b.go && a.Overlaps(b))
                        now.Add(a.order < b.order ? (a, b) : (b, a));
                }
            }
            foreach (var pair in new List<(Collider, Collider)>(now))
            {
                if (!Touchable(pair.Item1) || !Touchable(pair.Item2))
                {
                    now.Remove(pair);
                    continue;
                }
                string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                Deliver(pair.Item1, pair.Item2, message);
                Deliver(pair.Item2, pair.Item1, message);
            }
            foreach (var pair in touching)
                if (!now.Contains(pair) && Touchable(pair.Item1) && Touchable(pair.Item2))
                {
                    Deliver(pair.Item1, pair.Item2, "OnTriggerExit");
                    Deliver(pair.Item2, pair.Item1, "OnTriggerExit");
                }
            touching = now;
        }

        /// <summary>
        /// Messages go only to the collider's own object here. Unity also sends trigger messages to
        /// the object that holds the collider's attached Rigidbody when that is a different object.
        /// </summary>
        static void Deliver(Collider self, Collider other, string message)
        {
            foreach (Component c in self.go.components.ToArray())
                if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                    Send(b, message, other);
        }
    }
}
