// Helpers the scene builders use to make objects as a scene file would hold them.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Shorthand constructors used by LobbyScenes; each returns the created component or object so
    /// the caller can store it in a controller field.
    /// </summary>
    static class Ui
    {
        public static GameObject Obj(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name);
            // worldPositionStays false keeps the new object's local position, rotation and scale
            // as created; a null parent leaves it at the scene root.
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Image Img(string name, Transform parent, string sprite = null)
        {
            Image i = Add<Image>(name, parent);
            if (sprite != null) i.sprite = new Sprite { name = sprite };
            return i;
        }

        /// <summary>A button with its Image and, when given, a label as child 0.</summary>
        public static Button Btn(string name, Transform parent, string label = null, bool active = true)
        {
            GameObject go = Obj(name, parent, active);
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            // The label is the button's only child, hence child 0; with a null label the button
            // has no children.
            if (label != null) Label("Label", go.transform, label);
            return b;
        }

        public static InputField Field(string name, Transform parent)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            return go.AddComponent<InputField>();
        }

        public static Slider Bar(string name, Transform parent)
        {
            return Add<Slider>(name, parent);
        }

        /// <summary>
        /// Gives a Sprite known only by its name; no image data is loaded.
        /// </summary>
        public static Sprite Art(string name) { return new Sprite { name = name }; }

        public static Sprite[] Arts(string prefix, int count)
        {
            var a = new Sprite[count];
            // Names run from prefix+0 to prefix+(count-1), e.g. Arts("n", 3) gives n0, n1, n2; a
            // count of 0 gives an empty array.
            for (int i = 0; i < count; i++) a[i] = Art(prefix + i);
            return a;
        }
    }
}
