// The host's set-up of the scene HomeScene (see Scenes.cs).
namespace Player
{
    public static partial class Scenes
    {
        static void HomeScene()
        {
            Placeholder();
        }
    }
}
