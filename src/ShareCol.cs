/*
 * Shows a share prompt with its coin reward, sends content through ShareSDK to WeChat Moments or
 * QQ, and on a successful share claims the coins from the server. setValue must run before
 * sharing, because it sets type, showMsg and webPageUrl, which GetShare and UploadPractiseResult
 * read. Start routes results from the ShareSDK component on the same object into
 * ShareResultHandler. A successful share leads to UploadPractiseResult, whose reply updates the
 * stored exp, star and gold, refreshes the user info panel and closes the dialog.
 */
using System.Collections;
using cn.sharesdk.unity3d;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ShareCol : MonoBehaviour {

    //填充分享的信息
    public Text ContentText;
    public Text GoldNubmerText;
    public GameObject ShareBg;
    public GameObject ShareDialog;
    private ShareSDK shareSdk;
    private string showMsg;
    private int goldNumber;
    private int type;     //0 app-分享  1例题-分享
    private string webPageUrl;
    /// <summary>
    /// Type 0 shows the given message with the shareAppGetCoin reward; any other type shows a fixed
    /// example prompt with the shareExampleGetCoin reward. A missing PlayerPrefs key reads as 0,
    /// which shows as " +0".
    /// </summary>
    public void setValue(string showMsg, int type, string webPageUrl)
    {
        this.showMsg = showMsg;
        this.type = type;
        this.webPageUrl = webPageUrl;
        if (type == 0)
        {
            ContentText.text = showMsg;
            goldNumber = PlayerPrefs.GetInt("shareAppGetCoin");
        }
        else
        {
            ContentText.text = "分享例题可获得金币奖励！";
            goldNumber = PlayerPrefs.GetInt("shareExampleGetCoin");
        }
        GoldNubmerText.text = string.Format(" +{0}", goldNumber);
    }
    void Start () {
        shareSdk = GetComponent<ShareSDK>();
        // Share results reach ShareResultHandler, and from there the coin claim, only through this
        // callback.
        shareSdk.shareHandler = ShareResultHandler;
    }
	
	void Update () {
		
	}
    /// <summary>
    /// Only the strings WeChat and QQ lead to a share; any other value just plays the sound.
    /// </summary>
    public void BtnShare(string type)
    {
        #region 播放声音
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        #endregion

        if (type.Equals("WeChat"))
        {
            ShareContent content = GetShare();
            shareSdk.ShareContent(PlatformType.WeChatMoments, content);
        }
        else if (type.Equals("QQ"))
        {
            ShareContent content = GetShare();
            shareSdk.ShareContent(PlatformType.QQ, content);
        }
    }

    public void BtnCancel()
    {
        #region 播放声音
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        #endregion

        ShareBg.GetComponent<EasingDemoCol>().elapsed = 0;
        ShareDialog.SetActive(false);
    }

    /// <summary>
    /// Type 0 builds a fixed app description with fixed links. Any other type uses showMsg as title
    /// and text and webPageUrl as the link, so setValue must have run first.
    /// </summary>
    public ShareContent GetShare()
    {
        ShareContent content = new ShareContent();
        if (type == 0)
        {
            content.SetText("难题解析是一款专注于中学生的数学学习软件，集锦了林教授10多年的教学经验，品字学习法，六重学习法，难题训练营等，还有有趣的动画视频，赶紧一起来跟林教授学数学吧！");
            content.SetImageUrl("http://pp.myapp.com/ma_icon/0/icon_52454205_1509069864/96");
            content.SetTitle("难题解析是一款专注于中学生的数学学习软件，集锦了林教授10多年的教学经验，品字学习法，六重学习法，难题训练营等，还有有趣的动画视频，赶紧一起来跟林教授学数学吧！");
            content.SetTitleUrl("http://a.app.qq.com/o/simple.jsp?pkgname=com.sybenex.adailyproblem");
            content.SetSite("难题解析是一款专注于中学生的数学学习软件，集锦了林教授10多年的教学经验，品字学习法，六重学习法，难题训练营等，还有有趣的动画视频，赶紧一起来跟林教授学数学吧！");
            content.SetSiteUrl("http://a.app.qq.com/o/simple.jsp?pkgname=com.sybenex.adailyproblem");
            content.SetUrl("http://a.app.qq.com/o/simple.jsp?pkgname=com.sybenex.adailyproblem");
            content.SetThumbImageUrl("http://pp.myapp.com/ma_icon/0/icon_52454205_1509069864/96");
            content.SetShareType((int)ContentType.Webpage);
        }
        else
        {
            content.SetTitle(showMsg);
            content.SetText(showMsg);
            content.SetImageUrl("http://pp.myapp.com/ma_icon/0/icon_52454205_1509069864/96");
            content.SetThumbImageUrl("http://pp.myapp.com/ma_icon/0/icon_52454205_1509069864/96");
            content.SetUrl(webPageUrl);
            content.SetTitleUrl(webPageUrl);
            content.SetShareType((int)ContentType.Webpage);
        }
    
        return content;
    }
    /// <summary>
    /// Only Success triggers the coin claim. Fail logs the SDK's error_code and error_msg, and
    /// Cancel only logs.
    /// </summary>
    void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("share result :");
            print(MiniJSON.jsonEncode(result));
            UploadPractiseResult();
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] +
                    "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    /// <summary>
    /// The claimed amount is re-read from the same PlayerPrefs key that setValue used, chosen by
    /// type, so it matches the amount the dialog showed.
    /// </summary>
    public void UploadPractiseResult()
    {
        Request request = new Request();
        JsonData dataJson = new JsonData();
        dataJson["userId"] = UserInfoManager.Instance.GetUserId();
        if (type == 0)
        {
            dataJson["goldCount"] = PlayerPrefs.GetInt("shareAppGetCoin");
        }
        else
        {
            dataJson["goldCount"] = PlayerPrefs.GetInt("shareExampleGetCoin");
        }
        dataJson["operationType"] = 4;
        string jsonString = dataJson.ToJson();
        StartCoroutine(request.IPostData("user/getCoinByShare", jsonString, OnUploadPractiseStarReady));
    }

    /// <summary>
    /// A null reply, or one without data, leaves the dialog open and the stored values unchanged.
    /// </summary>
    private void OnUploadPractiseStarReady(string jsonResult)
    {
        if (jsonResult != null)
        {
            UpdateUserExpStarResultModel itemResult = JsonUtility.FromJson<UpdateUserExpStarResultModel>(jsonResult);
            if (itemResult.data != null)
            {
                int totalExp = itemResult.data.totalExp;
                int totalStar = itemResult.data.totalStar;
                int currentCoin = itemResult.data.currentCoin;
                // Totals are stored as strings under the ConfigXY keys; the panel refresh below
                // runs after these writes.
                PlayerPrefs.SetString(ConfigXY.USER_EXP, totalExp.ToString());
                PlayerPrefs.SetString(ConfigXY.USER_STAR, totalStar.ToString());
                PlayerPrefs.SetString(ConfigXY.USER_GOLD, currentCoin.ToString());
                #region 播放声音
                GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundGlod);
                #endregion
                //改变star值
                ShareDialog.transform.parent.Find("UserInfo").Find("UserInfoBg(Clone)").GetComponent<UserInfoColtroller>().SetValue();
                //关闭分享提示框
                ShareBg.GetComponent<EasingDemoCol>().elapsed = 0;
                ShareDialog.SetActive(false);
            }
        }
    }
}
