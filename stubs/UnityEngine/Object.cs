// Stand-in for the Unity engine (not Unity itself): objects, components, the hierarchy and
// the MonoBehaviour messages, with only the members that src calls. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value ?? ""; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object u ? this == u : (o == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            GameObject copy = Cloner.Clone(source, parent);
            if (original is GameObject) return copy as T;
            return copy.GetComponent(original.GetType()) as T;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Instantiate(original, parent);
            GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
            // The rotation argument is ignored here and only the position is set, unlike Unity,
            // which also applies the rotation to the copy.
            go.transform.position = position;
            return copy;
        }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.Root.gameObject.MoveToScene(SceneManager.DontDestroyScene);
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in SceneManager.AllActiveObjects())
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner?.transform; } }
        public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }

        public T GetComponent<T>() { return owner == null ? default(T) : owner.GetComponent<T>(); }
        public T GetComponentInParent<T>() { return owner == null ? default(T) : owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && owner != null && owner.activeInHierarchy)
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal Scene sceneOf;
        Transform tr;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, so GetComponent<RectTransform>() finds one
            // on any object, unlike Unity, where a new GameObject has a plain Transform.
            tr = new RectTransform();
            tr.owner = this;
            components.Add(tr);
            sceneOf = SceneManager.SceneForNewObjects ?? (Engine.HoldMessages ? null : SceneManager.ActiveSceneObj);
            if (sceneOf != null) sceneOf.roots.Add(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy { get { return activeSelfFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }

        /// <summary>The scene this object is in; null for a prefab (a template outside every scene).</summary>
        public Scene scene { get { return transform.Root.gameObject.sceneOf; } }

        internal void MoveToScene(Scene s)
        {
            sceneOf?.roots.Remove(this);
            sceneOf = s;
            if (s != null && !s.roots.Contains(this)) s.roots.Add(this);
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            bool nowActive = activeInHierarchy;
            if (wasActive == nowActive || scene == null || Engine.HoldMessages) return;
            if (nowActive) Engine.Wake(this);
            else Engine.Sleep(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return tr;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.type != null && GetComponent(req.type) == null) AddComponent(req.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb && scene != null && activeInHierarchy && !Engine.HoldMessages)
                Engine.Awaken(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                foreach (GameObject root in SceneManager.AllRoots())
                {
                    GameObject hit = Player.Resolve(root, name);
                    if (hit != null && hit.activeInHierarchy) return hit;
                }
                return null;
            }
            return SceneManager.AllActiveObjects().FirstOrDefault(g => g.name == name);
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in tr.children.ToList())
                foreach (GameObject g in child.gameObject.SelfAndDescendants()) yield return g;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentT;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        Vector3 euler;

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        internal Transform Root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            // World position here is the parent's position plus localPosition, ignoring the
            // parent's rotation and scale, unlike Unity, which applies both; with a parent at
            // (10,0,0) scaled 2, a localPosition of (1,0,0) gives (11,0,0) here but (12,0,0) in
            // Unity.
            get { return parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT == null ? value : value - parentT.position; }
        }

        public Vector3 eulerAngles
        {
            // Angles are only stored and read back in the range 0 to 360, and they never turn the
            // positions of children, unlike Unity, where a parent's rotation changes its
            // children's world positions.
            get { return new Vector3(Norm(euler.x), Norm(euler.y), Norm(euler.z)); }
            set { euler = value; }
        }

        static float Norm(float a) { a %= 360f; return a < 0 ? a + 360f : a; }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string n)
        {
            if (n.Contains("/")) { GameObject g = Player.Resolve(gameObject, gameObject.name + "/" + n); return g?.transform; }
            return children.FirstOrDefault(c => c.gameObject.name == n);
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentT) return;
            GameObject go = gameObject;
            bool wasActive = go.activeInHierarchy;
            Scene oldScene = go.scene;
            Vector3 world = position;
            if (parentT != null) parentT.children.Remove(this);
            else go.sceneOf?.roots.Remove(go);
            parentT = newParent;
            if (newParent != null) { newParent.children.Add(this); go.sceneOf = null; }
            else go.MoveToScene(oldScene);
            if (worldPositionStays) position = world;
            if (Engine.HoldMessages || go.scene == null) return;
            bool nowActive = go.activeInHierarchy;
            if (!wasActive && nowActive) Engine.Wake(go);
            else if (wasActive && !nowActive) Engine.Sleep(go);
        }

        public void SetAsFirstSibling()
        {
            // A root object keeps its place here, unlike Unity, where SetAsFirstSibling also moves
            // a root object to the top of its scene's root order.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(0, this);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These three are plain fields with no link between them, unlike Unity, where sizeDelta,
        /// offsetMin and offsetMax are all derived from the same rect and anchors, so setting one
        /// changes the others.
        /// </summary>
        public Vector2 sizeDelta;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopAllCoroutines(this); }
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    static class Cloner
    {
        /// <summary>A deep copy of the object, its children and its components' fields, with references inside the copy remapped.</summary>
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool hold = Engine.HoldMessages;
            Engine.HoldMessages = true;
            GameObject copy;
            try
            {
                Scene target = parent != null ? null : (SceneManager.SceneForNewObjects ?? SceneManager.ActiveSceneObj);
                copy = CopyTree(source, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                else copy.MoveToScene(target);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform))
                        CopyFields(src, (Component)pair.Value, map);
            }
            finally { Engine.HoldMessages = hold; }
            if (!Engine.HoldMessages && copy.scene != null && copy.activeInHierarchy) Engine.Wake(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var prev = SceneManager.SceneForNewObjects;
            SceneManager.SceneForNewObjects = null;
            var go = new GameObject(src.name);
            SceneManager.SceneForNewObjects = prev;
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform st = src.transform, dt = go.transform;
            dt.localPosition = st.localPosition; dt.localScale = st.localScale; dt.eulerAngles = st.eulerAngles;
            if (st is RectTransform sr && dt is RectTransform dr) { dr.sizeDelta = sr.sizeDelta; dr.offsetMin = sr.offsetMin; dr.offsetMax = sr.offsetMax; }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.owner = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(dt, false);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            // Every instance field is copied here, private and non-serialized ones included, with
            // plain delegates skipped, unlike Unity's Instantiate, which copies only serialized
            // fields and leaves the rest at the values a new instance starts with.
            for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "owner" && t == typeof(Component)) continue;
                    if (f.Name == "awoken" || f.Name == "started") continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out object m) ? m : uo;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Delegate) return v;
            if (depth > 4) return v;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object o in list) nl.Add(CopyValue(o, map, depth + 1));
                return nl;
            }
            if (v is UnityEngine.Events.UnityEventBase ev) return ev.CloneEvent(x => CopyValue(x, map, depth + 1));
            return v;
        }
    }
}
