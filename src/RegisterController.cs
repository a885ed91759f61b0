/*
 * Drives a registration panel where an on-screen keypad fills a row of 17 digit slots: the first
 * 11 form the phone number and the last 6 the verification code. Keypad input goes through
 * onClickNumber and onClickDelete, which keep the slot row, the shared StringBuilder and the
 * cursor index in step. The code and next buttons are enabled from the typed length. Requesting a
 * code posts the number and starts a 30-second countdown, and the callback stores the returned
 * code. Confirming compares the typed code with it and moves to the password panel, and confirming
 * or closing clears every slot.
 */
using Assets.Scripts.Common.AudioFrame.Core;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class RegisterController : MonoBehaviour
{

    private GameObject PromptDialog;

    #region 数字UI图片  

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

    #endregion

    #region 按钮  

    public Button nextButton;
    public Button codeButton;

    public Text timeText;

    #endregion

    public Image SettingPassWordBg;

    public Image RegisterBg;
    public Image LoginBg;

    // 当前物体，自动添加预输入框和该物体  
    private int currIndex = 0;
    /// <summary>
    /// Template for one slot, loaded and instantiated in Start; each of the 17 slots is a copy of
    /// it.
    /// </summary>
    GameObject phoneInput;
    public GameObject horizontalLayoutPhone;

    private List<string> phoneNumPass = new List<string>();
    private List<GameObject> GameObjectPhone = new List<GameObject>();

    /// <summary>
    /// Typed digits in order; edits keep its length equal to currIndex, so currIndex is both the
    /// cursor and the count.
    /// </summary>
    private StringBuilder strString = new StringBuilder();
    /// <summary>
    /// Number the last code was requested for; the next button checks that the first 11 digits
    /// still match it.
    /// </summary>
    private string phoneNumber = string.Empty;
    private string codeStr = string.Empty;

    private string verCode = string.Empty;//验证码获取到
    void Start()
    {
        // Must run before addInputFiled, which copies this object into every slot.
        phoneInput = Instantiate(Resources.Load("Prefab/PhoneImgBg")) as GameObject;
        addInputFiled();
        codeButton.interactable = false;
        nextButton.enabled = false;
    }

    public void addInputFiled()
    {
        // 17 slots = 11 phone digits + 6 code digits; the later checks for 11 and 17 rely on this
        // split.
        for (int i = 0; i < 17; i++)
        {
            GameObject go = addChild(phoneInput, horizontalLayoutPhone);
            GameObjectPhone.Add(go);
        }
       
        // Sprite mimakuang_02 marks the slot that takes the next digit, and mimakuang_01 marks the
        // others.
        Image bgimg = GameObjectPhone[0].transform.Find("PhoneImg").GetComponent<Image>();
        bgimg.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;
    }

    //添加输入框
    public static GameObject addChild(GameObject o, GameObject parent)
    {
        if (o == null || parent == null)
            return null;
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

    #region 数字键盘输入

    private void setValuePhoneNumber(string numberStr)
    {
        // Once all 17 slots (indexes 0..16) are filled, further digits are ignored.
        if (currIndex > 16)
        {
            return;
        }
        Text numText = GameObjectPhone[currIndex].transform.Find("PhoneNum").GetComponent<Text>();

        numText.text = numberStr;

        // The post-increment moves the cursor after this slot gets the unfocused sprite, so the
        // next slot can take the focus sprite.
        Image bgimg = GameObjectPhone[currIndex++].transform.Find("PhoneImg").GetComponent<Image>();
        bgimg.sprite = Resources.Load("LoginRegistImg/mimakuang_01", typeof(Sprite)) as Sprite;

        if (currIndex < 17)
        {
            Image bgimg2 = GameObjectPhone[currIndex].transform.Find("PhoneImg").GetComponent<Image>();
            bgimg2.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;
        }
       

        strString.Append(numberStr);
        // 11 digits make a full phone number, so a code can be requested.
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
        print("numberStr------" + numberStr);
        print("strString------" + strString);
    }

    /// <summary>
    /// Keypad buttons pass 0..9 for digits and -1 for delete; any other value only plays the click
    /// sound.
    /// </summary>
    public void onClickNumber(int index)
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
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
                setValuePhoneNumber(numberStr);
                break;
            case -1:
                //delete
                onClickDelete();
                break;
        }
    }

    //按下删除按钮
    public void onClickDelete()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        if (currIndex < 0)
        {
            return;

        }
        else if (currIndex>0)
        {
            // The cursor stays at 0 on the first slot, so deleting with nothing typed only clears
            // that slot's text.
            currIndex = currIndex - 1;
        }
        Text numtext2 = GameObjectPhone[currIndex].transform.Find("PhoneNum").GetComponent<Text>();
        numtext2.text = string.Empty;
        if (strString.Length>0)
        {
            // Example: with "138" and currIndex 3, the cursor moves to 2 and index 2 is removed,
            // leaving "13".
            strString.Remove(currIndex, 1);
            print("strString------" + strString);
        }

        Image bgimg2 = GameObjectPhone[currIndex].transform.Find("PhoneImg").GetComponent<Image>();
        bgimg2.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;


        // The slot after the cursor lost the focus sprite, except when the cursor is on the last
        // slot, index 16.
        if (currIndex < 16)
        {
            Image bgimg3 = GameObjectPhone[currIndex + 1].transform.Find("PhoneImg").GetComponent<Image>();
            bgimg3.sprite = Resources.Load("LoginRegistImg/mimakuang_01", typeof(Sprite)) as Sprite;
        }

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

    #endregion

    #region 按下获取验证码
    public void onClickCode()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        // The button is only interactable at 11 or more digits, so this Substring has enough
        // characters.
        phoneNumber = strString.ToString().Substring(0, 11);
        // 之前的验证码属于之前的号码
        verCode = string.Empty;

        // On exactly 11 characters the optional leading 0 cannot fit, so the number must be a
        // listed two-digit prefix plus 9 digits, e.g. "13812345678".
        Regex regex = new Regex(@"^0{0,1}(13|14|15|17|18)[0-9]{9}$");

        if (!regex.IsMatch(phoneNumber))
        {
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("手机号格式不对，请重新输入！");
        }
        else
        {
            // Disabled here and held off by startTime until the countdown ends.
            codeButton.interactable = false;
            PostRquest(phoneNumber);
            StartCoroutine(startTime());
        }
    }
    #endregion

    #region 按下确定按钮
    public void onClickNextButton()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        // The next button is only enabled at 17 digits, so these are always slots 11..16.
        codeStr = strString.ToString().Substring(strString.ToString().Length - 6);//验证码

        // 验证码只对发送时的手机号有效
        if (codeStr == verCode && strString.ToString().Substring(0, 11) == phoneNumber)
        {
            // Hands the checked number to the password panel through a static field.
            SettingPassController.phoneNumber = phoneNumber;
            RegisterBg.gameObject.SetActive(false);
            RegisterBg.GetComponent<EasingDemoCol>().elapsed = 0.0f;

            SettingPassWordBg.gameObject.SetActive(true);

            //为了退格刚注册页面
            for (int i = 0; i < 3 * strString.Length; i++)
            {
                // The bound is re-read after each delete as the length shrinks: from 17 digits
                // this loop stops after 13 deletes (i = 13 ≥ 3 × 4).
                onClickDelete();
            }
            // From the 4 digits left, this loop stops after 3 deletes (3 ≥ 3 × 1).
            for (int i = 0; i < 3 * strString.Length; i++)
            {
                onClickDelete();
            }
            // One delete removes the last digit, so together the three loops empty all 17 slots
            // and return the cursor to 0.
            for (int i = 0; i < 3 * strString.Length; i++)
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
    #endregion

    public IEnumerator startTime()
    {
        int TotalTime = 30; //倒计时的最大时间  
        while (TotalTime >= 0)
        {
            print(TotalTime); //输出倒计时时间  
            yield return new WaitForSeconds(1.0f);//倒计时速度为1秒  
            // Re-disables each second because typing a digit sets interactable from the length
            // alone.
            codeButton.interactable = false;
            TotalTime -= 1;
            timeText.text = "重新发送(" + TotalTime + "s)";
            // The loop runs 31 times: the pass that reaches 0 restores the button, and the last
            // pass takes TotalTime to -1 and restores the button and label again before exiting.
            if (TotalTime <= 0)
            {
                codeButton.interactable = strString.Length >= 11;
                timeText.text = "重新发送";
            }
        }
    }

    #region 获取验证码
    private void PostRquest(string mobile)
    {
        Request request = new Request();
        //组成post数据  
        JsonData data = new JsonData();
        // The request body is {"mobile": "<number>"}.
        data["mobile"] = mobile;

        string postData = data.ToJson();

        //发送请求  
        StartCoroutine(request.IPostData("user/getCode", postData, OnMainContentReady));
    }

    /// <summary>
    /// Callback for the getCode request; a null result is handled as a failed request.
    /// </summary>
    private void OnMainContentReady(string jsonResult)
    {
        if (jsonResult == null)
        {
          
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("提交失败，请稍后重试！");
        }
        else
        {
            //反序列号，解析数据  
            GetVerCodeResult verCodeResult = JsonUtility.FromJson<GetVerCodeResult>(jsonResult);
            // A code of 0 means success, and any other code shows the message from the response.
            if (verCodeResult.code == 0)
            {
                showPromptDialog();
                PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("验证码发送成功！");
                // The code from the response is kept for the comparison in onClickNextButton.
                verCode = verCodeResult.data;
            }
            else
            {
                showPromptDialog();
                PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(verCodeResult.message);
            }
        }
    }
    #endregion

    private void showPromptDialog()
    {
        // Created once under RegisterBg and reused by every later prompt.
        if (PromptDialog == null)
        {
            PromptDialog = Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
            PromptDialog.transform.SetParent(RegisterBg.transform, false);
            PromptDialog.transform.localPosition = Vector3.zero;
            PromptDialog.transform.localScale = Vector3.one;
        }
        PromptDialog.SetActive(true);
    }

   

    public void clickClose2()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        // Resets the panel's easing timer, as the next button does when it hides this panel.
        RegisterBg.GetComponent<EasingDemoCol>().elapsed = 0.0f;
        RegisterBg.gameObject.SetActive(false);
        LoginBg.gameObject.SetActive(true);
    

        //为了退格刚注册页面
        for (int i = 0; i < 3 * strString.Length; i++)
        {
            // These three loops clear the slots in the same way as onClickNextButton, so the panel
            // is empty when it is opened again.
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
