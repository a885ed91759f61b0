// The host's set-up of the scene FirstScene (see Scenes.cs).
namespace Player
{
    public static partial class Scenes
    {
        static void FirstScene()
        {
            Placeholder();
        }
    }
}
