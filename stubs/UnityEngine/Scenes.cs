// Stand-in for Unity's scenes: the start registers a builder per scene; loading runs it,
// fills unwired serialized fields with placeholders and wakes the scene's objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Unlike Unity's Scene, which is a struct, this is a class, so every copy refers to one shared
    /// object and == compares references.
    /// </summary>
    public class Scene
    {
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool loaded;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; } = -1;
        public bool isLoaded { get { return loaded; } }
        public GameObject[] GetRootGameObjects() { return roots.Where(r => !r.destroyed).ToArray(); }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> registry = new List<KeyValuePair<string, Action>>();
        static readonly List<Scene> loadedScenes = new List<Scene>();
        internal static readonly Scene DontDestroyScene = new Scene { name = "DontDestroyOnLoad", loaded = true };
        internal static Scene SceneForNewObjects;
        internal static Scene ActiveSceneObj;

        /// <summary>The start registers each scene's builder; its position is the build index.</summary>
        public static void Register(string name, Action builder) { registry.Add(new KeyValuePair<string, Action>(name, builder)); }

        public static void ClearRegistry() { registry.Clear(); }

        internal static IEnumerable<Scene> Loaded() { return loadedScenes.Concat(new[] { DontDestroyScene }); }

        internal static IEnumerable<GameObject> AllRoots() { return Loaded().SelectMany(s => s.roots.ToList()).Where(r => !r.destroyed); }

        internal static IEnumerable<GameObject> AllActiveObjects()
        {
            return AllRoots().SelectMany(r => r.SelfAndDescendants()).Where(g => !g.destroyed && g.activeInHierarchy);
        }

        public static Scene GetSceneByName(string name)
        {
            // A name with no loaded scene gives a fresh Scene here, with that name, buildIndex -1
            // and isLoaded false, where Unity gives an invalid Scene.
            return loadedScenes.FirstOrDefault(s => s.name == name) ?? new Scene { name = name };
        }

        public static Scene GetActiveScene() { return ActiveSceneObj; }

        /// <summary>
        /// Here the scene is built and woken before this call returns, whereas Unity's LoadScene
        /// finishes loading only in the next frame.
        /// </summary>
        public static void LoadScene(int index) { Load(index, LoadSceneMode.Single); }

        public static void LoadScene(string name) { Load(IndexOf(name), LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            op.onRun = () => Load(index, mode);
            Engine.AddOperation(op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) { return LoadSceneAsync(IndexOf(name), mode); }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            op.onRun = () => Unload(scene);
            Engine.AddOperation(op);
            return op;
        }

        static int IndexOf(string name)
        {
            int i = registry.FindIndex(r => r.Key == name);
            if (i < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        static void Unload(Scene scene)
        {
            foreach (GameObject r in scene.roots.ToList()) Engine.DestroyNow(r);
            scene.loaded = false;
            loadedScenes.Remove(scene);
        }

        /// <summary>Builds a scene: messages are held while the builder runs, then the scene wakes as Unity's does.</summary>
        internal static Scene Load(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (Scene s in loadedScenes.ToList()) Unload(s);
            var scene = new Scene { name = registry[index].Key, buildIndex = index, loaded = true };
            loadedScenes.Add(scene);
            if (mode == LoadSceneMode.Single || ActiveSceneObj == null || !ActiveSceneObj.loaded) ActiveSceneObj = scene;
            Scene prevScene = SceneForNewObjects;
            bool prevHold = Engine.HoldMessages;
            SceneForNewObjects = scene;
            Engine.HoldMessages = true;
            try { registry[index].Value(); }
            finally { SceneForNewObjects = prevScene; Engine.HoldMessages = prevHold; }
            foreach (GameObject root in scene.roots.ToList()) SceneFields.Fill(root);
            var active = scene.roots.ToList().SelectMany(r => r.SelfAndDescendants()).Where(g => g.activeInHierarchy).ToList();
            foreach (GameObject g in active)
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (g.activeInHierarchy) Engine.Awaken(mb);
            return scene;
        }

        internal static void ResetScenes()
        {
            foreach (Scene s in loadedScenes.ToList()) Unload(s);
            foreach (GameObject r in DontDestroyScene.roots.ToList()) Engine.DestroyNow(r);
            DontDestroyScene.roots.Clear();
            ActiveSceneObj = null;
        }

    }

    /// <summary>Does what a scene file's serialized data would: fills each serialized reference field
    /// still null with a blank placeholder named after the field, strings with "", arrays and lists empty.</summary>
    internal static class SceneFields
    {
        internal static void Fill(GameObject root)
        {
            foreach (GameObject g in root.SelfAndDescendants().ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    FillOne(mb, 0);
        }

        static void FillOne(MonoBehaviour mb, int depth)
        {
            if (mb.awoken) return;
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (f.GetValue(mb) != null) continue;
                    object v = Placeholder(mb, f.FieldType, f.Name, depth);
                    if (v != null) f.SetValue(mb, v);
                }
        }

        static object Placeholder(MonoBehaviour owner, Type type, string name, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(AnimationCurve)) return new AnimationCurve();
            if (depth > 3) return null;
            if (type == typeof(GameObject))
            {
                var go = Child(owner, name);
                go.activeSelfFlag = false;
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                if (typeof(MonoBehaviour).IsAssignableFrom(type))
                {
                    for (Transform p = owner.transform; p != null; p = p.parent)
                    {
                        Component held = p.gameObject.GetComponent(type);
                        if (held != null) return held;
                    }
                }
                var child = Child(owner, name);
                Component c = child.AddComponent(type);
                if (c is MonoBehaviour mb) FillOne(mb, depth + 1);
                return c;
            }
            return null;
        }

        static GameObject Child(MonoBehaviour owner, string name)
        {
            var prev = SceneManager.SceneForNewObjects;
            bool hold = Engine.HoldMessages;
            SceneManager.SceneForNewObjects = null;
            Engine.HoldMessages = true;
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            SceneManager.SceneForNewObjects = prev;
            Engine.HoldMessages = hold;
            return go;
        }
    }
}
