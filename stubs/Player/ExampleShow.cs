// The host's set-up of the scene ExampleShow (see Scenes.cs).
namespace Player
{
    public static partial class Scenes
    {
        static void ExampleShow()
        {
            Placeholder();
        }
    }
}
