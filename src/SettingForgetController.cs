/*
 * Handles the new-password step of a password-reset flow. Input comes from a digit keypad and goes
 * into a row of 16 masked boxes: the first 8 digits are the password and the last 8 its repeat.
 * Each digit masks the current box, moves the highlight to the next box and appends to strString.
 * The next button is enabled only while 16 digits are present. onClickStartForget compares the two
 * halves and, if they match, posts the password with the static phoneNumber to "user/update/pwd".
 * It then clears the input through repeated onClickDelete calls. currIndex, strString and
 * GameObjectPhone together hold the cursor, the digits and the boxes.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class SettingForgetController : MonoBehaviour {
    private GameObject PromptDialog;
    private List<string> phoneNumPass = new List<string>();
    /// <summary>
    /// The 16 box instances in left-to-right order; currIndex indexes into this list.
    /// </summary>
    private List<GameObject> GameObjectPhone = new List<GameObject>();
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
    /// <summary>
    /// Digits in typing order. Its length equals currIndex from 0 to 16, because every append moves
    /// the cursor forward and every removal moves it back.
    /// </summary>
    private StringBuilder strString = new StringBuilder();
    private GameObject phoneInput;
    private string passWord1 = string.Empty;
    private string passWord2 = string.Empty;
    public GameObject horizontalLayoutPhone;
    /// <summary>
    /// Position of the box for the next digit: 0 means the row is empty and 16 means every box is
    /// filled.
    /// </summary>
    private int currIndex;
     /// <summary>
     /// Read in onClickStartForget; this class never assigns it.
     /// </summary>
     public static string phoneNumber;
    // Use this for initialization
    void Start () {
        // One instance serves as the template that addChild clones for each box.
        phoneInput = Instantiate(Resources.Load("Prefab/PhoneImgBg")) as GameObject;
        addInputFiled();
        // Disabled until 16 digits are entered.
        startButton.enabled = false;
    }
    /// <summary>
    /// 添加手机号输入框
    /// </summary>
    public void addInputFiled()
    {
        // Sixteen boxes give eight for the password and eight for its confirmation.
        for (int i = 0; i < 16; i++)
        {
            GameObject phonePass = addChild(phoneInput, horizontalLayoutPhone);
            GameObjectPhone.Add(phonePass);
        }

        Image phoneImg = GameObjectPhone[0].transform.Find("PhoneImg").GetComponent<Image>();
        // The highlighted sprite mimakuang_02 marks the box that takes the next digit; filled
        // boxes use mimakuang_01.
        phoneImg.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;
        

    }
    /// <summary>
    /// 添加预设体
    /// </summary>
    /// <param name="o">预设体</param>
    /// <param name="parent">父Gameobject</param>
    /// <returns></returns>
    public  static GameObject  addChild(GameObject o, GameObject parent)
    {
        // Returns null instead of instantiating when either argument is missing.
        if (o == null || parent == null)
        {
            return null;
        }
        // SetParent with false keeps the clone's local layout, and position and scale are then
        // reset so each box lines up in the layout group.
        GameObject obj = GameObject.Instantiate(o);
        //设置父对象  SetParent(要绑定的父容器, 是否描述世界坐标)  重置对象的位置  缩放
        obj.transform.SetParent(parent.transform, false);

        obj.transform.localPosition = Vector3.zero;

        obj.transform.localScale = Vector3.one;

        return obj;
    }
    // Update is called once per frame
    void Update () {
		
	}
	//点击数字键盘设置展示输入手机号图片
    private  void setValuePhoneNumber(string numberStr)
    {
        // A seventeenth digit is ignored and not appended.
        if (currIndex > 15)
        {
            return;
        }
        //上一个对象
        Text beforeText = GameObjectPhone[currIndex].transform.Find("PhoneNum").GetComponent<Text>();
        beforeText.text = "*";
        // The post-increment dims the box just filled and then moves the cursor, so the next box
        // is highlighted while any box is left.
        Image beforeImg = GameObjectPhone[currIndex++].transform.Find("PhoneImg").GetComponent<Image>();
        beforeImg.sprite = Resources.Load("LoginRegistImg/mimakuang_01", typeof(Sprite)) as Sprite;

        if (currIndex < 16)
        {
            //当前对象
            Image img = GameObjectPhone[currIndex].transform.Find("PhoneImg").GetComponent<Image>();
            img.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;

        }
        strString.Append(numberStr);
        print(strString.Length);
        // For example, the 16th digit makes the length 16 and enables the button with denglu_02;
        // any shorter length shows denglu_01 and disables it.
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
  
    //点击数字键盘
    public void onClickNumber(int index)
    {
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);

        switch (index)
        {
            // Case 0 has no body of its own, so it falls through to the same digit handling as 1
            // to 9.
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
                //输入的密码在这赋值
                string stringPhoneNumber = string.Format("{0}", index);
              
                setValuePhoneNumber(stringPhoneNumber);
        
                break;
            // The keypad sends -1 for its delete key.
            case -1:
                onClickDelete();
                break;
        }
    }
	//点击删除
    public void onClickDelete()
    {
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);

        if (currIndex < 0)
        {
            return;
        }
        // At index 0 the cursor stays put, so deleting on an empty row only resets the first box.
        if (currIndex != 0)
        {
            currIndex--;
        }

        //将当前数字的位置选中为第一个输入框
        Text beforeText = GameObjectPhone[currIndex].transform.Find("PhoneNum").GetComponent<Text>();
        beforeText.text = string.Empty;
        Image beforeImg = GameObjectPhone[currIndex].transform.Find("PhoneImg").GetComponent<Image>();
        beforeImg.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;
        // Removes the highlight from the box after the new cursor; at index 15 there is no such
        // box.
        if (currIndex < 15)
        {
            Image img = GameObjectPhone[currIndex + 1].transform.Find("PhoneImg").GetComponent<Image>();
            img.sprite = Resources.Load("LoginRegistImg/mimakuang_01", typeof(Sprite)) as Sprite;
        }

        if (strString.Length > 0)
        {
            // The length equalled the cursor before it moved back, so this removes the last digit.
            // For example, with 5 digits currIndex goes from 5 to 4 and index 4 is removed.
            strString.Remove(currIndex, 1);
            print("strString------" + strString.Length);


        }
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
	//点击下一步
    public void onClickStartForget()
    {
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);

        // With 16 digits these are the two halves. For example, 1234567812345678 gives 12345678
        // for both.
        passWord1 = strString.ToString().Substring(0, 8);
        passWord2 = strString.ToString().Substring(strString.ToString().Length - 8);
        // Only matching halves are sent. Otherwise the dialog asks the user to enter them again.
        if (passWord1 == passWord2 && passWord1 != string.Empty && passWord1 != null)
        {
            print(phoneNumber+ "*********phoneNumber**********");
            PostRquest(phoneNumber, passWord1);

        }else
        {
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("密码输入不一致，请重新输入");
        }

        // The bound is re-read after every delete as strString shrinks. With 16 digits the first
        // loop stops after 12 deletes, the second after 3 and the third after 1. That empties the
        // row and sets currIndex back to 0.
        for (int i = 0; i < 3*strString.Length; i++)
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

    private void PostRquest(string mobile,string passWord1)
    {
        Request request = new Request();
        LitJson.JsonData json = new LitJson.JsonData();
        json["mobile"] = mobile;
        json["password"] = passWord1;


        string data1 = json.ToJson();
        // The reply arrives later, in OnMainContentReady, after the input has already been
        // cleared.
        StartCoroutine(request.IPostData("user/update/pwd", data1, OnMainContentReady));
    }
    private void OnMainContentReady(string jsonResult)
    {
        if (jsonResult != null)
        {
            BaseReusltModel data = JsonUtility.FromJson<BaseReusltModel>(jsonResult);
            if (data.code ==0)
            {
                // On success the reset screen closes and the login screen opens.
                SettingPassWordForgetBg.gameObject.SetActive(false);
                SettingPassWordForgetBg.GetComponent<EasingDemoCol>().elapsed = 0f;
                LoginBg.gameObject.SetActive(true);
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
    private void showPromptDialog()
    {
        if (PromptDialog == null)
        {
            PromptDialog = Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
            // Parented under the reset screen so the dialog appears over it.
            PromptDialog.transform.SetParent(SettingPassWordForgetBg.transform, false);
            PromptDialog.transform.localPosition = Vector3.zero;
            PromptDialog.transform.localScale = Vector3.one;
        }
        PromptDialog.SetActive(true);
    }
    //修改密码返回
    public void clickClose5()
    {
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        SettingPassWordForgetBg.GetComponent<EasingDemoCol>().elapsed = 0f;
        SettingPassWordForgetBg.gameObject.SetActive(false);
        // Going back shows the forget-password screen again and clears the typed digits with the
        // same three delete loops.
        ForgetPassWordBg.gameObject.SetActive(true);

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
