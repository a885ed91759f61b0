/*
 * Serializable shapes for the audio config JSON: a list of entries, each pairing a lookup name
 * with the Resources path of its clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Common.AudioFrame.AudioInfo
{
    [Serializable]
	 public class AudioInfo : ISerializationCallbackReceiver {

		public string AudioName;

        public string AudioPath;

        public void OnAfterDeserialize()
        {
           
        }

        public void OnBeforeSerialize()
        {
           
        }
    }



    [Serializable]
    public class AudioInfoJson
    {
        public List<AudioInfo> InfoList;
    } 

}
