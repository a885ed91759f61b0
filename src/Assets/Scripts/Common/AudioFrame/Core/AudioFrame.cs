/*
 * Plays looping background music and one-shot effects through one AudioSource, looking clips up by
 * name in the shared dictionary. On Start it reads the music and effect switches from PlayerPrefs,
 * fills the dictionary from the JSON config on first use in the process, and queues the main
 * music. PlayMusic and PlayEffect only push names onto stacks. Update pops at most one music name
 * and one effect name per frame and plays them, so calls made before the clips load are still
 * heard later. The switches decide whether a popped name is heard, and ChangeMusicState starts or
 * stops the current clip at once.
 */
using System.Collections.Generic;
using Assets.Script.AudioFrame;
using Assets.Scripts.AudioLoadFrame;
using Assets.Scripts.Common.AudioFrame.AudioInfo;
using UnityEngine;

namespace Assets.Scripts.Common.AudioFrame.Core
{
    public class AudioFrame : MonoBehaviour
    {

        //播放器(AudioSource组件)
        public AudioSource _audioSource;

        //音乐开关
        private  bool _musicToggle;
        //音效开关
        private  bool _effectToggle;
        //音量
        private  float _volume;

        //保存当前播放的音乐和音效的Stack
        private readonly Stack<string> _musicPlayStack = new Stack<string>();
        private readonly Stack<string> _effectPlayStack = new Stack<string>();

        //已经使用引用
        public static bool IsHaveUsed = false;

        void Start()
        {
            //读取偏好设置
            if (PlayerPrefs.GetInt("MusicToogle") == 0)
            {
                _musicToggle = true;
            }
            else {
                _musicToggle = PlayerPrefs.GetInt("MusicToogle") == 1;
            }
            if (PlayerPrefs.GetInt("EffectToogle") == 0)
            {
                _effectToggle = true;
            }
            else {
                _effectToggle = PlayerPrefs.GetInt("EffectToogle") == 1;
            }
           
            _volume = 1;

            // The flag is static, so a later AudioFrame skips the parse; running it again would
            // hit Dictionary.Add with keys already present, which throws.
            if (!AudioLoad.isAudioLoaded)
            {
                ParseAudioInfoJson();
                AudioLoad.isAudioLoaded = true;
            }
            
            PlayMusic(AudioName.MainBg);
        }


        void Update()
        {
            if (_musicPlayStack.Count > 0)
            {
                string musicName = _musicPlayStack.Pop();
                // A name missing from the config throws KeyNotFoundException here.
                _audioSource.clip = AudioLoad._audioDict[musicName];
                _audioSource.volume = _volume;
                _audioSource.loop = true;
                // The clip is assigned even while music is off, so ChangeMusicState(true) can
                // start it later.
                if (_musicToggle)
                {
                    _audioSource.Play();
                }

            }
            if (_effectPlayStack.Count > 0)
            {
                string effectName = _effectPlayStack.Pop();
                if (_effectToggle)
                {
                    // PlayOneShot layers the effect over the music without replacing the assigned
                    // clip.
                    _audioSource.PlayOneShot(AudioLoad._audioDict[effectName]);
                }
            }
        }

        public  void PlayMusic(string audioName)
        {
            // A name already waiting is not pushed again, so two requests in one frame play once.
            if (!_musicPlayStack.Contains(audioName))
            {

                _musicPlayStack.Push(audioName);
            }
        }

        public void PlayEffect(string audioName)
        {
            // Same duplicate guard as music: the same effect queued twice before Update pops it
            // plays once.
            if (!_effectPlayStack.Contains(audioName))
            {
                _effectPlayStack.Push(audioName);
            }
        }

        public void ChangeMusicState(bool toggle)
        {
            _musicToggle = toggle;
            if (_musicToggle)
            {
                _audioSource.Play();
            }
            else {
                _audioSource.Stop();
            }
        }


        public void ChangeEffectState(bool toggle)
        {
            _effectToggle = toggle;
        }

        /// <summary>
        /// 声音字典
        /// </summary>
        private void ParseAudioInfoJson()
        {
            // Loads the config text from Resources, then loads each listed clip by its path.
            if (AudioLoad._audioDict == null)  AudioLoad._audioDict = new Dictionary<string, AudioClip>();
            TextAsset audioInfoAsset = Resources.Load<TextAsset>("Config/AudioConfig/AudioInfo");
            AudioInfoJson audioInfoJson = JsonUtility.FromJson<AudioInfoJson>(audioInfoAsset.text);
            List<AudioInfo.AudioInfo> infos = audioInfoJson.InfoList;
            //遍历解析Json
            foreach (AudioInfo.AudioInfo info in infos)
            {
                AudioClip clip =  Resources.Load<AudioClip>(info.AudioPath);
                // Add throws if two config entries share an AudioName.
                AudioLoad._audioDict.Add(info.AudioName, clip);
            }
        }

        
    }
}
