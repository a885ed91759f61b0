/*
 * Names of the effect clips passed to AudioFrame.PlayEffect; each must match an AudioName in the
 * audio config, or the lookup fails.
 */
namespace Assets.Scripts.Common.AudioFrame
{
    public static class EffectName
    {

        public static string SoundBg = "SoundBg";

        public static string SoundWin = "SoundWin";

        public static string SoundFail = "SoundFail";

        public static string SoundFirstStep = "SoundFirstStep";

        public static string SoundThirdStep = "SoundThirdStep";

        public static string SoundFourthStep = "SoundFourthStep";

        /// <summary>
        /// The stored key differs from the field name, so the config entry must be named GoldSound.
        /// </summary>
        public static string SoundGlod = "GoldSound";

    }


}
