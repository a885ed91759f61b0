/*
 * Drives the VIP purchase panel. It fetches prices for the user's term pack and, when opened from
 * a chapter, for that chapter's unit, then shows current and original prices. Paying opens a
 * coupon dialog with the chosen product type and its amount. The platform payment result comes
 * back by name through IOSPayCallBack or WXPayCallback. On success the local user is marked VIP,
 * the user-info view and practice list are refreshed, and a prompt is shown; PaymentSucceed tears
 * the panels down two seconds later. priceInfoResult is filled by the request callback and read
 * when paying, so prices must have arrived before the pay button is used.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;

public class BuyVipCol : MonoBehaviour
{

    public GameObject VIPMain;

    public GameObject TermInfo;
    public GameObject ChapterInfro;
    public GameObject CdKeyPanel;
    public GameObject BuyVIPPanel;
    public GameObject BtnCancle;
    public GameObject CdKeyImg;

    public Text TermNameText;
    public Text TermPriceText;
    public Text TermPriceCurrText;

    public Text ChapterNameText;
    public Text ChapterPriceText;
    public Text ChapterPriceCurrText;

    /// <summary>
    /// Set by OnMainContentReady from any non-null response, including ones whose code is not 0.
    /// </summary>
    private CoursePriceInfoResult priceInfoResult;

    /// <summary>
    /// Picks the request type, the prices shown and whether the chapter toggle is read; RequestData
    /// reads it in Start, so it must be set before then.
    /// </summary>
    public bool isChapterView;

    /// <summary>
    /// If left unassigned in the inspector, it is created from a prefab on first use.
    /// </summary>
    public GameObject PromptDialog;

    private GameObject CouponsUsingDialog;

    public static BuyVipCol Instance;


    // Use this for initialization
    void Start()
    {
        // Set in Start rather than Awake, so Instance stays null until this object's Start has
        // run.
        if (Instance == null)
        {
            Instance = this;
        }
        // Prices are requested once per panel, when it starts.
        RequestData();
    }

    /// <summary>
    /// 数据请求
    /// </summary>
    void RequestData()
    {
        // 获取课程名称,课程价格
        UserData userData = UserInfoManager.Instance.GetUserData();
        string currTerm = string.Empty;
        if (!userData.grade.Equals("中考"))
        {
            // For the grade value checked above, no term suffix is added; otherwise vol 0 picks
            // the first label and any other value the second.
            currTerm = userData.vol == 0 ? "上学期" : "下学期";
        }

        // The pack title joins grade, term label and "VIP".
        TermNameText.text = userData.grade + currTerm + "VIP";
        Request request = new Request();

        // 参数
        LitJson.JsonData requestJson = new LitJson.JsonData();
        requestJson["userId"] = userData.id;
        requestJson["courseId"] = UserInfoManager.Instance.GetCourseId();
        // 课时vip，课程vip
        if (!isChapterView)
        {
            // Type 1 asks for pack prices only. The chapter branch sends type 0 with the unit id
            // saved under the unitId key and shows the saved unit name.
            requestJson["type"] = 1;
        }
        else
        {
            requestJson["type"] = 0;
            requestJson["kId"] = PlayerPrefs.GetInt("unitId");
            ChapterNameText.text = PlayerPrefs.GetString("unitName");
        }

        string paramJson = requestJson.ToJson();

        // Runs as a coroutine; OnMainContentReady receives the response text, or null.
        StartCoroutine(request.IPostData("txOrder/pre/or", paramJson, OnMainContentReady));
    }


    // 价格数据返回
    void OnMainContentReady(string jsonResult)
    {
        // A null response leaves the labels and priceInfoResult unchanged.
        if (jsonResult != null)
        {
            priceInfoResult = JsonUtility.FromJson<CoursePriceInfoResult>(jsonResult);
            // Code 0 means success. Pack prices are always shown; unit prices only in chapter
            // view.
            if (priceInfoResult.code == 0)
            {
                TermPriceCurrText.text = string.Format("现价￥{0}元", priceInfoResult.data.pack.amount);
                TermPriceText.text = string.Format("原价￥{0}元", priceInfoResult.data.pack.order);
                if (isChapterView)
                {
                    ChapterPriceCurrText.text = string.Format("现价￥{0}元", priceInfoResult.data.unit.amount);
                    ChapterPriceText.text = string.Format("原价￥{0}元", priceInfoResult.data.unit.order);
                }
            }
        }
    }

    private void openCouponsUsingDialog()
    {
        // Type 0 charges the unit amount and type 1 the pack amount, as chosen by getCheckedType.
        int type = getCheckedType();
        int amount = 0;
        if (type == 0)
        {
            amount = priceInfoResult.data.unit.amount;
        }
        else
        {
            amount = priceInfoResult.data.pack.amount;
        }
        // Built once and reused. Its parent is VIPMain's parent, so destroying VIPMain does not
        // take the dialog with it.
        if (CouponsUsingDialog == null)
        {
            CouponsUsingDialog = Instantiate(Resources.Load("Prefab/CouponsUsingDialog")) as GameObject;
            CouponsUsingDialog.transform.SetParent(VIPMain.transform.parent, false);
            CouponsUsingDialog.transform.localPosition = Vector3.zero;
            CouponsUsingDialog.transform.localScale = Vector3.one;
        }
        // The prefab must hold a CouponsContent child carrying CouponsUsingCol.
        CouponsUsingDialog.transform.Find("CouponsContent").GetComponent<CouponsUsingCol>().initData(type,amount);
        CouponsUsingDialog.SetActive(true);
    }

    public int getCheckedType()
    {
        // Returns 0 only in chapter view with the chapter toggle on; any other case returns 1. In
        // term view, for example, the result is always 1.
        int type = 0;
        if (isChapterView)
        {
            CustomToggle ct = ChapterInfro.GetComponent<CustomToggle>();
            if (ct.toggle.isOn)
            {
                // 课程类型
                type = 0;
            }
            else
            {
                type = 1;
            }
        }
        else
        {
            type = 1;
        }
        return type;
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void BtnCancleClick()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        BuyVIPPanel.GetComponent<EasingDemoCol>().elapsed = 0;
        VIPMain.SetActive(false);
        Destroy(VIPMain);
    }

    /// <summary>
    /// 兑换码兑换
    /// </summary>
    public void BtnCdKey()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        BuyVIPPanel.GetComponent<EasingDemoCol>().elapsed = 0;
        // Swaps the purchase panel for the redeem-code panel.
        BuyVIPPanel.SetActive(false);
        CdKeyPanel.SetActive(true);
    }
    /// <summary>
    /// 立刻支付
    /// </summary>
    public void BtnPay()
    {
        openCouponsUsingDialog();
    }

    /// <summary>
    /// ios 支付回调C#方法
    /// </summary>
    /// <param name="retCode"></param>
    public void IOSPayCallBack(string retCode)
    {
        // "0" means success; any other string is shown as the prompt text itself.
        Debug.Log("[IOSPayCallBack msg]" + retCode);
        string dialogText = string.Empty;
        switch (retCode)
        {
            case "0":
                // Updates the locally stored user info, then the visible VIP state. The lookup
                // needs UserInfo/UserInfoBg(Clone) under VIPMain's parent.
                UserInfoManager.Instance.updateLoaclUserInfo("vip", "true");
                VIPMain.transform.parent.Find("UserInfo").Find("UserInfoBg(Clone)").GetComponent<UserInfoColtroller>().setVIP(true);
                Transform practiceScrollRect = VIPMain.transform.parent.Find("UserInfo").Find("PracticeScrollRect");
                // The practice list is reloaded only if it exists.
                if (practiceScrollRect != null)
                {
                    practiceScrollRect.GetComponent<PraticeScrollView>().PostRquest();
                }
                // The 2-second delay leaves the success prompt visible before the panels close.
                // Invoke finds PaymentSucceed by its name string.
                Invoke("PaymentSucceed", 2f);
                dialogText = "支付成功！";
                showPromptDialog();
                PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(dialogText);
                break;
            default:
                showPromptDialog();
                PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(retCode);
                break;
        }
    }

    /// <summary>
    /// 微信支付回调C#方法
    /// </summary>
    /// <param name="retCode"></param>
    public void WXPayCallback(string retCode)
    {
        // "0" is success, "-1" failure and "-2" cancelled; any other code shows no prompt.
        string dialogText = string.Empty;
        switch (retCode)
        {
            //error_code的正常值枚举
            case "0":
                // Same success handling as the iOS path.
                UserInfoManager.Instance.updateLoaclUserInfo("vip", "true");
                VIPMain.transform.parent.Find("UserInfo").Find("UserInfoBg(Clone)").GetComponent<UserInfoColtroller>().setVIP(true);
                Transform practiceScrollRect = VIPMain.transform.parent.Find("UserInfo").Find("PracticeScrollRect");
                if (practiceScrollRect != null)
                {
                    practiceScrollRect.GetComponent<PraticeScrollView>().PostRquest();
                }
                Invoke("PaymentSucceed", 2f);
                dialogText = "支付成功！";
                showPromptDialog();
                PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(dialogText);
                break;
            case "-1":
                dialogText = "支付失败！";
                showPromptDialog();
                PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(dialogText);
                break;
            case "-2":
                dialogText = "取消支付！";
                showPromptDialog();
                PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(dialogText);
                break;
        }
    }

    // 支付成功之后的处理
    void PaymentSucceed()
    {
        // Needs CouponsUsingDialog to exist, which happens when payment starts through BtnPay.
        CouponsUsingDialog.transform.Find("CouponsContent").GetComponent<EasingDemoCol>().elapsed = 0;
        CouponsUsingDialog.SetActive(false);
        CdKeyPanel.GetComponent<EasingDemoCol>().elapsed = 0;
        CdKeyPanel.SetActive(false);
        // VIPMain is hidden, then destroyed.
        VIPMain.SetActive(false);
        Destroy(VIPMain);
    }

    private void showPromptDialog()
    {
        // Created lazily beside VIPMain, then only reactivated.
        if (PromptDialog == null)
        {
            PromptDialog = Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
            PromptDialog.transform.SetParent(VIPMain.transform.parent, false);
            PromptDialog.transform.localPosition = Vector3.zero;
            PromptDialog.transform.localScale = Vector3.one;
        }
        PromptDialog.SetActive(true);
    }
}
