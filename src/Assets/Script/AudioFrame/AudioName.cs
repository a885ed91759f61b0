/*
 * Holds the name of the background music clip that AudioFrame starts.
 */
namespace Assets.Script.AudioFrame
{
    public static class AudioName {

        public static string MainBg = "MainBg";

}


}
