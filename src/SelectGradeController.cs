/*
 * Lets the user choose a grade and a term with two toggle groups and saves the choice on the
 * server. Start preselects the toggles from the grade and term stored in PlayerPrefs.
 * onClickCommit reads the toggles that are on and posts them to "uefu/info". On success it stores
 * the escaped grade and term locally and fetches the user record again from "user/info". The
 * window closes only after that second reply. Then either HomeScene loads (on first setup, or when
 * PlayerPrefs "OpenGradeTermType" is 2) or SetGradeTermValueDelegate lets the opener refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectGradeController : MonoBehaviour
{
    public Button commitButton;
    public GameObject BtnCanel;
    public GameObject SelectGradeWindow;
    public GameObject SelectGradeBg;
    public GameObject PromptDialog;
    /// <summary>
    /// When true, Update hides the cancel button every frame, and a finished save always loads
    /// HomeScene.
    /// </summary>
    public bool isFrist;

    /// <summary>
    /// Filled by onClickCommit and read again in OnMainContentReady, so the values stored locally
    /// are exactly the ones that were posted.
    /// </summary>
    private string[] grade;
    private string term;

    public delegate void SetGradeTermValue();
    /// <summary>
    /// Invoked after a save when isFrist is false and OpenGradeTermType is not 2. It is called
    /// without a null check, so it must be assigned before that path runs.
    /// </summary>
    public SetGradeTermValue SetGradeTermValueDelegate;
	// Use this for initialization
	void Start () {
        // Both groups are found by name, so GradeGroup and TermGroup must be active in the scene
        // at Start.
        InitGrade();
        InitTerm();
    }
	
	// Update is called once per frame
	void Update () {

        if (isFrist)
        {
            BtnCanel.SetActive(false);
        }
        
	}

    public void onClickCommit()
    {
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        grade = getGradeValue();
        term = getTermValue();
        Request request = new Request();
        LitJson.JsonData json = new LitJson.JsonData();
        json["cusId"] = ConfigXY.UserID;
        // grade[0] is the grade label, and grade[1] is the subId that getGradeValue pairs with it.
        json["grade"] = grade[0];
        json["subId"] = grade[1];
        json["vol"] = term;

        string data1 = json.ToJson();
        StartCoroutine(request.IPostData("uefu/info", data1, OnMainContentReady));
    }

    private void OnMainContentReady(string jsonResult)
    {
        if (jsonResult != null)
        {
            BaseReusltModel data = JsonUtility.FromJson<BaseReusltModel>(jsonResult);
            if (data.code == 0)
            {
               
                    // The values are URL-escaped here and unescaped in InitGrade and InitTerm, so
                    // the round trip restores the original text.
                    PlayerPrefs.SetString(ConfigXY.USER_GRADE, WWW.EscapeURL(grade[0]));
                    PlayerPrefs.SetString(ConfigXY.USER_TERM, WWW.EscapeURL(term));
                    // The window stays open until OnUserContentReady runs.
                    RefreshUserData();
                
                
            }else
            {
                showPromptDialog();
                PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(data.message);
            }
        }
        else
        {
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("提交失败，请稍后重试！");
        }
    }

    /// <summary>
    /// 刷新用户数据
    /// </summary>
    public void RefreshUserData()
    {
        Request request = new Request();
        LitJson.JsonData json = new LitJson.JsonData();
        json["id"] = UserInfoManager.Instance.GetUserId();

        string data1 = json.ToJson();
        StartCoroutine(request.IPostData("user/info", data1, OnUserContentReady));
    }
    private void OnUserContentReady(string jsonResult)
    {
        if (jsonResult != null)
        {
            LoginResult data = JsonUtility.FromJson<LoginResult>(jsonResult);
            if (data.code == 0)
            {
                // Only a code of 0 updates the cached user data. The window closes and navigation
                // happens whatever the reply was.
                UserInfoManager.Instance.saveUserData(data.data);
            }
        }

        // Save and cancel both close the window and set the background's elapsed to 0 in the same
        // way.
        SelectGradeWindow.SetActive(false);
        SelectGradeBg.GetComponent<EasingDemoCol>().elapsed = 0f;

        // GetInt returns 0 for a missing key, so the delegate path is the default. For example,
        // isFrist false with type 1 calls the delegate, while type 2 loads HomeScene.
        if (isFrist|| PlayerPrefs.GetInt("OpenGradeTermType") == 2)
        {
            SceneManager.LoadScene("HomeScene");

        }else
        {

            SetGradeTermValueDelegate();
        }
    }
	//点击取消
    public void OnClickCanel()
    {
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        SelectGradeWindow.SetActive(false);
        SelectGradeBg.GetComponent<EasingDemoCol>().elapsed = 0f;
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    public void InitGrade()
    {
        string grade = PlayerPrefs.GetString(ConfigXY.USER_GRADE);
        if (grade != null)
        {
            grade = WWW.UnEscapeURL(grade);
        }
        // A missing key gives an empty string. That, or any label not in the four cases, keeps
        // index 0, the first toggle.
        int gradeIndex = 0;
        switch (grade)
        {
            case "初一":
                gradeIndex = 0;
                break;
            case "初二":
                gradeIndex = 1;
                break;
            case "初三":
                gradeIndex = 2;
                break;
            case "中考":
                gradeIndex = 3;
                break;
        }

        // The toggles are taken in hierarchy order under the group's first child, so index i must
        // be the i-th grade toggle there.
        CustomToggle[] toggle = GameObject.Find("GradeGroup").transform.GetChild(0).GetComponentsInChildren<CustomToggle>();
        toggle[gradeIndex].toggle.isOn = true;
    }

    public void InitTerm()
    {
        string term = PlayerPrefs.GetString(ConfigXY.USER_TERM);
        if (term != null)
        {
            term = WWW.UnEscapeURL(term);
        }
        // Stored term "0" selects the first toggle and "1" the second; any other value also
        // selects the first.
        int termIndex = 0;
        switch (term)
        {
            case "0":
                termIndex = 0;
                break;
            case "1":
                termIndex = 1;
                break;
        }
        CustomToggle[] toggle = GameObject.Find("TermGroup").transform.GetChild(0).GetComponentsInChildren<CustomToggle>();
        toggle[termIndex].toggle.isOn = true;
    }

    public string[] getGradeValue()
    {
        // This default is returned when no grade toggle is on or the name of the toggle that is on
        // matches no case.
        string[] temp = new string[] { "初一", "211" };
        IEnumerable<Toggle> toggles = GameObject.Find("GradeGroup").GetComponent<ToggleGroup>().ActiveToggles();
        foreach (Toggle toggle in toggles)
        {
            if (toggle.isOn)
            {
                // The match is on the toggle's GameObject name. A renamed toggle leaves the
                // default value in place.
                switch (toggle.name)
                {
                    case "ImageSwitchGrade1":
                        temp[0] = "初一";
                        temp[1] = "211";
                        break;
                    case "ImageSwitchGrade2":
                        temp[0] = "初二";
                        temp[1] = "212"; 
                        break;
                    case "ImageSwitchGrade3":
                        temp[0] = "初三";
                        temp[1] = "213";
                        break;
                    case "ImageSwitchGrade4":
                        temp[0] = "中考";
                        temp[1] = "231";
                        break;
                }
                // The search stops at the first toggle that is on.
                break;
            }
        }
        return temp;
    }

    public string getTermValue()
    {
        // Stays empty when no term toggle matches, and the empty value is then posted and stored
        // as the term.
        string temp = string.Empty;
        IEnumerable<Toggle> toggles = GameObject.Find("TermGroup").GetComponent<ToggleGroup>().ActiveToggles();
        foreach (Toggle toggle in toggles)
        {
            if (toggle.isOn)
            {
                switch (toggle.name)
                {
                    case "ImageSwitchTerm1":
                        temp = "0";
                        break;
                    case "ImageSwitchTerm2":
                        temp = "1";
                        break;
                }
                break;
            }
        }
        return temp;
    }


    private void showPromptDialog()
    {
        if (PromptDialog == null)
        {
            PromptDialog = Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
            // Parented beside the window rather than inside it, so the dialog stays visible when
            // the window is deactivated.
            PromptDialog.transform.SetParent(SelectGradeWindow.transform.parent, false);
            PromptDialog.transform.localPosition = Vector3.zero;
            PromptDialog.transform.localScale = Vector3.one;
        }
        PromptDialog.SetActive(true);

    }

}
