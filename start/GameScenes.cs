// The game scenes, built as their scene files would hold them: a Canvas root holding the game root.
using UnityEngine;

namespace Start
{
    static partial class GameScenes
    {
        /// <summary>A scene whose game is not built yet: the Canvas with an empty game root.</summary>
        public static void NotBuilt(string scene)
        {
            GameObject canvas = Ui.Obj("Canvas", null);
            canvas.AddComponent<Canvas>();
            Ui.Obj(scene, canvas.transform, false);
        }
    }
}
