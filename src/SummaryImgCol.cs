/*
 * Collects the user's written summary of an example, posts it, and closes the summary view before
 * the exercises. BtnCommitClick posts through PostRquest, and a success reply runs BtnCancleClick,
 * the same path as closing by hand. Closing finishes at once when any of the three static flags is
 * set: it mutes the music, hides the mask and invokes OnSummaryCommitDone. Otherwise it shows the
 * fourth-step prompt with the mask, and BtnDoExercises then finishes the close.
 * OnSummaryCommitDone must be assigned beforehand, because it is invoked without a null check.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class SummaryImgCol : MonoBehaviour {
    public GameObject ExmapleShowPanel;
    public GameObject SummaryImgObj;
    public Text TextQuesion;
    public Text TextLearn;
    public Text TextRevelation;
    /// <summary>
    /// Sent as examId together with the summary.
    /// </summary>
    public string exampleId;
    //键值对上传总结信息
    public delegate void OnCommitDelegate();
    /// <summary>
    /// Invoked when the summary view closes for good; calling it while it is unassigned throws
    /// NullReferenceException.
    /// </summary>
    public OnCommitDelegate OnSummaryCommitDone;
    private GameObject PromptDialog;

    //是否提示
    public GameObject PromptInfomationView2;
    public Text TextInfomation;
    public Button BtnDoExercise;
    public Toggle ToggleIsSelect;
    public Image ChangeTrans;
    /// <summary>
    /// Static, so every instance shares these flags, and any one of them being true skips the step
    /// prompt on close. In this class only IsSelect is set, by the toggle.
    /// </summary>
    public static bool IsSelect = false;
    public static bool IsSelectSum = false; 
    public static bool IsSelectPref = false;//判断是步骤提示否弹出过
   
    void Start () {
       
    }
    public void onValueChanged()
    {
        // Copies the toggle state into this class and into ExampleShowManager, so both read the
        // same choice.
        IsSelect = ToggleIsSelect.isOn;
        ExampleShowManager.IsSelect = ToggleIsSelect.isOn;
    }
    //提交
    public void BtnCommitClick()
    {
        #region 播放声音
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        #endregion
        //发送总结请求
        PostRquest();
    }

    public void BtnDoExercises()
    {
        #region 播放声音
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        #endregion

        #region 声音
        //是否消除掉背景音乐
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().ChangeMusicState(false);
        ChangeTrans.gameObject.SetActive(false);
        #endregion

        // Finishing from the prompt resets its EasingDemoCol elapsed, hides both the prompt and
        // the summary, and hands control on through OnSummaryCommitDone.
        PromptInfomationView2.GetComponent<EasingDemoCol>().elapsed = 0;
        PromptInfomationView2.SetActive(false);
        SummaryImgObj.SetActive(false);
        OnSummaryCommitDone();
    }

    //关闭
    public void BtnCancleClick()
    {
        #region 播放声音
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        #endregion
        //调整标志
        if (IsSelect || IsSelectSum|| IsSelectPref)
        {
            #region 静音处理
            GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().ChangeMusicState(false);
            ChangeTrans.gameObject.SetActive(false);
            #endregion
            PromptInfomationView2.SetActive(false);
            SummaryImgObj.SetActive(false);
            OnSummaryCommitDone();
        }
        else
        {
            PromptInfomationView2.SetActive(true);

            #region 遮罩处理
            ChangeTrans.gameObject.SetActive(true);
            #endregion

            TextInfomation.text = "第四步：做练习。每道例题配有三到相应的练习题。请完成三道练习题，并提交答案或解题过程。";
            // Each time the prompt is shown, it is moved under ExmapleShowPanel with its local
            // position zeroed and unit scale.
            PromptInfomationView2.transform.SetParent(ExmapleShowPanel.transform, false);
            PromptInfomationView2.transform.localPosition = Vector3.zero;
            PromptInfomationView2.transform.localScale = Vector3.one;
            #region 声音
            //提示声音声
            GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundFourthStep);
            #endregion
        }
    }

 #region 总结题目接口
    public void PostRquest()
    {
        Request request = new Request();
        JsonData dataJson = new JsonData();
        // userId comes from ConfigXY.UserID, and the three summary texts are sent as entered,
        // empty ones included.
        dataJson["userId"] = ConfigXY.UserID;
        dataJson["examId"] = exampleId;
        dataJson["yourFind"] = TextQuesion.text;
        dataJson["yourStudy"] = TextLearn.text;
        dataJson["yourInspiration"] = TextRevelation.text;
        string jsonString = dataJson.ToJson();
        StartCoroutine(request.IPostData("exam/addSummary", jsonString, OnMainContentReady));
    }
    private void OnMainContentReady(string jsonResult)
    {
        if (jsonResult == null)
        {
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("总结提交失败，请稍后重试！");
        }
        else
        {
            BaseReusltModel itemResult = JsonUtility.FromJson<BaseReusltModel>(jsonResult);
            // Success closes through BtnCancleClick, so the static flags decide whether the step
            // prompt appears.
            if (itemResult.code == 0)
            {
                BtnCancleClick();
            }
            else
            {
                showPromptDialog();
                PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(itemResult.message);
            }
        }
    }
    #endregion 
    private void showPromptDialog()
    {
        // Created under SummaryImgObj on the first failure and reused for later ones.
        if (PromptDialog == null)
        {
            PromptDialog = Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
            PromptDialog.transform.SetParent(SummaryImgObj.transform, false);
            PromptDialog.transform.localPosition = Vector3.zero;
            PromptDialog.transform.localScale = Vector3.one;
        }
        PromptDialog.SetActive(true);
    }



}
