/*
 * Process-wide store of loaded clips by name, with a flag so loading happens once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.AudioLoadFrame
{
    public static class AudioLoad
    {

        public static bool isAudioLoaded = false;
        public static Dictionary<string, AudioClip> _audioDict = new Dictionary<string, AudioClip>();
    }
}
