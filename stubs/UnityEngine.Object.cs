// Stand-in for the Unity engine: objects, components, transforms, the life cycle, coroutines and the
// player loop that runs one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = string.Empty;

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static implicit operator bool(Object o) { return Alive(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && !Alive(this)); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Player.Clone(original); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original);
            Transform t = clone is GameObject g ? g.transform : ((Component)(Object)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        public static void Destroy(Object obj) { if (Alive(obj)) Player.pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { Player.DestroyNow(obj); }

        /// <summary>
        /// Unity accepts only root objects, or components on them, and otherwise warns without
        /// keeping anything. This stub instead marks the root above whatever it is given, so a
        /// child passed here keeps its whole hierarchy across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component c ? c.gameObject : (GameObject)obj;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Player.objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad, asset;
        bool _active = true;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object in this stub starts with a RectTransform. In Unity a new GameObject
            // gets a plain Transform, so GetComponent<RectTransform>() finds one on any object
            // here but not there.
            components.Add(new RectTransform { gameObject = this });
            Player.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return _active; } }

        public bool activeInHierarchy
        {
            get { return _active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            Player.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Player.Refresh(this);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>The last part of the path names the object; the parts before it name its parents in order.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            foreach (GameObject go in Player.objects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
                if (i < 0) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws for an undefined tag.
            return Player.objects.Where(g => g && g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled is a plain field write here and calls neither OnEnable nor OnDisable,
        /// unlike Unity. The stub reads it only when Refresh decides on OnEnable and when Each
        /// picks behaviours for FixedUpdate, Update and LateUpdate.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        /// <summary>
        /// The coroutine starts even when this behaviour's object is inactive, unlike Unity, which
        /// refuses to start one on an inactive object.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Player.coroutines.Add(co);
            Player.Step(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Player.coroutines.Where(c => c.owner == this)) co.done = true;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        internal Transform _parent;

        /// <summary>
        /// Position is a plain field with no link to the parent, so moving a parent leaves its
        /// children where they were. In Unity a child's world position follows its parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// worldPositionStays is ignored here. Unity uses it to choose between keeping the world
        /// pose and keeping the local values.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            Player.Refresh(gameObject);
        }

        /// <summary>Children by name along the path, inactive ones too.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax = Vector2.one, anchoredPosition, sizeDelta;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal float since;
    }

    /// <summary>The player loop: what the engine does each frame, driven by the host.</summary>
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static bool building;
        internal static string pendingScene, activeScene = string.Empty;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static int frame;
        static float fixedTime;

        /// <summary>The host's builder for a scene, run when that scene loads.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Takes an object out of the scene, as a prefab asset: found by nothing, cloned by Instantiate.</summary>
        public static void MakeAsset(GameObject go) { go.asset = true; }

        /// <summary>Loads a scene now, as at the end of a frame.</summary>
        public static void LoadSceneNow(string name)
        {
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (go && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            activeScene = name;
            building = true;
            try { if (scenes.TryGetValue(name, out Action build)) build(); }
            finally { building = false; }
            foreach (GameObject go in objects.ToArray())
                if (go && go.transform.parent == null) Refresh(go);
        }

        static object Call(MonoBehaviour mb, string method)
        {
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; t != null && info == null; t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, method)] = info;
            }
            if (info == null) return null;
            try { return info.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        /// <summary>Awake and OnEnable for what has become active, OnDisable for what has not.</summary>
        internal static void Refresh(GameObject go)
        {
            if (building) return;
            bool active = go.activeInHierarchy;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!go) return;
                if (active)
                {
                    if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                    if (!mb.live && mb && mb.enabled) { mb.live = true; Call(mb, "OnEnable"); }
                }
                else if (mb.live)
                {
                    mb.live = false;
                    Call(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) if (go) Refresh(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.transform.SetParent(null);
                objects.Remove(go);
            }
            else if (obj is MonoBehaviour mb)
            {
                if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                mb.StopAllCoroutines();
                if (mb.awoken) Call(mb, "OnDestroy");
                mb.gameObject.components.Remove(mb);
            }
            obj.destroyed = true;
        }

        internal static Object Clone(Object original)
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = CloneTree(source, null, map);
            foreach (Component comp in map.Values.OfType<Component>()) Remap(comp, map);
            copy.name = source.name + "(Clone)";
            building = wasBuilding;
            Refresh(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.SetActive(source.activeSelf);
            map[source] = go;
            go.components.Clear();
            foreach (Component comp in source.components)
            {
                Component copy = (Component)memberwiseClone.Invoke(comp, null);
                copy.gameObject = go;
                if (copy is MonoBehaviour mb) { mb.awoken = mb.live = mb.started = false; }
                if (copy is Transform t) { t.children = new List<Transform>(); t._parent = null; }
                go.components.Add(copy);
                map[comp] = copy;
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
            if (parent != null) go.transform.SetParent(parent);
            return go;
        }

        static void Remap(Component comp, Dictionary<Object, Object> map)
        {
            for (Type t = comp.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(comp) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(comp, mapped);
        }

        /// <summary>Runs one coroutine on to its next yield.</summary>
        internal static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; Debug.LogException(e); return; }
            co.frame = frame;
            co.since = Time.time;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.routine.Current)
            {
                case WaitForSeconds w: return Time.time >= co.since + w.seconds;
                case Coroutine inner: return inner.done;
                default: return frame > co.frame;
            }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());
        }

        static void Each(string method)
        {
            foreach (MonoBehaviour mb in Live())
                if (mb && mb.live && mb.enabled && mb.started) Call(mb, method);
        }

        /// <summary>One frame of 1/60 s: Start, FixedUpdate and physics, Update, coroutines, LateUpdate, then destroys and a scene load.</summary>
        public static void Frame()
        {
            frame++;
            Input.BeginFrame();
            Time.unscaledDeltaTime = 1 / 60f;
            Time.realtimeSinceStartup += Time.unscaledDeltaTime;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour mb in Live())
            {
                if (!mb || !mb.live || mb.started) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
            }

            float frameDelta = Time.deltaTime;
            fixedTime += frameDelta;
            Time.deltaTime = Time.fixedDeltaTime;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Each("FixedUpdate");
                foreach (Rigidbody body in objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()))
                    body.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;

            Each("Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.owner && Ready(co)) Step(co);
            coroutines.RemoveAll(co => co.done || !co.owner);
            Each("LateUpdate");

            foreach (Object obj in pendingDestroy.ToArray()) DestroyNow(obj);
            pendingDestroy.Clear();
            if (pendingScene != null) LoadSceneNow(pendingScene);
            Input.EndFrame();
        }
    }
}
