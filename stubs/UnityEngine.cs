// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform) and the engine loop that a host drives frame by frame.
// Only the members the game's scripts call are here. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, t => { t.position = position; t.rotation = rotation; });
        }

        /// <summary>
        /// Destroys at once: OnDisable runs and the object leaves the scene before this call
        /// returns, and nothing calls OnDestroy. Unity waits until the end of the frame and then
        /// calls OnDestroy. A component passed here fails the cast to GameObject, whereas Unity
        /// destroys just that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = (GameObject)obj;
            if (go.inScene && go.activeInHierarchy)
            {
                Engine.Disable(go);
            }
            go.transform.parent = null;
            Engine.Remove(go);
        }

        /// <summary>
        /// Any object can be marked, but LoadScene reads the mark only on root objects, so a marked
        /// child is destroyed with its root. Unity also keeps only roots, but it logs a warning for
        /// a child, which this stub does not.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                T found = go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true;
        internal bool asset;
        internal bool destroyed;
        internal bool keep;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.gameObject = this;
            components.Add(t);
            Engine.objects.Add(this);
        }

        /// <summary>Makes an object that is an asset (a prefab), not part of the scene.</summary>
        public static GameObject Asset(string name)
        {
            GameObject go = new GameObject(name);
            go.asset = true;
            return go;
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool inScene
        {
            get { return !destroyed && !root.asset; }
        }

        internal GameObject root
        {
            get { return transform.parent == null ? this : transform.parent.gameObject.root; }
        }

        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (!inScene || Engine.holding > 0)
            {
                return;
            }
            if (!was && activeInHierarchy)
            {
                Engine.Awaken(this);
            }
            else if (was && !activeInHierarchy)
            {
                Engine.Disable(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (inScene && activeInHierarchy && Engine.holding == 0)
            {
                Engine.Wake(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found == null && child.gameObject.active)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                received |= Engine.Call(mb, methodName, value);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Compares the whole name, so a name containing '/' is not followed as a path through the
        /// hierarchy, as Unity does.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.SceneObjects().FirstOrDefault(go => go.name == name);
        }

        /// <summary>
        /// A tag that no object carries gives null here, whereas Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.SceneObjects().FirstOrDefault(go => go.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects().Where(go => go.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled)
                {
                    return;
                }
                isEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && gameObject.inScene && gameObject.activeInHierarchy)
                {
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable", null);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartRoutine(this, routine);
        }

        public void StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.Method(GetType(), methodName);
            Engine.StartRoutine(this, (IEnumerator)m.Invoke(this, null));
        }

        public void Invoke(string methodName, float time)
        {
            Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, at = Engine.time + time });
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Keeps localPosition, so the world position shifts with the new parent, whereas Unity's
        /// parent setter keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        /// <summary>
        /// Adds only the parent's position and ignores the parent's rotation and scale, whereas
        /// Unity applies the parent's whole transform.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        // Rotations compose by adding Euler angles: enough for a stand-in that renders nothing.
        public Quaternion rotation
        {
            get { return Quaternion.Euler(parent == null ? localEulerAngles : parent.rotation.eulerAngles + localEulerAngles); }
            set { localEulerAngles = parent == null ? value.eulerAngles : value.eulerAngles - parent.rotation.eulerAngles; }
        }
    }

    /// <summary>
    /// The engine loop: game time, Start and Update, coroutines, Invoke timers, tweens and scene
    /// loads. The host builds scenes through BuildScene and advances time with Run.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static Action<string> BuildScene;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Action> nextFrame = new List<Action>();
        internal static double time;
        internal static int frame;
        internal static int holding;
        internal static string pendingScene;

        internal class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
        }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double at;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(go => go.inScene && go.activeInHierarchy).ToList();
        }

        /// <summary>Runs an action on the next frame, as a plug-in's callback would arrive.</summary>
        internal static void Later(Action action)
        {
            nextFrame.Add(action);
        }

        /// <summary>Runs frames until that much unscaled time has passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        static void Frame()
        {
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            time += Time.deltaTime;
            List<Action> callbacks = nextFrame.ToList();
            nextFrame.Clear();
            callbacks.ForEach(a => a());
            List<MonoBehaviour> live = SceneObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            Func<MonoBehaviour, bool> running = b => b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy;
            foreach (MonoBehaviour mb in live.Where(b => !b.started && running(b)))
            {
                mb.started = true;
                MethodInfo start = Method(mb.GetType(), "Start");
                IEnumerator routine = start == null ? null : Invoke(mb, start, null) as IEnumerator;
                if (routine != null)
                {
                    StartRoutine(mb, routine);
                }
            }
            // Each frame only Start and Update are called, whereas Unity also calls FixedUpdate
            // and LateUpdate.
            foreach (MonoBehaviour mb in live.Where(b => b.started && running(b)))
            {
                Call(mb, "Update", null);
            }
            foreach (Routine r in routines.ToList())
            {
                // A routine is dropped only when its owner is destroyed, so a routine whose object
                // has been made inactive keeps stepping, whereas Unity stops coroutines when their
                // GameObject is deactivated.
                if (r.owner.gameObject.destroyed)
                {
                    routines.Remove(r);
                }
                else if (r.frame <= frame && r.at <= time + 0.0001f)
                {
                    Step(r);
                }
            }
            foreach (Timer t in timers.Where(t => t.at <= time + 0.0001f).ToList())
            {
                timers.Remove(t);
                if (!t.owner.gameObject.destroyed)
                {
                    Call(t.owner, t.method, null);
                }
            }
            LeanTween.Update(Time.deltaTime);
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>
        /// Destroys the scene's objects but those kept by DontDestroyOnLoad, has the host build the
        /// named scene, then lets Awake and OnEnable run on what it built.
        /// </summary>
        internal static void LoadScene(string scene)
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep).ToList())
            {
                Object.Destroy(go);
            }
            Application.loadedLevelName = scene;
            int first = objects.Count;
            holding++;
            BuildScene(scene);
            holding--;
            foreach (GameObject go in objects.Skip(first).Where(o => o.transform.parent == null && o.inScene).ToList())
            {
                Awaken(go);
            }
        }

        internal static void Remove(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children.ToList())
            {
                Remove(child.gameObject);
            }
        }

        internal static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled)
            {
                Call(mb, "OnEnable", null);
            }
        }

        /// <summary>Awake (once) and OnEnable for an object that has just become active.</summary>
        internal static void Awaken(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.active)
                {
                    Awaken(child.gameObject);
                }
            }
        }

        internal static void Disable(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.awoken && mb.enabled)
                {
                    Call(mb, "OnDisable", null);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.active)
                {
                    Disable(child.gameObject);
                }
            }
        }

        internal static Object Clone(Object original, Action<Transform> place)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            holding++;
            GameObject copy = CopyTree(source, null, map);
            foreach (KeyValuePair<object, object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Copies every instance field of each class from the component's type down
                        // to Component, private ones too, skipping only NonSerialized fields and
                        // delegates, whereas Unity copies only serialized fields. Remap gives
                        // arrays a fresh copy, but other reference values such as a List are
                        // shared between original and copy, whereas Unity builds new ones.
                        if (field.GetCustomAttribute<NonSerializedAttribute>() == null && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                        {
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            copy.name = source.name + "(Clone)";
            if (place != null)
            {
                place(copy.transform);
            }
            holding--;
            if (copy.active)
            {
                Awaken(copy);
            }
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.active = source.active;
            copy.transform.parent = parent;
            // Unless Instantiate is given a position, the source's local position becomes the root
            // copy's world position, so cloning a child of a moved parent lands elsewhere than in
            // Unity, which keeps the original's world position.
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            return value != null && map.ContainsKey(value) ? map[value] : value;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError("Exception: " + e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            // Only WaitForSeconds delays by time; any other yielded value resumes on the next
            // frame. That includes WaitForFixedUpdate, which in Unity waits for the next physics
            // step.
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.frame = frame + 1;
            r.at = wait == null ? 0 : time + wait.seconds;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        /// <summary>Calls a message method by name, as Unity does; false if there is none.</summary>
        internal static bool Call(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m == null)
            {
                return false;
            }
            ParameterInfo[] parameters = m.GetParameters();
            object[] args = parameters.Length == 0 ? null : new object[] { value == null ? null : Convert.ChangeType(value, parameters[0].ParameterType) };
            Invoke(target, m, args);
            return true;
        }

        static object Invoke(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError("Exception: " + e.InnerException);
                return null;
            }
        }
    }
}
