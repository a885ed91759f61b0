/*
 * Drives the home screen: the chapter list and the panels opened from it. Start finds the layout,
 * builds the user header and wires its avatar click, then PostRquest posts the current grade, term
 * and user id to "chapter/chapterList" behind a loading overlay. The reply comes back through
 * OnMainContentReady, which removes the overlay, parses the list and rebuilds one item per
 * chapter. Each panel method creates its prefab under HomePanal on first use, keeps it in a field
 * and shows it again later; settings callbacks refresh the avatar, nickname, VIP badge and, after
 * a grade or term change, the chapter list. UpdateConfigCol, in the same file, fetches share-coin
 * amounts on start and stores them in PlayerPrefs.
 */
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;
using LitJson;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UnitScrollViewController : MonoBehaviour
{

    /// <summary>
    /// Template copied once per chapter by addItem through addChild; each copy is set active, so
    /// the template's own active state does not matter.
    /// </summary>
    public GameObject unitItem;

    private GameObject userInfoBg;

    private GameObject horizontalLayout;

    /// <summary>
    /// Last parsed chapter reply; addItem reads its data array, so it is only set right before that
    /// call.
    /// </summary>
    private UnitListArray unitList;

    /// <summary>
    /// This and the panel fields below stay null until their button first instantiates the prefab;
    /// later clicks reuse that instance and only reactivate it.
    /// </summary>
    private GameObject StudySummary;

    private GameObject RankListBg;

    private GameObject UserSettingBg;

    private GameObject EditNickname;

    private GameObject EditUserPic;

    private GameObject OpinionFeedback;

    private GameObject AboutUsBg;

    private GameObject CouponsDialog;

    private GameObject HelpDialog;

    private GameObject ShareDialog;

    /// <summary>
    /// Parent of every panel and of the loading overlay; it must be assigned before Start, because
    /// the first PostRquest parents the overlay to it.
    /// </summary>
    public GameObject HomePanal;

    /// <summary>
    /// Loading overlay of the newest request, or null; PostRquest replaces it and
    /// OnMainContentReady destroys it.
    /// </summary>
    private GameObject LoadPref;

    void Start()
    {
        horizontalLayout = transform.Find("HorizontalLayout").gameObject;
        userInfoBg = Instantiate(Resources.Load("Prefab/UserInfoBg")) as GameObject;
        // Later lookups reach this header through HomePanal as "UserInfo/UserInfoBg(Clone)", so
        // they rely on this UserInfo object being a child of HomePanal and on the "(Clone)" suffix
        // Instantiate adds to the name.
        userInfoBg.transform.SetParent(GameObject.Find("UserInfo").transform, false);
        userInfoBg.GetComponent<UserInfoColtroller>().OnUserImgClick = OnUserImgClick;
        PostRquest();
    }
    void Update()
    {
        // Unity reports the Android back key as Escape; the press goes to the current activity's
        // onBackPressed through the UnityPlayer class.
        if (Input.GetKeyUp(KeyCode.Escape))//回退按钮
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("onBackPressed");
        }
    }

    public void PostRquest()
    {
        Request mRequest = new Request();
        // Builds a body shaped like
        // {"subMaj":{"majorid":16,"subjectid":grade,"vol":term},"textBook":{"id":3},"userStar":{"userId":id}},
        // with grade, term and user id read fresh on each call, so a call after a grade change
        // asks for the new grade's chapters.
        JsonData menuData = new JsonData();
        menuData["subMaj"] = new JsonData();
        menuData["subMaj"]["majorid"] = 16;
        menuData["subMaj"]["subjectid"] = UserInfoManager.Instance.GetCurrGradeCode();
        menuData["subMaj"]["vol"] = UserInfoManager.Instance.GetCurrTermCode();
        menuData["textBook"] = new JsonData();
        menuData["textBook"]["id"] = 3;
        menuData["userStar"] = new JsonData();
        menuData["userStar"]["userId"] = UserInfoManager.Instance.GetUserId();
        string menuResults = menuData.ToJson();
        //显示加载界面
        StartCoroutine(mRequest.IPostData("chapter/chapterList", menuResults, OnMainContentReady));
        // This loading overlay is removed in OnMainContentReady; a still pending request's overlay
        // goes now, as its reply would remove only the newest one.
        Destroy(LoadPref);
        LoadPref = Instantiate(Resources.Load("Prefab/Loading")) as GameObject;
        LoadPref.transform.SetParent(HomePanal.transform,false);
    }
    private void OnMainContentReady(string jsonResult)
    {       
        // The overlay is removed before the null check, so a failed request does not leave the
        // loading screen up.
        Destroy(LoadPref);
        print("----------------------------------");
        if (null == jsonResult)
        {
            // A null reply keeps the old unitList and the items already shown.
            return;
        }
        unitList = JsonUtility.FromJson<UnitListArray>(jsonResult);
        addItem();
    }

    private void addItem()
    {
        // Destroy only takes effect at the end of the frame, so childCount and the child indices
        // stay stable while this loop walks them and every old item is removed.
        for (int i = 0; i < horizontalLayout.transform.childCount; i++)
        {
            Destroy(horizontalLayout.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < unitList.data.Length; i++)
        {
            GameObject itemObj = addChild(unitItem, horizontalLayout);
            // addChild returns null only when the template or the layout is missing, and then no
            // further items are tried.
            if (itemObj == null)
            {
                break;
            }
            itemObj.SetActive(true);
            // Passes i + 1, so the first entry is labelled with chapter number 1, whatever order
            // the server sent.
            string unitNum = string.Format("第{0}章", NumberSwitchController.NumberToChinese(i + 1));
            string starTotal = string.Format("{0}", unitList.data[i].starCount);
            // A null userStar counts as 0 stars earned in that chapter.
            string userStarNum = string.Format("{0}", unitList.data[i].userStar != null ? unitList.data[i].userStar.userStarCount : 0);
            itemObj.GetComponent<UnitListControll>().setUnitValue(unitList.data[i].id, unitNum, unitList.data[i].name, starTotal, userStarNum);
        }

    }


    /// <summary>
    /// Parents without keeping world position, then resets local position and scale, so the copy
    /// sits at the parent's origin at unit scale whatever the template's own transform held.
    /// </summary>
    public static GameObject addChild(GameObject o, GameObject parent)
    {
        if (o == null || parent == null)
        {
            return null;
        }
        GameObject go = GameObject.Instantiate(o);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public void btnRankClick()
    {
        if (null == RankListBg)
        {
            RankListBg = Instantiate(Resources.Load("Prefab/RankListBg")) as GameObject;
            RankListBg.transform.SetParent(HomePanal.transform, false);
            RankListBg.transform.localPosition = Vector3.zero;
            RankListBg.transform.localScale = Vector3.one;
        }
        // The click sound plays on every open, after the panel exists.
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        RankListBg.SetActive(true);
    }
    public void btnSettingClick()
    {
        if (null == UserSettingBg)
        {
            UserSettingBg = Instantiate(Resources.Load("Prefab/SettingBg")) as GameObject;
            UserSettingBg.transform.SetParent(HomePanal.transform, false);
            UserSettingBg.transform.localPosition = Vector3.zero;
            UserSettingBg.transform.localScale = Vector3.one;
        }

        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // UserSettingCol's Start calls OnGrdeTermClickDelegate, and Unity runs Start only later in
        // the frame after Instantiate, so assigning here is early enough; the first settings open
        // therefore also re-requests the chapter list. The callbacks are set again on every open.
        UserSettingBg.GetComponent<UserSettingCol>().OnNicknameDelegate = BtnNicknameClick;
        UserSettingBg.GetComponent<UserSettingCol>().OnPictureDelegate = BtnUserPicClick;
        UserSettingBg.GetComponent<UserSettingCol>().OnOpinionClickDelegate = OnOpinionClick;
        UserSettingBg.GetComponent<UserSettingCol>().OnAboutUsClickDelegate = OnAboutUsClick;
        UserSettingBg.GetComponent<UserSettingCol>().OnGrdeTermClickDelegate = OnGradeTermClick;
        PlayerPrefs.SetInt("OpenGradeTermType", 1);
        UserSettingBg.SetActive(true);
    }
    void OnUserImgClick()
    {
        if (null == StudySummary)
        {
            StudySummary = Instantiate(Resources.Load("Prefab/StudySummaryBg")) as GameObject;
            StudySummary.transform.SetParent(HomePanal.transform, false);
            StudySummary.transform.localPosition = Vector3.zero;
            StudySummary.transform.localScale = Vector3.one;

        }
        StudySummary.SetActive(true);
    }

    void BtnUserPicClick()
    {
        if (null == EditUserPic)
        {
            EditUserPic = Instantiate(Resources.Load("Prefab/EditUserPictureBg")) as GameObject;
            EditUserPic.transform.SetParent(HomePanal.transform, false);
            EditUserPic.transform.localPosition = Vector3.zero;
            EditUserPic.transform.localScale = Vector3.one;
            // Unlike the settings panel, this callback is wired only when the panel is created, as
            // the same instance is reused.
            EditUserPic.GetComponent<EditUserPictureCol>().OnEditUserPicture = OnEditUserPicture;
        }
        EditUserPic.SetActive(true);
    }

    void BtnNicknameClick()
    {
        if (null == EditNickname)
        {
            EditNickname = Instantiate(Resources.Load("Prefab/EditNicknameBg")) as GameObject;
            EditNickname.transform.SetParent(HomePanal.transform, false);
            EditNickname.transform.localPosition = Vector3.zero;
            EditNickname.transform.localScale = Vector3.one;
            EditNickname.GetComponent<EditNicknameCol>().OnEditNickName = OnEditNickName;
        }
        EditNickname.SetActive(true);
    }

    void OnOpinionClick()
    {
        if (null == OpinionFeedback)
        {
            OpinionFeedback = Instantiate(Resources.Load("Prefab/OpinionFeedbackBg")) as GameObject;
            OpinionFeedback.transform.SetParent(HomePanal.transform, false);
            OpinionFeedback.transform.localPosition = Vector3.zero;
            OpinionFeedback.transform.localScale = Vector3.one;
        }
        OpinionFeedback.SetActive(true);
    }

    void OnAboutUsClick()
    {
        if (null == AboutUsBg)
        {
            AboutUsBg = Instantiate(Resources.Load("Prefab/AboutUsBg")) as GameObject;
            AboutUsBg.transform.SetParent(HomePanal.transform, false);
            AboutUsBg.transform.localPosition = Vector3.zero;
            AboutUsBg.transform.localScale = Vector3.one;
        }
        AboutUsBg.SetActive(true);
    }

    void OnEditUserPicture()
    {
        string userInfo = PlayerPrefs.GetString(ConfigXY.USER_INFO);
        // Refreshes only when stored user info exists and is not empty; it updates both the
        // settings panel image and the header image, so UserSettingBg must already exist, as it
        // does when this runs from the settings panel.
        if (null != userInfo && !userInfo.Equals(string.Empty))
        {
            string avatarUrl = UserInfoManager.Instance.GetUserData().avatar;
            AsyncImageDownload.Instance.SetUserHeader(avatarUrl, UserSettingBg.GetComponent<UserSettingCol>().UserPic);
            Image UserPic = HomePanal.transform.Find("UserInfo").Find("UserInfoBg(Clone)").GetComponent<UserInfoColtroller>().userPic;
            AsyncImageDownload.Instance.SetUserHeader(avatarUrl, UserPic);
        }
    }

    void OnEditNickName()
    {
        string userInfo = PlayerPrefs.GetString(ConfigXY.USER_INFO);
        // Same guard as the avatar refresh; the new nickname goes to both the settings panel and
        // the header.
        if (null != userInfo && !userInfo.Equals(string.Empty))
        {
            string nk = UserInfoManager.Instance.GetUserData().nickname;
            UserSettingBg.GetComponent<UserSettingCol>().NickName.text = nk;
            Text NickName = HomePanal.transform.Find("UserInfo").Find("UserInfoBg(Clone)").GetComponent<UserInfoColtroller>().NickName;
            NickName.text = nk;
        }
    }

    void OnGradeTermClick()
    {
        // Reached both from the settings panel's Start and after a grade is chosen; the list is
        // requested again with the stored grade and term, then the VIP badge is refreshed from
        // UserInfoManager.
        PostRquest();

        bool vip = UserInfoManager.Instance.IsVip();
        UserInfoColtroller userInfoCol = HomePanal.transform.Find("UserInfo").Find("UserInfoBg(Clone)")
            .GetComponent<UserInfoColtroller>();
        userInfoCol.setVIP(vip);
    }

    /// <summary>
    /// 分享得金币
    /// </summary>
    public void BtnShareApp()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        if (null == ShareDialog)
        {
            ShareDialog = Instantiate(Resources.Load("Prefab/ShareDialog")) as GameObject;
            ShareDialog.transform.SetParent(HomePanal.transform, false);
            ShareDialog.transform.localPosition = Vector3.zero;
            ShareDialog.transform.localScale = Vector3.one;

        }
        ShareCol shareCol = ShareDialog.transform.GetComponent<ShareCol>();
        // The dialog's content is set again on every open, not only on creation.
        shareCol.setValue("分享难题解析APP可获得金币奖励！", 0, string.Empty);
        ShareDialog.SetActive(true);
    }

    /// <summary>
    /// 帮助
    /// </summary>
    public void BtnOpenHelp()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        if (null == HelpDialog)
        {
            HelpDialog = Instantiate(Resources.Load("Prefab/HelpDialog")) as GameObject;
            HelpDialog.transform.SetParent(HomePanal.transform, false);
            HelpDialog.transform.localPosition = Vector3.zero;
            HelpDialog.transform.localScale = Vector3.one;

        }
        HelpDialog.SetActive(true);
    }

    /// <summary>
    /// 优惠券
    /// </summary>
    public void BtnOpenCoupons()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        if (null == CouponsDialog)
        {
            CouponsDialog = Instantiate(Resources.Load("Prefab/CouponsStoreDialog")) as GameObject;
            CouponsDialog.transform.SetParent(HomePanal.transform, false);
            CouponsDialog.transform.localPosition = Vector3.zero;
            CouponsDialog.transform.localScale = Vector3.one;

        }
        PlayerPrefs.SetInt("open_coupons_type", 3);
        CouponsDialog.SetActive(true);
    }

}








/// <summary>
/// Start sends one request with an empty userId; a non-null reply overwrites the two share-coin
/// amounts in PlayerPrefs, and a null reply leaves the stored ones as they were.
/// </summary>
public class UpdateConfigCol : MonoBehaviour
{
    void Start()
    {
        Request();
    }
    private void Request()
    {
        Request mRequest = new Request();
        JsonData menuData = new JsonData();
        menuData["userId"] = string.Empty;
        string menuResults = menuData.ToJson();
        StartCoroutine(mRequest.IPostData("share/getShareCoin", menuResults, OnMainContentReady));
    }
    private void OnMainContentReady(string jsonResult)
    {
        if (null == jsonResult)
        {
            return;
        }
        GetShareCoinResult shareCoinResult = JsonUtility.FromJson<GetShareCoinResult>(jsonResult);
        PlayerPrefs.SetInt("shareAppGetCoin", shareCoinResult.data.shareAppGetCoin);
        PlayerPrefs.SetInt("shareExampleGetCoin", shareCoinResult.data.shareExampleGetCoin);
    }

}
