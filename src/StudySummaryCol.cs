/*
 * Loads the user's learning summary once at Start and fills the summary panel with days practised,
 * completion, accuracy and the renZhenDu percentage, plus the chapters that need practice.
 * exmIndex points at the chapter shown: BtnRefreshClick steps it round the list, and BtnExmClick
 * opens a practice popup for it that is created on first use. For an empty list exmIndex stays -1
 * and the buttons on the title and refresh objects are disabled.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class StudySummaryCol : MonoBehaviour {
    public GameObject StudySummary;
    public Text TextContentTitle;
    public Text TextContentCount;
    public Text TextPersisDay;
    public Text TextCompletImg;
    public Text TextCorrectRate;
    public Text TextSerious;
    public GameObject BtnRefresh;

    //题信息
    private StudySummaryResultModel studySummaryResult;
    /// <summary>
    /// Popup created on the first BtnExmClick and reused afterwards.
    /// </summary>
    private GameObject OpenExmPopBg;
    /// <summary>
    /// -1 when there is no chapter to show; otherwise an index into needExamAndTests.
    /// </summary>
    private int exmIndex = -1;
    void Start () {
        PostRquest();
	}
    /***用户刷题总结*****/
    public void PostRquest()
    {
        Request request = new Request();
        WWWForm dataform = new WWWForm();
        dataform.AddField("userId", UserInfoManager.Instance.GetUserId());
        // Sends userId as a form field; the reply goes to OnMainContentReady.
        StartCoroutine(request.IPostData("user/userLearningState", dataform, OnMainContentReady));
    }

    private void OnMainContentReady(string jsonResult)
    {
        print("----------------------------------");
        // A failed request leaves the panel and exmIndex as they were.
        if (jsonResult == null)
        {
            return;
        }
        studySummaryResult = JsonUtility.FromJson<StudySummaryResultModel>(jsonResult);
        if (studySummaryResult.data != null)
        {
            UpdateData();
        }
    }

    private void UpdateData()
    {   //必做的练习
        // A null or empty list clears the count, shows a placeholder and disables both buttons.
        // Otherwise the count and the first chapter are shown.
        if (studySummaryResult.data.needExamAndTests == null || studySummaryResult.data.needExamAndTests.Length == 0)
        {
            TextContentCount.text = string.Empty;
            TextContentTitle.text = "暂无需要强化的例题";
            BtnRefresh.GetComponent<Button>().enabled = false;
            TextContentTitle.GetComponent<Button>().enabled = false;
            exmIndex = -1;
        }
        else
        {
            BtnRefresh.GetComponent<Button>().enabled = true;
            TextContentTitle.GetComponent<Button>().enabled = true;
            TextContentCount.text = string.Format("{0}", studySummaryResult.data.needExamAndTests.Length);
            exmIndex = 0;
            TextContentTitle.text = studySummaryResult.data.needExamAndTests[exmIndex].chapterName;
        }
        //刷题天数
        TextPersisDay.text = string.Format("{0}",studySummaryResult.data.studyDays);
        //完成率
        string completeStr = string.Format("{0}%", (int)(studySummaryResult.data.completionRate*100));
        // The rates are fractions, truncated to whole percent by the int cast: 0.857 becomes 85%.
        // Accuracy and renZhenDu below work the same way.
        TextCompletImg.text = completeStr;
        //准确率
        string corrRate = string.Format("{0}%", (int)(studySummaryResult.data.accuracy * 100));
        TextCorrectRate.text = corrRate;
        //认真度计算方式
        string serious= string.Format("{0}%", (int)(studySummaryResult.data.renZhenDu * 100));
        TextSerious.text = serious;
    }

    /******body*********/
    public void BtnRefreshClick()
    {
        #region 播放声音
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        #endregion
        if (studySummaryResult != null && studySummaryResult.data != null && studySummaryResult.data.needExamAndTests!=null)
        {
            // Advances by one and wraps back to the first chapter: with 3 chapters the index goes
            // 0, 1, 2, 0.
            if (studySummaryResult.data.needExamAndTests.Length-1>exmIndex)
            {
                exmIndex++;
            }
            else
            {
                exmIndex = 0;
            }
            TextContentTitle.text = studySummaryResult.data.needExamAndTests[exmIndex].chapterName;
        }
    }

    /** 开启弹窗 实例化物体 */
    public void BtnExmClick()
    {
        #region 播放声音
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        #endregion
        // exmIndex stays -1 until a summary with exams to practise has arrived.
        if (exmIndex == -1) return;
        if (OpenExmPopBg == null)
        {
            OpenExmPopBg = Instantiate(Resources.Load("Prefab/OpenExmPopBg"))as GameObject;
            // Parented beside the summary panel, under the panel's own parent.
            OpenExmPopBg.transform.SetParent(StudySummary.transform.parent, false);
            OpenExmPopBg.transform.localPosition = Vector3.zero;
            OpenExmPopBg.transform.localScale = Vector3.one;
        }
        OpenExmPopBg.SetActive(true);
        string chapterName = studySummaryResult.data.needExamAndTests[exmIndex].chapterName;
        // Passes the id, chapterName, exp and coin of the current chapter.
        OpenExmPopBg.GetComponent<PractisePopViewCol>().setItemValue(studySummaryResult.data.needExamAndTests[exmIndex].id, chapterName, studySummaryResult.data.needExamAndTests[exmIndex].exp, studySummaryResult.data.needExamAndTests[exmIndex].coin);
   } 
    /******foot********/
    public void BtnCancleClick()
    {
        #region 播放声音
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        #endregion
        //弹窗消失
        StudySummary.transform.Find("SettingImg").GetComponent<EasingDemoCol>().elapsed = 0;
        StudySummary.SetActive(false);
    }


}
