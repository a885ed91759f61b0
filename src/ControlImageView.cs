/*
 * Shows a control bar over a video, hides it once codeTime seconds have passed, and switches
 * between pause and play with matching button sprites. Update and the button click share timer,
 * and the player's end event is passed on to OnMovieDone.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 视频后出现播放控制条的控制类
/// </summary>
public class ControlImageView : MonoBehaviour
{
		public MediaPlayerCtrl m_srcVideo;
		public bool isFristPlaying;
		private float timer;
		/// <summary>
		/// Seconds the bar stays visible: with 5, Update hides it once the summed deltaTime reaches
		/// 5.
		/// </summary>
		public float codeTime = 5f;
		public bool isPlaying = true;
		public GameObject ControlImg;
		public Image playBtn;
		public bool isStartTime;
		void Start ()
		{
				isStartTime = true;
				isFristPlaying = true;
				m_srcVideo.OnEnd += new MediaPlayerCtrl.VideoEnd (OnEnd);
				playBtn.sprite = Resources.Load ("VideoPlayImg/pause", typeof(Sprite)) as Sprite;
		}
		
		public static ControlImageView Instance;
		void Awake ()
		{
				// The first instance to wake becomes Instance, and later ones leave it unchanged.
				if (Instance == null) {
						Instance = this;
				}
		}
		void Update ()
		{
				if (isStartTime) {
						timer += Time.deltaTime;
						if (timer >= codeTime) {
								timer = 0;
								ControlImg.SetActive (false);
								isStartTime = false;
								// Clears the shared RawVideoImageCol flag as well, so both agree
								// the bar is hidden.
								if (RawVideoImageCol.Instance.isShowControlImg) {
										RawVideoImageCol.Instance.isShowControlImg = false;
								}
						}
				} else {
						timer = 0;
				}
		}
		/// <summary>
		/// 播放与暂停按钮的
		/// </summary>
		public void  btnPauseOrPlayClick ()
		{
				
				// Each click restarts the countdown, so the bar stays up for another full
				// codeTime.
				timer = 0;
				if (isPlaying) {
						m_srcVideo.Pause ();
						isPlaying = false;
						playBtn.sprite = Resources.Load ("VideoPlayImg/play", typeof(Sprite)) as Sprite;
				} else {
						isPlaying = true;
						m_srcVideo.Play ();
						playBtn.sprite = Resources.Load ("VideoPlayImg/pause", typeof(Sprite)) as Sprite;
				}
		}

		void OnEnd ()
		{
				// After the first full playback ends, OnResize will switch to the play sprite.
				isFristPlaying = false;
				OnMovieDone ();
		}

		private void OnResize ()
		{
				if (!isFristPlaying) {
						isPlaying = false;
						playBtn.sprite = Resources.Load ("VideoPlayImg/play", typeof(Sprite)) as Sprite;
				}
		}

		public delegate void MoviePlayDone ();

		public MoviePlayDone OnMovieDone;
	
}
