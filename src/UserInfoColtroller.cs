/*
 * Fills the home header with avatar, nickname, star and gold counts, level energy and the VIP
 * badge. Start fills the slider, takes HomePanel as userPic's fourth ancestor and calls SetValue,
 * which reads UserInfoManager and PlayerPrefs. Avatar clicks go to the OnUserImgClick delegate,
 * and the VIP button opens a purchase panel created once under HomePanel.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UserInfoColtroller : MonoBehaviour
{
    private GameObject HomePanel;

    private GameObject BuyVIPPanel;

    public Image userPic;

    public Image generalUser;

    public Image vipUser;

    public Slider energySlider;

    public int energyInitValue = 0;

    public Text starCount;

    public Text goldCount;

    public Text NickName;

    public Text Lv;

    public UserImgClickDelete OnUserImgClick;

    private bool isVip = false;

    public delegate void UserImgClickDelete();

    void Start()
    {
        energySlider.value = energyInitValue;
        // Depends on the prefab's nesting depth: userPic's fourth ancestor is used as the parent
        // for the VIP panel.
        HomePanel = userPic.transform.parent.parent.parent.parent.gameObject;
        SetValue();
    }

    void Update()
    {
    }

    public void BtnUserPicClick()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        OnUserImgClick();
    }

    public void BtnVIPClick()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        if (null == BuyVIPPanel)
        {
            BuyVIPPanel = Instantiate(Resources.Load("Prefab/BuyVIPBg")) as GameObject;
            BuyVIPPanel.transform.SetParent(HomePanel.transform, false);
            BuyVIPPanel.transform.localPosition = Vector3.zero;
            BuyVIPPanel.transform.localScale = Vector3.one;

        }
        BuyVIPPanel.SetActive(true);
    }

    public void EnergyChange(int value)
    {
        // Once full, the next call resets to 0 and drops its value. With maxValue 100 and value
        // 90, adding 20 gives 100 because Slider clamps to its range; the next call gives 0.
        if (energySlider.value >= energySlider.maxValue)
        {
            energySlider.value = 0;
        }
        else
        {
            energySlider.value = energySlider.value + value;
        }
        return;
    }

    public void SetValue()
    {
        UserData ud = UserInfoManager.Instance.GetUserData();
        // The stored experience must be an integer string; int.Parse throws on anything else,
        // including a missing key.
        int lastExp = int.Parse(PlayerPrefs.GetString(ConfigXY.USER_EXP));
        EnergyChange(UserInfoManager.Instance.GetLvexp(lastExp));
        string avatarUrl = ud.avatar == null ? string.Empty : ud.avatar;
        AsyncImageDownload.Instance.SetUserHeader(avatarUrl, userPic);
        starCount.text = PlayerPrefs.GetString(ConfigXY.USER_STAR);
        goldCount.text = PlayerPrefs.GetString(ConfigXY.USER_GOLD);
        string nickName = "匿名用户";
        if (!ud.nickname.Equals(string.Empty))
        {
            nickName = ud.nickname;
        }
        else if (!ud.mobile.Equals(string.Empty))
        {
            // Masks four digits after the third, e.g. "12345678901" becomes "123****8901"; the
            // number needs at least seven characters.
            nickName = ud.mobile.Remove(3, 4).Insert(3, "****");
        }
        NickName.text = nickName;
        // vip is stored as text and has to parse as "true" or "false".
        setVIP(Boolean.Parse(ud.vip));
    }

    public void setVIP(bool isVIP)
    {
        if (isVIP)
        {
            generalUser.gameObject.SetActive(false);
            vipUser.gameObject.SetActive(true);
        }
        else
        {
            generalUser.gameObject.SetActive(true);
            vipUser.gameObject.SetActive(false);
        }
    }
}
