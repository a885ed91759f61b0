/*
 * Collects a 16-digit entry from an on-screen keypad, splits it into an 8-digit password and an
 * 8-digit confirmation, and posts both with the stored phone number as a registration request.
 * Start clones a cell prefab 16 times. Each digit then goes through onClickNumber into
 * setValuePhoneNumber, which masks the cell, moves the cursor sprite and appends to strString;
 * onClickDelete undoes one such step. currIndex and strString.Length move together, and the start
 * button is enabled only while all 16 digits are in. Mismatched halves and server errors appear in
 * a prompt dialog that is created on first use and then reused.
 */
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class SettingPassController : MonoBehaviour
{
    private GameObject PromptDialog;
    public Image number1;
    public Image number2;
    public Image number3;
    public Image number4;
    public Image number5;
    public Image number6;
    public Image number7;
    public Image number8;
    public Image number9;
    public Image number0;
    public Image delete;

    public Button startButton;
    public Image LoginBg;
    public Image SettingPassWordBg;
    public Image RegisterBg;
    public Image ForgetPassWordBg;
    public Image SettingPassWordForgetBg;

    // need instantiate image
    private GameObject phoneInput;
    public GameObject horizontalLayoutPhone;
    /// <summary>
    /// Index of the cell that takes the next digit, from 0 to 16. It always equals
    /// strString.Length, because both change in the same calls.
    /// </summary>
    private int currIndex = 0;
    private List<string> phoneNumPass = new List<string>();

    /// <summary>
    /// The 16 cell objects in display order; both the input path and the delete path index into
    /// this list by currIndex.
    /// </summary>
    private List<GameObject> GameObjectPhone = new List<GameObject>();
    /// <summary>
    /// Digits typed so far, never more than 16. The first 8 are the password and the last 8 its
    /// confirmation.
    /// </summary>
    private StringBuilder strString = new StringBuilder();
    /// <summary>
    /// Sent as the mobile field, and saved to PlayerPrefs when the two halves match. This class
    /// reads it but never assigns it.
    /// </summary>
    public static string phoneNumber;

    //密码框方法
    private string passWord1 = string.Empty;
    private string passWord2 = string.Empty;


    // Use this for initializatio
    void Start()
    {
        // This instance is only the template that addChild clones 16 times in addInputFiled.
        phoneInput = Instantiate(Resources.Load("Prefab/PhoneImgBg")) as GameObject;
        addInputFiled();
        // Stays disabled until 16 digits are in, so onClickStartRegister never runs with fewer
        // than the 8 characters its Substring calls need.
        startButton.enabled = false;
    }

    public void addInputFiled()
    {
        for (int i = 0; i < 16; i++)
        {
            GameObject addItem = SettingPassController.addChild(phoneInput, horizontalLayoutPhone);
            GameObjectPhone.Add(addItem);
        }
        // Gives the first cell the mimakuang_02 sprite, which this class uses to mark the cell
        // that will take the next digit.
        Image currImg = GameObjectPhone[0].transform.Find("PhoneImg").GetComponent<Image>();
        currImg.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// Clones o under parent with worldPositionStays false, then zeroes the local position and sets
    /// unit scale. Returns null without cloning if either argument is null.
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

    // Update is called once per frame
    void Update()
    {

    }

    private void setValuePhoneNumber(string numberStr)
    {
        // Once all 16 cells are filled, further digits are ignored before anything is appended,
        // which keeps strString at 16.
        if (currIndex > 15)
        {
            return;
        }
        //0改变输入值 1改变输入框背景 高亮
        Text nums = GameObjectPhone[currIndex].transform.Find("PhoneNum").GetComponent<Text>();
        nums.text = "*";
        // currIndex++ fetches the cell just filled and advances the cursor in the same step; the
        // filled cell gets mimakuang_01.
        Image redImg = GameObjectPhone[currIndex++].transform.Find("PhoneImg").GetComponent<Image>();
        redImg.sprite = Resources.Load("LoginRegistImg/mimakuang_01", typeof(Sprite)) as Sprite;

        // After the 16th digit currIndex is 16, past the last cell, so there is no next cell to
        // mark.
        if (currIndex < 16)
        {
            Image whiteImg = GameObjectPhone[currIndex].transform.Find("PhoneImg").GetComponent<Image>();
            whiteImg.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;
        }
        strString.Append(numberStr);
        print(strString.Length);
        // Only a full entry enables the button. For example, after the 15th digit Length is 15, so
        // the button keeps the denglu_01 sprite and stays disabled.
        if (strString.Length >= 16)
        {
            startButton.image.sprite = Resources.Load<Sprite>("NextButtonImg/denglu_02");
            startButton.enabled = true;
        }
        else
        {
            startButton.image.sprite = Resources.Load<Sprite>("NextButtonImg/denglu_01");
            startButton.enabled = false;
        }
    }

    /// <summary>
    /// Keypad entry point: 0 to 9 append that digit, -1 deletes, and any other index does nothing
    /// beyond playing the sound.
    /// </summary>
    public void onClickNumber(int index)
    {
        #region 播放声音
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        #endregion

        switch (index)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                string num = string.Format("{0}", index);
                setValuePhoneNumber(num);
                break;
            case -1:
                onClickDelete();
                break;
        }
    }

    public void onClickDelete()
    {
        #region 播放声音
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        #endregion


        if (currIndex < 0)
        {
            return;
        }
        // At the first cell there is nothing to step back over, so the same cell is cleared again.
        if (currIndex != 0)
        {
            currIndex--;
        }
        Text nums = GameObjectPhone[currIndex].transform.Find("PhoneNum").GetComponent<Text>();
        nums.text = string.Empty;
        Image whiteImg = GameObjectPhone[currIndex].transform.Find("PhoneImg").GetComponent<Image>();
        whiteImg.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;

        // The cell after the cleared one loses the cursor sprite. When the cleared cell is the
        // last one, index 15, there is no following cell.
        if (currIndex < 15)
        {
            Image redImg = GameObjectPhone[currIndex + 1].transform.Find("PhoneImg").GetComponent<Image>();
            redImg.sprite = Resources.Load("LoginRegistImg/mimakuang_01", typeof(Sprite)) as Sprite;
        }

        // Length equals currIndex before the decrement, so removing at the new currIndex drops the
        // last digit: with 3 digits, currIndex goes to 2 and Remove(2, 1) leaves 2. The string is
        // empty only when delete is pressed at cell 0.
        if (strString.Length > 0)
        {
            strString.Remove(currIndex, 1);
            print("strString------" + strString.Length);
        }

        // Recomputed here so that any delete from a full entry disables the button again.
        if (strString.Length >= 16)
        {
            startButton.image.sprite = Resources.Load<Sprite>("NextButtonImg/denglu_02");
            startButton.enabled = true;
        }
        else
        {
            startButton.image.sprite = Resources.Load<Sprite>("NextButtonImg/denglu_01");
            startButton.enabled = false;
        }
    }

    /*************注册按钮*************************/
    public void onClickStartRegister()
    {
        #region 播放声音
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        #endregion

        //发送注册请求

        passWord1 = strString.ToString().Substring(0, 8);
        // With exactly 16 digits the two halves do not overlap. For 1234567812345678 both halves
        // are 12345678, so they match and the request is posted; for 1234567812345679 they differ,
        // so the prompt opens instead.
        passWord2 = strString.ToString().Substring(strString.ToString().Length - 8);

        if (passWord1 == passWord2 && passWord1 != string.Empty && passWord1 != null)
        {
            print(phoneNumber + "*********phoneNumber**********");
            // This only starts the request; the result arrives later in OnMainContentReady.
            PostRquest(phoneNumber, passWord1, passWord2);
            PlayerPrefs.SetString("phoneNumber", phoneNumber);
        }
        else
        {
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("密码输入不一致，请重新输入");
        }
    }

    /// <summary>
    /// Posts the entry as JSON to user/ckin with a fixed realName, and passes OnMainContentReady to
    /// the coroutine that Request.IPostData returns.
    /// </summary>
    private void PostRquest(string mobile, string passWord1, string passWord2)
    {
        Request request = new Request();
        JsonData dataJson = new JsonData();
        dataJson["mobile"] = mobile;
        dataJson["password"] = passWord1;
        dataJson["realName"] = "乐乐";
        dataJson["confirmPassword"] = passWord2;
        string jsonString = dataJson.ToJson();
        StartCoroutine(request.IPostData("user/ckin", jsonString, OnMainContentReady));
    }

    private void OnMainContentReady(string jsonResult)
    {
        // A null reply is treated as a failed submission.
        if (jsonResult == null)
        {
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("提交失败，请稍后重试！");
        }
        else
        {
            BaseReusltModel itemResult = JsonUtility.FromJson<BaseReusltModel>(jsonResult);
            // Code 0 means success: the panel is hidden, its EasingDemoCol elapsed is reset to 0
            // and the login panel is shown. Any other code shows the server's message instead.
            if (itemResult.code == 0)
            {
                SettingPassWordBg.gameObject.SetActive(false);
                SettingPassWordBg.GetComponent<EasingDemoCol>().elapsed = 0;
                LoginBg.gameObject.SetActive(true);
            }
            else
            {
                showPromptDialog();
                PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(itemResult.message);
            }
        }
    }




    /***************关闭3*********/
    private void showPromptDialog()
    {
        // The dialog is created under SettingPassWordBg the first time it is needed; later calls
        // only reactivate it.
        if (PromptDialog == null)
        {
            PromptDialog = Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
            PromptDialog.transform.SetParent(SettingPassWordBg.transform, false);
            PromptDialog.transform.localPosition = Vector3.zero;
            PromptDialog.transform.localScale = Vector3.one;
        }
        PromptDialog.SetActive(true);
    }

    public void clickClose3()
    {
        #region 播放声音
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        #endregion

        SettingPassWordBg.GetComponent<EasingDemoCol>().elapsed = 0;
        SettingPassWordBg.gameObject.SetActive(false);
        RegisterBg.gameObject.SetActive(true);

        // The loop bound is re-read on every pass while each call removes one digit, so each loop
        // stops early. From 16 digits the first loop deletes 12 and leaves 4, the second leaves 1,
        // and the third leaves 0. For any length up to 16, the three loops together clear the
        // cells, the cursor and strString.
        for (int i = 0; i < 3 * strString.Length; i++)
        {
            onClickDelete();
        }
        for (int i = 0; i < 3 * strString.Length; i++)
        {
            onClickDelete();
        }
        for (int i = 0; i < 3 * strString.Length; i++)
        {
            onClickDelete();
        }
    }
}
