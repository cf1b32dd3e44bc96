// Stand-in for the Unity engine: the frame loop, messages, coroutines, Invoke and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action onRun;
        internal int framesLeft = 1;
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress here jumps from 0 to 1 when the operation finishes, unlike Unity, which reports
        /// values in between while the operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    /// <summary>Runs the MonoBehaviour messages, coroutines, invokes, tweens and destroys, one frame at a time.</summary>
    public static class Engine
    {
        internal static bool HoldMessages;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static readonly Dictionary<Coroutine, double> waits = new Dictionary<Coroutine, double>();

        class InvokeEntry { public MonoBehaviour target; public string method; public double at; public float repeat; }

        /// <summary>Sends a message (Awake, Start, OnEnable...) to a behaviour if it defines it; exceptions are logged as Unity does.</summary>
        internal static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null || m.GetParameters().Length != 0) return;
            // A message method declared to return IEnumerator, such as a coroutine Start, is
            // called but the enumerator it returns is dropped, so its body never runs, unlike
            // Unity, which runs such a Start as a coroutine.
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        /// <summary>An object became active in a scene: fill unwired fields, then Awake/OnEnable its active behaviours.</summary>
        internal static void Wake(GameObject go)
        {
            SceneFields.Fill(go);
            var list = go.SelfAndDescendants().Where(g => g.activeInHierarchy).ToList();
            foreach (GameObject g in list)
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!g.activeInHierarchy) break;
                    if (!mb.awoken) Awaken(mb);
                    else if (mb.enabled) Send(mb, "OnEnable");
                }
        }

        internal static void Sleep(GameObject go)
        {
            foreach (GameObject g in go.SelfAndDescendants().ToList())
            {
                if (g != go && !g.activeSelfFlag) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    coroutines.RemoveAll(c => c.owner == mb);
                    if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && c.root == routine).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waitFor;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time >= waits[co];
            if (w is Coroutine nested) return nested.done;
            if (w is WWW www) return www.isDone;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        static void Step(Coroutine co)
        {
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; break; }
                if (!more) { co.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
                co.waitFor = y;
                if (y is WaitForSeconds ws) waits[co] = Time.time + ws.seconds;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
            waits.Remove(co);
        }

        // ---- invoke ----
        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, at = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed || destroyQueue.Contains(obj)) return;
            destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // A Transform goes to the last branch and is only marked destroyed, unlike Unity,
            // which refuses to destroy a Transform component and logs an error.
            if (obj is GameObject go)
            {
                if (go.scene != null && go.activeInHierarchy) Sleep(go);
                foreach (GameObject g in go.SelfAndDescendants().ToList())
                    foreach (Component c in g.components.ToList())
                    {
                        if (c is MonoBehaviour mb)
                        {
                            if (mb.awoken) Send(mb, "OnDestroy");
                            coroutines.RemoveAll(x => x.owner == mb);
                            invokes.RemoveAll(x => x.target == (object)mb);
                        }
                        c.destroyed = true;
                    }
                foreach (GameObject g in go.SelfAndDescendants().ToList()) g.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                else go.sceneOf?.roots.Remove(go);
                LeanTween.ForgetDestroyed();
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    if (mb.awoken) Send(mb, "OnDestroy");
                    coroutines.RemoveAll(x => x.owner == mb);
                    invokes.RemoveAll(x => x.target == (object)mb);
                }
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void AddOperation(AsyncOperation op) { operations.Add(op); }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines, invokes, tweens, scene loads, destroys.</summary>
        public static void Frame()
        {
            Time.BeginFrame();
            var behaviours = SceneManager.AllActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken && !b.destroyed).ToList();
            foreach (MonoBehaviour mb in behaviours)
                if (!mb.started && mb.gameObject.activeInHierarchy && mb.enabled) { mb.started = true; Send(mb, "Start"); }
            // FixedUpdate runs exactly once per frame here, just before Update, unlike Unity,
            // which calls it on a fixed timestep and so may call it zero or several times in one
            // frame.
            foreach (MonoBehaviour mb in behaviours) if (Live(mb)) Send(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in behaviours) if (Live(mb)) Send(mb, "Update");
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && coroutines.Contains(co) && Ready(co)) { co.waitFor = null; Step(co); }
            foreach (InvokeEntry inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
                MethodInfo m = FindMethod(inv.target.GetType(), inv.method);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called."); continue; }
                try { m.Invoke(inv.target, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            LeanTween.Update(Time.deltaTime);
            foreach (AsyncOperation op in operations.ToList())
                if (--op.framesLeft < 0)
                {
                    operations.Remove(op);
                    try { op.onRun?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                    op.isDone = true;
                }
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            Input.EndFrame();
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject != null && mb.gameObject.activeInHierarchy; }

        /// <summary>Calls OnApplicationQuit on every behaviour, as Unity does when the player quits.</summary>
        internal static void SendQuit()
        {
            foreach (MonoBehaviour mb in SceneManager.AllRoots().SelectMany(r => r.SelfAndDescendants()).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                Send(mb, "OnApplicationQuit");
        }

        /// <summary>Forgets every scene, coroutine, invoke and tween (a fresh player).</summary>
        public static void ResetAll()
        {
            SendQuit();
            coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); operations.Clear(); waits.Clear();
            SceneManager.ResetScenes();
            LeanTween.Clear();
            Application.quitRequested = false;
        }
    }
}
