/*
 * Handles taps on the video view and its close button. The first tap shows the control overlay and
 * starts ControlImageView's countdown; closing hides the video image.
 */
using UnityEngine;
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;

public class RawVideoImageCol : MonoBehaviour {

    // 视频播放界面点击消失的界面控件
    public GameObject ControlImg;
    public GameObject RawImage;
		

    public bool isShowControlImg;

    public static RawVideoImageCol Instance;

    void Start () {
	}
	
	void Update () {
	}

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    // 视频点击事件
    public void VideoViewClick() {
        // Blocks repeat taps. This class never resets the flag to false, so the overlay shows
        // again only if other code clears it.
        if (!isShowControlImg)
        {
            ControlImg.SetActive(true);
            // 开启倒计时
            ControlImageView.Instance.isStartTime = true;
            isShowControlImg = true;
        }
    }

    // 关闭视频
    public void BtnCancleClick() {
        RawImage.SetActive(false);

    }
}
