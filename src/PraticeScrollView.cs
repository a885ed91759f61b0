/*
 * Shows the practice list for one unit and opens dialogs from it. Start finds the item layout,
 * adds the user info header, reads the unit id from PlayerPrefs and posts a request while a
 * loading overlay is shown. OnMainContentReady parses the reply into practiseResult and builds one
 * item per exam in a zigzag row. If "ContinueStudy" is 1, it opens the exam after the one last
 * chosen. Choosing an item stores its row and column in the static currentLearnItemIndexList, then
 * shows a VIP purchase panel or the exam popup. Button handlers create each dialog prefab on first
 * use under PracticePanal and reactivate it later.
 */
using System.Collections;
using System.Text;
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PraticeScrollView : MonoBehaviour
{
    /// <summary>
    /// Content rect whose width addItem sets from the number of items placed, so the scroll range
    /// matches the row.
    /// </summary>
    public RectTransform rectTransForm;
    /// <summary>
    /// Template cloned once per exam; addItem expects a PracticeListController on it.
    /// </summary>
    public GameObject cloudItem;

    private GameObject HorizontalLayout;
    private int _unitId;
    private PractiseResultModel practiseResult;
    public bool isCurrentUserVip;
    public bool isFirstReload = true;

    /// <summary>
    /// Holds two boxed ints, row then column, of the last exam chosen; being static it outlives
    /// this component, so a later instance of the screen can continue from it.
    /// </summary>
    public static ArrayList currentLearnItemIndexList = new ArrayList();

    /// <summary>
    /// These dialog fields stay null until their button is first used; after that the same instance
    /// is reactivated instead of loaded again.
    /// </summary>
    private GameObject userInfoBg;
    private GameObject StudySummary;
    private GameObject UserSettingBg;
    private GameObject EditNickname;
    private GameObject EditUserPic;
    private GameObject OpinionFeedback;
    private GameObject AboutUsBg;
    private GameObject CouponsDialog;
    private GameObject HelpDialog;
    private GameObject ShareDialog;
    /// <summary>
    /// Set in the inspector; parent of the loading overlay and most dialogs, and root of the
    /// BackGround/UserInfo path used to reach the header.
    /// </summary>
    public GameObject PracticePanal;
    private GameObject RankListBg;
    private GameObject OpenExmPopBg;
    private GameObject BuyVIPPanel;
    private GameObject LoadPref;

    /// <summary>
    /// HorizontalLayout and _unitId must be set before PostRquest, because the reply callback
    /// places items under HorizontalLayout and the request carries _unitId.
    /// </summary>
    void Start()
    {
        HorizontalLayout = transform.Find("HorizontalLayout").gameObject;
        userInfoBg = Instantiate(Resources.Load("Prefab/UserInfoBg")) as GameObject;
        userInfoBg.transform.SetParent(GameObject.Find("UserInfo").transform, false);
        // The header's image click opens the study summary dialog through this callback.
        userInfoBg.GetComponent<UserInfoColtroller>().OnUserImgClick = OnUserImgClick;
        // GetInt returns 0 when the key was never stored, so the request then asks for id 0.
        _unitId = PlayerPrefs.GetInt("unitId");
        PostRquest();
    }

    /// <summary>
    /// Sends {"userId", "id"} as JSON to "exam/cp/q/exam" in a coroutine and shows a loading
    /// overlay that OnMainContentReady destroys when the reply arrives.
    /// </summary>
    public void PostRquest()
    {
        var webUtil = new Request();
        JsonData data = new JsonData();
        data["userId"] = ConfigXY.UserID;
        data["id"] = _unitId;
        string jsonString = data.ToJson();
        StartCoroutine(webUtil.IPostData("exam/cp/q/exam", jsonString,
            this.OnMainContentReady));
        LoadPref = Instantiate(Resources.Load("Prefab/Loading")) as GameObject;
        LoadPref.transform.SetParent(PracticePanal.transform, false);
    }


    private void OnMainContentReady(string jsonResult)
    {
        // The overlay is removed before the null check, so it also goes away when no result comes
        // back.
        Destroy(LoadPref);
        print("----------------------------------");
        if (jsonResult == null)
        {
            return;
        }
        // JsonUtility fills only fields whose names match the reply's keys.
        practiseResult = JsonUtility.FromJson<PractiseResultModel>(jsonResult);

        addItem();


        // Count > 1 means a row and a column were stored by an earlier OnLessonDelegate call.
        if (PlayerPrefs.GetInt("ContinueStudy") == 1 && currentLearnItemIndexList.Count > 1)
        {
            LoadNextLesson();
        }
    }


    /// <summary>
    /// Opens the exam after the stored one: the next column in the same row, else column 0 of the
    /// next row. Example: row 0 has 3 exams and column 2 is stored, so row 1 column 0 opens. After
    /// the last exam of the last row nothing opens.
    /// </summary>
    private void LoadNextLesson()
    {
        // Entries are boxed ints, so they are read back through ToString and int.Parse.
        int row = int.Parse(currentLearnItemIndexList[0].ToString());
        int column = int.Parse(currentLearnItemIndexList[1].ToString());
        if (column < practiseResult.data[row].exams.Length - 1)
        {
            OnLessonDelegate(row, column + 1);
        }
        else if (row < practiseResult.data.Length - 1)
        {
            OnLessonDelegate(row + 1, 0);
        }
    }

    /// <summary>
    /// Places items row by row with a running index across all rows, so positions continue from one
    /// row to the next. The outer loop stops at the first entry with a null name. The inner loop
    /// stops early if addChildView returns null.
    /// </summary>
    private void addItem()
    {
        int index = 0;
        for (int i = 0; i < practiseResult.data.Length; i++)
        {
            if (practiseResult.data[i].name != null)
            {
                string titleStr = null;
                for (int j = 0; j < practiseResult.data[i].exams.Length; j++)
                {
                    if (practiseResult.data[i].exams != null)
                    {
                        GameObject itemObj = addChildView(cloudItem, HorizontalLayout, index++);
                        if (itemObj == null)
                        {
                            break;
                        }
                        itemObj.SetActive(true);
                        if (practiseResult.data[i].exams.Length > 1)
                        {
                            // A row with several exams gets a suffix from GetLoumaNumber(j + 1) on
                            // each title; a single exam keeps the plain name.
                            titleStr = practiseResult.data[i].name + NumberSwitchController.GetLoumaNumber(j + 1);
                        }
                        else
                        {
                            titleStr = practiseResult.data[i].name;
                        }
                        // Exams whose state.nd is not 3 pass their star value. For nd 3, vip 0
                        // passes false, and vip 1 passes false only when the user or the reply is
                        // VIP. Every other case passes true. For vip 0 and 1, true matches the
                        // case where OnLessonDelegate shows the purchase panel.
                        if (practiseResult.data[i].exams[j].state.nd != 3)
                        {
                            itemObj.GetComponent<PracticeListController>()
                                .setItemValue(i, j, titleStr, practiseResult.data[i].exams[j].star);
                        }
                        else
                        {
                            if (practiseResult.data[i].exams[j].vip == 0)
                            {
                                itemObj.GetComponent<PracticeListController>().setItemValue(i, j, titleStr, false);
                            }
                            else
                            {
                                if (practiseResult.data[i].exams[j].vip == 1 && (UserInfoManager.Instance.IsVip() || practiseResult.vip==1))
                                {
                                    itemObj.GetComponent<PracticeListController>()
                                        .setItemValue(i, j, titleStr, false);
                                }else
                                {
                                    itemObj.GetComponent<PracticeListController>()
                                        .setItemValue(i, j, titleStr, true);
                                }
                            }

                        }

                        // Each item reports its row and column back to OnLessonDelegate when
                        // tapped.
                        itemObj.GetComponent<PracticeListController>().OnLesson = OnLessonDelegate;

                    }
                    else
                    {
                        break;
                    }
                }
            }
            else
            {
                break;
            }
        }
        // 220 per item plus 100 of margin. Example: 5 items give a width of 1200 and the fixed
        // height of 420; the 220 matches the x step in addChildView.
        rectTransForm.sizeDelta = new Vector2(220 * index + 100, 420);
    }


    /// <summary>
    /// Clones o under parent at a position taken from index, or returns null when either argument
    /// is null. The vertical offset comes from (index + 1) % 4. Indices 0, 1, 2 and 3 give 1, 2, 3
    /// and 0, so the y values are 0, +100, 0 and -100, and this wave repeats. x is index * 220 +
    /// 30; for example, index 3 is at 690.
    /// </summary>
    public static GameObject addChildView(GameObject o, GameObject parent, int index)
    {
        if (o == null || parent == null)
        {
            return null;
        }
        int up_down_bias = 0;
        int mod_value = (index + 1) % 4;
        if (mod_value % 2 == 1)
        {
            up_down_bias = 0;
        }
        else if (mod_value == 0)
        {
            up_down_bias = -100;
        }
        else
        {
            up_down_bias = 100;
        }
        var itemObj = Instantiate(o);
        itemObj.transform.SetParent(parent.transform);
        itemObj.transform.localPosition = new Vector3(index * 220 + 30, up_down_bias, 0);
        // SetParent keeps the world transform, so the scale is reset to one afterwards.
        itemObj.transform.localScale = Vector3.one;
        return itemObj;
    }

    public void BtnRankClick()
    {
        if (RankListBg == null)
        {
            RankListBg = Instantiate(Resources.Load("Prefab/RankListBg")) as GameObject;
            RankListBg.transform.SetParent(PracticePanal.transform, false);
            RankListBg.transform.localPosition = Vector3.zero;
            RankListBg.transform.localScale = Vector3.one;
        }
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        RankListBg.SetActive(true);
    }


    /// <summary>
    /// LoadScene completes on the next frame, so the Find on the following line still sees this
    /// scene's objects.
    /// </summary>
    public void BtnCancleClick()
    {
        SceneManager.LoadScene("HomeScene");
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
    }

    /// <summary>
    /// The selection is stored before any check, so LoadNextLesson can continue from it even when
    /// the purchase panel opens instead of the exam.
    /// </summary>
    private void OnLessonDelegate(int row, int column)
    {
        currentLearnItemIndexList.Clear();
        currentLearnItemIndexList.Add(row);
        currentLearnItemIndexList.Add(column);
        // The purchase panel appears only when all four hold: the user is not VIP, the exam's vip
        // is 1, the reply's vip is 0 and the exam's state.nd is 3.
        if (UserInfoManager.Instance.IsVip() == false && practiseResult.data[row].exams[column].vip == 1 && practiseResult.vip == 0 && practiseResult.data[row].exams[column].state.nd==3)
        {
            if (BuyVIPPanel == null)
            {
                BuyVIPPanel = Instantiate(Resources.Load("Prefab/BuyChapterVIPBg")) as GameObject;
                BuyVIPPanel.transform.SetParent(PracticePanal.transform.Find("BackGround"), false);
                BuyVIPPanel.transform.localPosition = Vector3.zero;
                BuyVIPPanel.transform.localScale = Vector3.one;
            }
            BuyVIPPanel.SetActive(true);
        }else
        {
            if (OpenExmPopBg == null)
            {
                OpenExmPopBg = Instantiate(Resources.Load("Prefab/OpenExmPopBg")) as GameObject;
                OpenExmPopBg.transform.SetParent(PracticePanal.transform, false);
                OpenExmPopBg.transform.localPosition = Vector3.zero;
                OpenExmPopBg.transform.localScale = Vector3.one;
            }
            OpenExmPopBg.SetActive(true);
            // The title is built as in addItem, so the popup shows the same name as the list item.
            string titleString = practiseResult.data[row].name;
            if (practiseResult.data[row].exams.Length > 1)
            {
                titleString = (titleString + NumberSwitchController.GetLoumaNumber(column + 1));
            }
            OpenExmPopBg.GetComponent<PractisePopViewCol>().setItemValue(practiseResult.data[row].exams[column].id, titleString, practiseResult.data[row].exams[column].exp, practiseResult.data[row].exams[column].coin);
        }
    }

    public void BtnSettingClick()
    {
        if (UserSettingBg == null)
        {
            UserSettingBg = Instantiate(Resources.Load("Prefab/SettingBg")) as GameObject;
            UserSettingBg.transform.SetParent(PracticePanal.transform, false);
            UserSettingBg.transform.localPosition = Vector3.zero;
            UserSettingBg.transform.localScale = Vector3.one;
        }
        // The callbacks are assigned again on every open; this only overwrites them with the same
        // methods.
        UserSettingBg.GetComponent<UserSettingCol>().OnNicknameDelegate = BtnNicknameClick;
        UserSettingBg.GetComponent<UserSettingCol>().OnPictureDelegate = BtnUserPicClick;
        UserSettingBg.GetComponent<UserSettingCol>().OnOpinionClickDelegate = OnOpinionClick;
        UserSettingBg.GetComponent<UserSettingCol>().OnAboutUsClickDelegate = OnAboutUsClick;
        UserSettingBg.GetComponent<UserSettingCol>().OnGrdeTermClickDelegate = OnGradeTermClick;
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // Stores 2 under "OpenGradeTermType" before the dialog is shown.
        PlayerPrefs.SetInt("OpenGradeTermType", 2);
        UserSettingBg.SetActive(true);
    }

    private void OnUserImgClick()
    {
        if (StudySummary == null)
        {
            StudySummary = Instantiate(Resources.Load("Prefab/StudySummaryBg")) as GameObject;
            StudySummary.transform.SetParent(PracticePanal.transform, false);
            StudySummary.transform.localPosition = Vector3.zero;
            StudySummary.transform.localScale = Vector3.one;
        }
        StudySummary.SetActive(true);
    }

    private void BtnUserPicClick()
    {
        if (EditUserPic == null)
        {
            EditUserPic = Instantiate(Resources.Load("Prefab/EditUserPictureBg")) as GameObject;
            EditUserPic.transform.SetParent(PracticePanal.transform, false);
            EditUserPic.transform.localPosition = Vector3.zero;
            EditUserPic.transform.localScale = Vector3.one;
            // Callbacks are set only when the dialog is created, since the same instance is reused
            // afterwards.
            EditUserPic.GetComponent<EditUserPictureCol>().OnEditUserPicture = OnEditUserPicture;
        }
        EditUserPic.SetActive(true);

    }

    private void BtnNicknameClick()
    {
        if (EditNickname == null)
        {
            EditNickname = Instantiate(Resources.Load("Prefab/EditNicknameBg")) as GameObject;
            EditNickname.transform.SetParent(PracticePanal.transform, false);
            EditNickname.transform.localPosition = Vector3.zero;
            EditNickname.transform.localScale = Vector3.one;
            EditNickname.GetComponent<EditNicknameCol>().OnEditNickName = OnEditNickName;
        }
        EditNickname.SetActive(true);
    }

    private void OnOpinionClick()
    {
        if (OpinionFeedback == null)
        {
            OpinionFeedback = Instantiate(Resources.Load("Prefab/OpinionFeedbackBg")) as GameObject;
            OpinionFeedback.transform.SetParent(PracticePanal.transform, false);
            OpinionFeedback.transform.localPosition = Vector3.zero;
            OpinionFeedback.transform.localScale = Vector3.one;
        }
        OpinionFeedback.SetActive(true);

    }

    private void OnAboutUsClick()
    {
        if (AboutUsBg == null)
        {
            AboutUsBg = Instantiate(Resources.Load("Prefab/AboutUsBg")) as GameObject;
            AboutUsBg.transform.SetParent(PracticePanal.transform, false);
            AboutUsBg.transform.localPosition = Vector3.zero;
            AboutUsBg.transform.localScale = Vector3.one;
        }
        AboutUsBg.SetActive(true);
    }

    /// <summary>
    /// Runs after the picture editor saves. When stored user info is non-empty, the avatar URL is
    /// loaded into both the settings dialog and the header. The header is reached by the "(Clone)"
    /// name Instantiate gave it in Start. UserSettingBg is already set, since this editor opens
    /// from the settings dialog.
    /// </summary>
    private void OnEditUserPicture()
    {
        string strUserinfo = PlayerPrefs.GetString(ConfigXY.USER_INFO);
        if (strUserinfo != null && !strUserinfo.Equals(string.Empty))
        {
            string url = UserInfoManager.Instance.GetUserData().avatar;
            AsyncImageDownload.Instance.SetUserHeader(url, UserSettingBg.GetComponent<UserSettingCol>().UserPic);
            Image userPic = PracticePanal.transform.Find("BackGround").Find("UserInfo").Find("UserInfoBg(Clone)").GetComponent<UserInfoColtroller>().userPic;
            AsyncImageDownload.Instance.SetUserHeader(url, userPic);
        }
    }

    /// <summary>
    /// Copies the stored nickname into both the settings dialog and the header, under the same
    /// non-empty user info check as OnEditUserPicture.
    /// </summary>
    private void OnEditNickName()
    {
        string strUserinfo = PlayerPrefs.GetString(ConfigXY.USER_INFO);
        if (strUserinfo != null && !strUserinfo.Equals(string.Empty))
        {
            string nickName = UserInfoManager.Instance.GetUserData().nickname;
            UserSettingBg.GetComponent<UserSettingCol>().NickName.text = nickName;
            PracticePanal.transform.Find("BackGround").Find("UserInfo").Find("UserInfoBg(Clone)").GetComponent<UserInfoColtroller>().NickName.text = nickName;
        }
    }

    /// <summary>
    /// Refreshes the header's VIP display from the current user state after the grade and term
    /// setting is used.
    /// </summary>
    private void OnGradeTermClick()
    {
        bool isVip = UserInfoManager.Instance.IsVip();
        PracticePanal.transform.Find("BackGround").Find("UserInfo").Find("UserInfoBg(Clone)").GetComponent<UserInfoColtroller>().setVIP(isVip);
    }

    public void BtnShareApp()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        if (ShareDialog == null)
        {
            ShareDialog = Instantiate(Resources.Load("Prefab/ShareDialog")) as GameObject;
            // Unlike most dialogs, this one is parented under BackGround rather than directly
            // under PracticePanal.
            ShareDialog.transform.SetParent(PracticePanal.transform.Find("BackGround"), false);
            ShareDialog.transform.localPosition = Vector3.zero;
            ShareDialog.transform.localScale = Vector3.one;
        }
        // setValue runs on every open, so the dialog always shows this fixed prompt with 0 and an
        // empty string.
        ShareCol shareCol = ShareDialog.transform.GetComponent<ShareCol>();
        shareCol.setValue("分享难题解析APP可获得金币奖励！", 0, string.Empty);
        ShareDialog.SetActive(true);
    }

    public void BtnOpenHelp()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        if (HelpDialog == null)
        {
            HelpDialog = Instantiate(Resources.Load("Prefab/HelpDialog")) as GameObject;
            HelpDialog.transform.SetParent(PracticePanal.transform, false);
            HelpDialog.transform.localPosition = Vector3.zero;
            HelpDialog.transform.localScale = Vector3.one;
        }
        HelpDialog.SetActive(true);
    }

    public void BtnOpenCoupons()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        if (CouponsDialog == null)
        {
            CouponsDialog = Instantiate(Resources.Load("Prefab/CouponsStoreDialog")) as GameObject;
            CouponsDialog.transform.SetParent(PracticePanal.transform, false);
            CouponsDialog.transform.localPosition = Vector3.zero;
            CouponsDialog.transform.localScale = Vector3.one;
        }
        // Stores 3 under "open_coupons_type" before the coupon dialog is activated.
        PlayerPrefs.SetInt("open_coupons_type", 3);
        CouponsDialog.SetActive(true);
    }
}
