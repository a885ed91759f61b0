/*
 * Drives the entry screen. On Start, a non-empty saved user-info string counts as logged in: the
 * user id is read and the study button replaces the login button. Start also turns music and
 * effects on when both saved flags read 0. Escape forwards a back press to the Android activity.
 * The click handlers play a sound, then either open the login panel over a shadow or load the home
 * scene after half a second.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;
using UnityEngine.SceneManagement;

/// <summary>
/// 手机登录
/// </summary>
public class PhoneLogin : MonoBehaviour
{

    public GameObject loginButton;
    public Image studyButton;
    public Image closeLogin;
    public Image closeRegister;
    public Image closeSettingPass;
    public Image closeForgetPass;
    public GameObject selectWindow;
    public Image shadowBg;
    public Image LoginBg;
    public Image SettingPassWordBg;
    public Image RegisterBg;
    public Image ForgetPassWordBg;
    public Image SettingPassWordForgetBg;  
    bool isLogin;
    void Start () {

        string userInfo = PlayerPrefs.GetString(ConfigXY.USER_INFO);
        // GetString returns an empty string for a missing key, so the empty check is what decides
        // the login state.
        if (userInfo != null && !userInfo.Equals(string.Empty))
        {
            isLogin = true;
            ConfigXY.UserID= UserInfoManager.Instance.GetUserId();
        }
        if (isLogin)
        {
            studyButton.gameObject.SetActive(true);
            loginButton.SetActive(false);
        }
        else
        {

            studyButton.gameObject.SetActive(false);
            loginButton.SetActive(true);
        }
        //音乐音效 开关 初始状态为开启状态
        if(PlayerPrefs.GetInt("MusicToogle")==0 && PlayerPrefs.GetInt("EffectToogle")==0)
        {
            PlayerPrefs.SetInt("MusicToogle", 1);
            PlayerPrefs.SetInt("EffectToogle", 1);
        }
    }
    //手机返回键退出应用程序
    void Update()
    {
        // Escape maps to the Android back key, and onBackPressed passes the press to the current
        // Android activity.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject playerActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            playerActivity.Call("onBackPressed");
        }
    }
    public void clickPhoneLogin()
    {
        //播放音效
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        shadowBg.gameObject.SetActive(true);
        LoginBg.gameObject.SetActive(true);
    }
    public void clickStudy(string seceneName) {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // The 0.5 second delay lets the click effect start before toStudy loads HomeScene; the
        // scene name passed in is not what gets loaded.
        Invoke("toStudy", 0.5f);
	}

    private void toStudy()
    {
        SceneManager.LoadScene("HomeScene");
    }

}
