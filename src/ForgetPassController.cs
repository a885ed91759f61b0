/*
 * Drives a phone-number password-recovery panel built on a 17-box on-screen digit field: the first
 * 11 digits are the phone number and the last 6 are the verification code. Keypad input goes
 * through onClickNumber into setValuePhoneNumber or onClickDelete. Those keep currIndex, the box
 * sprites and strString in step, and they enable the code button at 11 digits and the next button
 * at 17. onClickCode checks the number, posts it to the server and starts a 30-second countdown,
 * and the server reply fills verCode. onClickNextButton compares the last 6 digits with verCode
 * and, on a match, hands the number to the password-setting panel and clears the field.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Assets.Scripts.Common.AudioFrame.Core;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.AudioFrame;

public class ForgetPassController : MonoBehaviour
{
    /// <summary>
    /// Created on first use by showPromptDialog and reused for every later prompt.
    /// </summary>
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
    public Button nextButton;
    public Button codeButton;
    public Text timeText;

    public Image SettingPassWordForgetBg;
    public Image ForgetPassWordBg;
    public Image LoginBg;
    /// <summary>
    /// A scene instance of the box prefab, loaded in Start, which addInputFiled clones 17 times.
    /// </summary>
    private GameObject phoneInput;
    public GameObject horizontalLayoutPhone;


    private List<string> phoneNumPass = new List<string>();
    /// <summary>
    /// The 17 boxes in left-to-right order; box i shows the i-th digit of strString.
    /// </summary>
    private List<GameObject> GameObjectPhone = new List<GameObject>();

    /// <summary>
    /// Index of the box the next digit goes into, from 0 to 17; in normal use it equals
    /// strString.Length, so 17 means every box is full.
    /// </summary>
    private int currIndex = 0;

    // 密码设置字符串
    private StringBuilder strString = new StringBuilder();

    /// <summary>
    /// Set only when a code is requested, so later edits to the first 11 digits do not change it.
    /// </summary>
    private string phoneNumber = string.Empty;
    /// <summary>
    /// The last 6 digits as read when the next button is pressed.
    /// </summary>
    private string code = string.Empty;
    //服务器返回的验证码
    private string verCode = string.Empty;

    void Start()
    {
        // The loaded prefab is instantiated so addInputFiled has an object to clone; the box list
        // must exist before any keypad call indexes it.
        phoneInput = Instantiate(Resources.Load("Prefab/PhoneImgBg")) as GameObject;
        addInputFiled();
        // Both buttons start locked because no digits are entered yet.
        codeButton.interactable = false;
        nextButton.enabled = false;
    }

    public void addInputFiled()
    {
        // 17 boxes: 11 for the phone number plus 6 for the code, matching the Substring calls in
        // onClickCode and onClickNextButton.
        for (int i = 0; i < 17; i++)
        {
            GameObject gameobject = addChild(phoneInput, horizontalLayoutPhone);
            GameObjectPhone.Add(gameobject);
        }
        // Box 0 gets mimakuang_02, the sprite that marks the box the next digit goes into.
        Image images = GameObjectPhone[0].transform.Find("PhoneImg").GetComponent<Image>();
        images.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// Returns null when either argument is null; otherwise the clone is parented without keeping
    /// its world position and placed at the parent's origin at unit scale.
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

    void Update()
    {
    }

    /// <summary>
    /// 输入数字,将数字转换字符串
    /// 将字符串添加到上一个list里面
    /// </summary>
    /// <param name="numberStr"></param>
    void setValuePhoneNumber(string numberStr)
    {
        // Once all 17 boxes are filled, further digits are ignored, so strString never grows past
        // 17.
        if (currIndex > 16)
        {
            return;
        }
        // 在当前输入框中显示输入内容
        Text text = GameObjectPhone[currIndex].transform.Find("PhoneNum").GetComponent<Text>();
        text.text = numberStr;

        // currIndex is advanced in this same statement, so the filled box gets mimakuang_01 and
        // the following box, if any, becomes the cursor box with mimakuang_02.
        Image images1 = GameObjectPhone[currIndex++].transform.Find("PhoneImg").GetComponent<Image>();
        images1.sprite = Resources.Load("LoginRegistImg/mimakuang_01", typeof(Sprite)) as Sprite;

        if (currIndex < 17)
        {
            Image images2 = GameObjectPhone[currIndex].transform.Find("PhoneImg").GetComponent<Image>();
            images2.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;
        }

        strString.Append(numberStr);

        // Example: after the 11th digit the length is 11 and the code button unlocks; deleting
        // back to 10 in onClickDelete locks it again.
        if (strString.Length >= 11)
        {
            codeButton.interactable = true;
        }
        else
        {
            codeButton.interactable = false;
        }

        //字符串达到17位的时候，下一步按钮可用
        if (strString.Length >= 17)
        {
            nextButton.image.sprite = Resources.Load<Sprite>("NextButtonImg/denglu_02");
            nextButton.enabled = true;
        }
        else
        {
            nextButton.image.sprite = Resources.Load<Sprite>("NextButtonImg/denglu_01");
            nextButton.enabled = false;
        }
        print("numberStr------" + numberStr);
        print("strString------" + strString);
    }

    /// <summary>
    /// 0-9按钮添加，点击按钮将内容添加到界面上
    /// </summary>
    /// <param name="index"></param>
    public void onClickNumber(int index)
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // Values 0 to 9 are appended as digits, -1 acts as delete, and any other value only plays
        // the click sound.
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
                string numberStr = string.Format("{0}", index);
                setValuePhoneNumber(numberStr);//将字符串添加到设置的字符串里面去
                break;
            case -1:
                onClickDelete();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 删除当前输入的当前内容，点击删除按钮
    /// </summary>
    public void onClickDelete()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        if (currIndex < 0)
        {
            return;
        }
        // currIndex is only decremented when it is non-zero, so it stops at 0; a delete at 0
        // clears box 0 and, with strString empty, removes nothing, so extra deletes do no harm.
        if (currIndex != 0)
        {
            currIndex--;
        }

        Text text = GameObjectPhone[currIndex].transform.Find("PhoneNum").GetComponent<Text>();
        text.text = string.Empty;

        //判断当前字符串所占字节数
        if (strString.Length > 0)
        {
            // currIndex is now the old length minus one, so this removes the last digit; for
            // example, with "138" entered, currIndex goes from 3 to 2 and the '8' is removed.
            strString.Remove(currIndex, 1);
            print("strString------" + strString);
        }

        // The emptied box becomes the cursor box again, and the box after it, which was the
        // cursor, gets mimakuang_01.
        Image images1 = GameObjectPhone[currIndex].transform.Find("PhoneImg").GetComponent<Image>();
        images1.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;

        if (currIndex < 16)
        {
            Image images2 = GameObjectPhone[currIndex + 1].transform.Find("PhoneImg").GetComponent<Image>();
            images2.sprite = Resources.Load("LoginRegistImg/mimakuang_01", typeof(Sprite)) as Sprite;
        }




        // The same thresholds as in setValuePhoneNumber are applied again, so dropping below 11 or
        // 17 digits locks the buttons.
        if (strString.Length >= 11)
        {
            codeButton.interactable = true;
        }
        else
        {
            codeButton.interactable = false;
        }

        if (strString.Length >= 17)
        {
            nextButton.image.sprite = Resources.Load<Sprite>("NextButtonImg/denglu_02");
            nextButton.enabled = true;
        }
        else
        {
            nextButton.image.sprite = Resources.Load<Sprite>("NextButtonImg/denglu_01");
            nextButton.enabled = false;
        }
    }

    /// <summary>
    /// 点击获取验证码---内容为手机号
    /// </summary>
    public void onClickCode()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // Requires at least 11 digits; the code button is only made interactable at that length.
        phoneNumber = strString.ToString().Substring(0, 11);
        // 之前的验证码属于之前的号码
        verCode = string.Empty;
        print("phoneNumber==========" + phoneNumber);
        // Example: "13812345678" matches as "13" plus nine digits, while a number starting "16"
        // fails; the optional leading 0 would need 12 characters, so with 11 it never matches
        // here.
        Regex reg = new Regex(@"^0{0,1}(13|14|15|17|18)[0-9]{9}$");
        if (!reg.IsMatch(phoneNumber))
        {
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("手机号格式不对，请重新输入！");
        }
        else
        {
            //发送验证码，并开始倒计时
            codeButton.interactable = false;
            // startTime re-locks the button every second, so no second request can start during
            // the countdown.
            PostRquest(phoneNumber);
            StartCoroutine(startTime());
        }
    }

    /// <summary>
    /// 点击下一步---内容为验证码
    /// </summary>
    public void onClickNextButton()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // The code is read from the end, so with all 17 digits entered it takes positions 11 to
        // 16.
        code = strString.ToString().Substring(strString.ToString().Length - 6);
        // 验证码只对发送时的手机号有效
        if (code == verCode && code != string.Empty && strString.ToString().Substring(0, 11) == phoneNumber)
        {
            // A match needs a non-empty code from the server, so nothing passes before a
            // successful send; the static field carries the number to SettingForgetController for
            // the next step.
            SettingForgetController.phoneNumber = phoneNumber;
            ForgetPassWordBg.gameObject.SetActive(false);
            // elapsed is set back to 0 each time this panel is closed, here and in clickClose4.
            ForgetPassWordBg.GetComponent<EasingDemoCol>().elapsed = 0f;
            SettingPassWordForgetBg.gameObject.SetActive(true);

            // The bound 3 * strString.Length is re-read on every pass while deletes shrink
            // strString: from 17 digits the three loops run 13, 3 and 1 times, and for any length
            // up to 17 they leave the field empty with currIndex at 0.
            for (int i = 0; i < 3 * (strString.Length); i++)
            {
                onClickDelete();
            }
            for (int i = 0; i < 3 * (strString.Length); i++)
            {
                onClickDelete();
            }
            for (int i = 0; i < 3 * (strString.Length); i++)
            {
                onClickDelete();
            }
        }
        else
        {
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("请输入正确的验证码");

        }
    }

    public IEnumerator startTime()
    {
        // The loop runs while TotalTime is 0 or more, so it waits through 31 one-second steps;
        // each step re-locks the button and shows the remaining seconds.
        int TotalTime = 30;
        while (TotalTime >= 0)
        {
            print(TotalTime);
            yield return new WaitForSeconds(1);
            //按钮变灰
            codeButton.interactable = false;
            TotalTime--;
            timeText.text = "重新发送(" + TotalTime + "s)";
            // When the count reaches 0, the button unlocks only if at least 11 digits are still
            // entered, and the label drops the seconds.
            if (TotalTime <= 0)
            {
                //按钮再点亮
                codeButton.interactable = strString.Length >= 11;
                timeText.text = "重新发送";
            }
        }
    }
    /// <summary>
    /// 发送验证码
    /// </summary>
    /// <param name="mobile"></param>
    private void PostRquest(string mobile)
    {
        // Sends {"mobile": mobile} to user/getCode; the reply arrives later in OnMainContentReady
        // through the Request coroutine.
        Request request = new Request();
        JsonData userInfo = new JsonData();
        userInfo["mobile"] = mobile;
        string Json_data = userInfo.ToJson();
        StartCoroutine(request.IPostData("user/getCode", Json_data, new Request.OnVrContentReady(this.OnMainContentReady)));
    }


    private void OnMainContentReady(string jsonResult)
    {
        // A null result is treated as a failed request: only a retry prompt is shown and verCode
        // stays empty.
        if (jsonResult == null)
        {
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("提交失败，请稍后重试！");
            return;
        }
        GetVerCodeResult model = JsonUtility.FromJson<GetVerCodeResult>(jsonResult);

        // On code 0 the server's data field becomes verCode, which onClickNextButton compares
        // against locally.
        if (model.code == 0)
        {
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("验证码发送成功！");
            verCode = model.data;
        }
        else
        {
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(model.message);
        }
    }

    private void showPromptDialog()
    {
        // The dialog is parented to ForgetPassWordBg at its origin, so it is visible only while
        // that panel is active.
        if (PromptDialog == null)
        {
            PromptDialog = Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
            PromptDialog.transform.SetParent(ForgetPassWordBg.transform, false);
            PromptDialog.transform.localPosition = Vector3.zero;
            PromptDialog.transform.localScale = Vector3.one;
        }

        PromptDialog.SetActive(true);
    }

    /// <summary>
    /// 返回---点击登录弹窗关闭
    /// </summary>
    public void clickClose4()
    {
        // Returns to the login panel and clears the field with the same three delete passes as
        // onClickNextButton, so a reopened panel starts at box 0.
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        ForgetPassWordBg.GetComponent<EasingDemoCol>().elapsed = 0f;
        ForgetPassWordBg.gameObject.SetActive(false);
        LoginBg.gameObject.SetActive(true);
        for (int i = 0; i < 3 * (strString.Length); i++)
        {
            onClickDelete();
        }
        for (int i = 0; i < 3 * (strString.Length); i++)
        {
            onClickDelete();
        }
        for (int i = 0; i < 3 * (strString.Length); i++)
        {
            onClickDelete();
        }
    }
}
