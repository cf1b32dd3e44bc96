// Stand-in for Unity's player: runs the frame loop and takes typed commands instead of a screen:
// show [PATH], click PATH [right], type PATH TEXT, key NAME, wait SECONDS, quit.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>Seconds between frames.</summary>
        public static float FrameTime = 1f / 60f;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern int GetWindowShowState();

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern void ResetWindowShowState();

        /// <summary>Whether the window was minimized through the stand-in of Windows' ShowWindow (stubs/User32).</summary>
        public static bool Minimized
        {
            get { try { return GetWindowShowState() == 2; } catch (DllNotFoundException) { return false; } }
        }

        /// <summary>Loads the scene at this build index and wakes it, as the player does at launch.</summary>
        public static void Launch(int sceneIndex)
        {
            Engine.ResetAll();
            try { ResetWindowShowState(); } catch (DllNotFoundException) { }
            SceneManager.Load(sceneIndex, LoadSceneMode.Single);
        }

        /// <summary>Makes a prefab: a template outside every scene that gets no messages until copied.</summary>
        public static GameObject Prefab(string name)
        {
            var prev = SceneManager.SceneForNewObjects;
            bool hold = Engine.HoldMessages;
            SceneManager.SceneForNewObjects = null;
            Engine.HoldMessages = true;
            var go = new GameObject(name);
            SceneManager.SceneForNewObjects = prev;
            Engine.HoldMessages = hold;
            return go;
        }

        /// <summary>Runs frames for this many seconds of real time.</summary>
        public static void Wait(float seconds)
        {
            float end = Time.Now + seconds;
            do { Engine.Frame(); Thread.Sleep((int)(FrameTime * 1000)); }
            while (Time.Now < end && !Application.quitRequested);
        }

        /// <summary>Runs frames until the condition holds or the time runs out; answers whether it held.</summary>
        public static bool WaitUntil(Func<bool> condition, float timeout)
        {
            float end = Time.Now + timeout;
            while (Time.Now < end && !Application.quitRequested)
            {
                if (condition()) return true;
                Engine.Frame();
                Thread.Sleep((int)(FrameTime * 1000));
            }
            return condition();
        }

        /// <summary>Finds an object by its path from a scene root, e.g. "Canvas/LoginPanel/Login".</summary>
        public static GameObject Find(string path)
        {
            foreach (GameObject root in SceneManager.AllRoots())
            {
                GameObject g = Resolve(root, path);
                if (g != null) return g;
            }
            return null;
        }

        internal static GameObject Resolve(GameObject root, string path)
        {
            string[] parts = path.Split('/');
            if (root.name != parts[0]) return null;
            GameObject cur = root;
            for (int i = 1; i < parts.Length && cur != null; i++)
            {
                var matches = cur.transform.children.Select(c => c.gameObject).Where(g => g.name == parts[i] && !g.destroyed).ToList();
                cur = matches.FirstOrDefault(g => g.activeSelf) ?? matches.FirstOrDefault();
            }
            return cur;
        }

        /// <summary>A left (or right) click: Button.onClick when interactable, and every IPointerClickHandler on the object.</summary>
        public static string Click(string path, bool right = false)
        {
            GameObject go = Find(path);
            if (go == null) return "no object " + path;
            if (!go.activeInHierarchy) return "inactive: " + path;
            Button b = go.GetComponent<Button>();
            if (b != null && !b.interactable) return "not interactable: " + path;
            if (b != null && b.enabled && !right) b.onClick.Invoke();
            var data = new PointerEventData(EventSystem.current) { button = right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left };
            // Handlers are called directly on the object found by path, so an object covered by
            // others still gets the click. In Unity, the EventSystem sends it only to the topmost
            // object its raycast hits.
            foreach (IPointerClickHandler h in go.components.OfType<IPointerClickHandler>().ToList())
            {
                try { h.OnPointerClick(data); } catch (Exception e) { Debug.LogException(e); }
            }
            Engine.Frame();
            return "clicked " + path;
        }

        /// <summary>Types into an InputField (its text is replaced).</summary>
        public static string Type(string path, string text)
        {
            GameObject go = Find(path);
            InputField f = go?.GetComponent<InputField>();
            if (f == null) return "no input field " + path;
            if (!go.activeInHierarchy || !f.interactable) return "not interactable: " + path;
            f.Select();
            f.text = text;
            Engine.Frame();
            return "typed " + path;
        }

        /// <summary>Presses a key for one frame (Input.GetKeyDown).</summary>
        public static void Key(string name)
        {
            Input.PressKey(name);
            Engine.Frame();
            Engine.Frame();
        }

        /// <summary>The screen: the active objects as a tree with their texts, sprites, values and state.</summary>
        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            if (Minimized) sb.AppendLine("[window minimized]");
            var roots = path == null ? SceneManager.AllRoots().ToList() : new[] { Find(path) }.Where(g => g != null).ToList();
            foreach (GameObject r in roots) Print(r, 0, sb);
            return sb.ToString();
        }

        static void Print(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf || go.destroyed) return;
            sb.Append(' ', depth * 2).Append(go.name).Append(Describe(go)).Append('\n');
            foreach (Transform c in go.transform.children.ToList()) Print(c.gameObject, depth + 1, sb);
        }

        static string Describe(GameObject go)
        {
            var parts = new StringBuilder();
            foreach (Component c in go.components)
            {
                switch (c)
                {
                    case Text t when t.enabled: parts.Append(" \"").Append((t.text ?? "").Replace("\n", "\\n")).Append('"'); break;
                    case Image i when i.enabled:
                        if (i.sprite != null) parts.Append(" [").Append(i.sprite.name).Append(']');
                        if (i.fillAmount < 1) parts.Append(" fill=").Append(i.fillAmount.ToString("0.##"));
                        break;
                    case InputField f: parts.Append(" <").Append(f.text).Append('>'); break;
                    case Toggle t: parts.Append(t.isOn ? " [x]" : " [ ]"); break;
                    case Slider s: parts.Append(" =").Append(s.value.ToString("0.##")); break;
                    case Animator a when a.enabled && a.state != "": parts.Append(" ~").Append(a.state); break;
                    case CanvasGroup g when g.alpha <= 0: parts.Append(" (transparent)"); break;
                }
                if (c is Selectable sel && !sel.interactable) parts.Append(" (disabled)");
            }
            return parts.ToString();
        }

        /// <summary>Reads commands until quit or end of input, running frames in between, and prints what they give.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            var queue = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null) queue.Add(line);
                queue.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();
            while (!Application.quitRequested)
            {
                if (queue.TryTake(out string line))
                {
                    if (!Execute(line.Trim(), output)) break;
                }
                else if (queue.IsCompleted) break;
                else { Engine.Frame(); Thread.Sleep((int)(FrameTime * 1000)); }
            }
            Engine.SendQuit();
            output.WriteLine("quit");
        }

        static bool Execute(string line, TextWriter output)
        {
            if (line == "" || line.StartsWith("#")) return true;
            string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            switch (w[0])
            {
                case "show": output.Write(Show(w.Length > 1 ? line.Substring(5).Trim() : null)); break;
                case "click":
                    bool right = line.EndsWith(" right");
                    string p = line.Substring(6).Trim();
                    if (right) p = p.Substring(0, p.Length - 6).Trim();
                    output.WriteLine(Click(p, right));
                    break;
                case "type": output.WriteLine(w.Length < 2 ? "usage: type PATH TEXT" : Type(w[1], w.Length > 2 ? w[2] : "")); break;
                case "key": if (w.Length > 1) Key(w[1]); output.WriteLine("key " + (w.Length > 1 ? w[1] : "")); break;
                case "wait": Wait(w.Length > 1 && float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s) ? s : 1f); output.WriteLine("waited"); break;
                case "quit": return false;
                default: output.WriteLine("commands: show [PATH], click PATH [right], type PATH TEXT, key NAME, wait SECONDS, quit"); break;
            }
            output.Flush();
            return true;
        }
    }
}
