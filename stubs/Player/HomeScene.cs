// The host's set-up of the scene HomeScene (see Scenes.cs).
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void HomeScene()
        {
            Placeholder();
        }

        /// <summary>The knowledge search and summary review panels, set up under HomePanal (HomeSceneExtras.cs).</summary>
        static partial void HomeSceneExtras(GameObject homePanal);
    }
}
