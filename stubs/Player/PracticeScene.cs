// The host's set-up of the scene PracticeScene (see Scenes.cs).
namespace Player
{
    public static partial class Scenes
    {
        static void PracticeScene()
        {
            Placeholder();
        }
    }
}
