/*
 * Runs the settings panel: avatar, nickname, grade and term, music and effect toggles, and buttons
 * that forward to delegates the opener assigns. Toggle states live in PlayerPrefs as 1 or -1 and
 * are pushed to the AudioFrame on GameMusic. Quit clears every preference and loads FirstScene.
 * The grade button opens a selection window next to this panel, which calls SetGradeTermValue back
 * when done.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UserSettingCol : MonoBehaviour
{
    public GameObject UserSetting;

    public GameObject UserSetingImg;

    public Text VersionText;

    public Image UserPic;

    public Text NickName;

    public Image MusicImg;

    public Image VolumeImg;

    public Text GradeText;

    public Text TermText;

    private GameObject GradeSetting;

    /// <summary>
    /// Defaults are overwritten in Start from PlayerPrefs.
    /// </summary>
    public bool isMusicOpen = true;

    public bool iVolumeOpen = true;

    public OnBtnNickNameClick OnNicknameDelegate;

    public OnBtnNickNameClick OnPictureDelegate;

    public OnBtnOpinionClick OnOpinionClickDelegate;

    public OnBtnAboutUsClick OnAboutUsClickDelegate;

    public OnBtnGrdeTermClick OnGrdeTermClickDelegate;

    public delegate void OnBtnUserPicClick();

    public delegate void OnBtnNickNameClick();

    public delegate void OnBtnOpinionClick();

    public delegate void OnBtnAboutUsClick();

    public delegate void OnBtnGrdeTermClick();

    void Start()
    {
        UserData ud = UserInfoManager.Instance.GetUserData();
        string avatarUrl = ud.avatar == null ? string.Empty : ud.avatar;
        AsyncImageDownload.Instance.SetUserHeader(avatarUrl, UserPic);
        string nickName = "匿名用户";
        if (!ud.nickname.Equals(string.Empty))
        {
            nickName = ud.nickname;
        }
        else if (!ud.mobile.Equals(string.Empty))
        {
            nickName = ud.mobile.Remove(3, 4).Insert(3, "****");
        }
        NickName.text = nickName;
        SetGradeTermValue();

        // Only a stored 1 means on; a missing key reads as 0 and counts as off. Off shows Sound_02
        // for music but voice_01 for effects.
        isMusicOpen = PlayerPrefs.GetInt("MusicToogle") == 1;
        iVolumeOpen = PlayerPrefs.GetInt("EffectToogle") == 1;
        if (!isMusicOpen)
        {
            MusicImg.sprite = Resources.Load("SettingImg/Sound_02", typeof(Sprite)) as Sprite;
        }
        else
        {
            MusicImg.sprite = Resources.Load("SettingImg/Sound_01", typeof(Sprite)) as Sprite;
        }

        if (!iVolumeOpen)
        {
            VolumeImg.sprite = Resources.Load("SettingImg/voice_01", typeof(Sprite)) as Sprite;
        }
        else
        {
            VolumeImg.sprite = Resources.Load("SettingImg/voice_02", typeof(Sprite)) as Sprite;
        }
    }

    public void BtnCancleClick()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // BtnSetGrade does the same reset, so both ways out of the panel leave elapsed at 0.
        UserSetingImg.GetComponent<EasingDemoCol>().elapsed = 0;
        UserSetting.SetActive(false);
    }

    public void BtnUserPicClick()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        OnPictureDelegate();

    }

    public void BtnNicknameClick()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        OnNicknameDelegate();
    }

    public void BtnMusicClick()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        if (!isMusicOpen)
        {
            isMusicOpen = true;
            PlayerPrefs.SetInt("MusicToogle", 1);
            MusicImg.sprite = Resources.Load("SettingImg/Sound_01", typeof(Sprite)) as Sprite;
            GameObject.Find("GameMusic").GetComponent<AudioFrame>().ChangeMusicState(true);
        }
        else
        {
            isMusicOpen = false;
            // Off is stored as -1; Start treats it like any value other than 1.
            PlayerPrefs.SetInt("MusicToogle", -1);
            MusicImg.sprite = Resources.Load("SettingImg/Sound_02", typeof(Sprite)) as Sprite;
            GameObject.Find("GameMusic").GetComponent<AudioFrame>().ChangeMusicState(false);
        }
    }

    public void BtnVolumeClick()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        if (!iVolumeOpen)
        {
            iVolumeOpen = true;
            PlayerPrefs.SetInt("EffectToogle", 1);
            VolumeImg.sprite = Resources.Load("SettingImg/voice_02", typeof(Sprite)) as Sprite;

            GameObject.Find("GameMusic").GetComponent<AudioFrame>().ChangeEffectState(true);
        }
        else
        {
            iVolumeOpen = false;
            PlayerPrefs.SetInt("EffectToogle", -1);
            VolumeImg.sprite = Resources.Load("SettingImg/voice_01", typeof(Sprite)) as Sprite;

            GameObject.Find("GameMusic").GetComponent<AudioFrame>().ChangeEffectState(false);
        }

    }

    public void BtnQuitClick()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // Deletes every key, so after FirstScene loads both sound toggles read as off and user
        // info is gone.
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("FirstScene");
        Debug.Log("用户退出");
    }

    public void BtnOpinionClick()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        Debug.Log("意见反馈");
        OnOpinionClickDelegate();
    }

    public void BtnAboutUsClick()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        Debug.Log("关于我们");
        OnAboutUsClickDelegate();
    }

    public void BtnSetGrade()
    {
        if (null == GradeSetting)
        {
            GradeSetting = Instantiate(Resources.Load("Prefab/SelectGradeWindow")) as GameObject;
            // Parented to the panel's parent, not the panel, so it stays visible once UserSetting
            // is hidden below.
            GradeSetting.transform.SetParent(this.UserSetting.transform.parent, false);
            GradeSetting.transform.localPosition = Vector3.zero;
            GradeSetting.transform.localScale = Vector3.one;
            // The callback is wired only at creation, through the SelectGradeGameManager child.
            GradeSetting.transform.Find("SelectGradeGameManager").GetComponent<SelectGradeController>().SetGradeTermValueDelegate = SetGradeTermValue;
        }
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        UserSetting.SetActive(false);
        UserSetingImg.GetComponent<EasingDemoCol>().elapsed = 0;
        GradeSetting.SetActive(true);
    }

    void SetGradeTermValue()
    {
        // The grade is stored URL-escaped and unescaped for display; a term of "1" picks the
        // second-term label and any other value the first.
        GradeText.text = WWW.UnEscapeURL(PlayerPrefs.GetString(ConfigXY.USER_GRADE));
        TermText.text = PlayerPrefs.GetString(ConfigXY.USER_TERM).Equals("1") ? "下学期" : "上学期";
        // Runs from Start too, so the opener must set this delegate before the panel's first
        // Start.
        OnGrdeTermClickDelegate();
    }
}
