/*
 * Drives a twelve-digit redemption-code keypad. Start clones the slot tiles, and BtnKey routes
 * digits to setValuePhoneNumber and -1 to onClickDelete. Both of those keep currIndex, the slot
 * sprites and strString in step, and BtnCdKey is enabled only once all twelve digits are in.
 * BtnSubmit posts the code, and OnMainContentReady shows the reply in a lazily created prompt. On
 * success it updates the vip state or reloads the practice list, then ExSucceed hides the panels
 * two seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using Assets.Scripts.Common.AudioFrame.Core;
using Assets.Scripts.Common.AudioFrame;

public class CdKeyCol : MonoBehaviour {

	public GameObject number1;
	public GameObject number2;
	public GameObject number3;
	public GameObject number4;
	public GameObject number5;
	public GameObject number6;
	public GameObject number7;
	public GameObject number8;
	public GameObject number9;
	public GameObject number0;
	public GameObject delete;
	public GameObject BtnCancel;
	public Button BtnCdKey;
	public GameObject horizontalLayoutCdKey;


	private GameObject phoneInput;
	private List<GameObject> GameObjectPhone = new List<GameObject>();
	/// <summary>
	/// Index of the slot that takes the next digit, from 0 to 12, where 12 means every slot is
	/// filled.
	/// </summary>
	private int currIndex;
	/// <summary>
	/// Typed digits. Its length equals currIndex: each digit appends one character and advances,
	/// and each delete steps back and removes the character at the new index.
	/// </summary>
	private StringBuilder strString = new StringBuilder();

	public GameObject VIPPanel;
	public GameObject CdKeyPanel;
	public GameObject VIPMain;
	public GameObject PromptDialog;
	// Use this for initialization
	void Start () {
		// The prefab is only the template that the twelve slots below are cloned from.
		phoneInput = Resources.Load("Prefab/PhoneImgBg") as GameObject;
		for (int i = 0; i < 12; i++) {
			var gameObjectPhone = addChild(phoneInput, horizontalLayoutCdKey);
			GameObjectPhone.Add(gameObjectPhone);
		}

		// Slot 0 starts with mimakuang_02, the sprite the keypad puts on whichever slot takes the
		// next digit.
		Image imagePhone = GameObjectPhone [0].transform.Find("PhoneImg").GetComponent<Image>();
		imagePhone.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;
	}

	/// <summary>
	/// Returns null when the template or parent is null. SetParent with false keeps the clone's
	/// local values, which are then reset to the parent's origin at unit scale.
	/// </summary>
	public static GameObject addChild(GameObject o, GameObject parent)
	{

		if (o != null && parent != null)
		{
			var instance = GameObject.Instantiate(o);
			instance.transform.SetParent(parent.transform, false);
			instance.transform.localPosition = Vector3.zero;
			instance.transform.localScale = Vector3.one;
			return instance;
		}
		return null;
	}

	public void BtnCancleClick(){
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		CdKeyPanel.GetComponent<EasingDemoCol>().elapsed = 0;
		CdKeyPanel.SetActive(false);
		VIPPanel.SetActive(true);

	}
	public  void BtnSubmit(){
		BuyVipCol buyvipcol = VIPMain.transform.Find("VIPImg").GetComponent<BuyVipCol>();
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		Request req = new Request();
		LitJson.JsonData jsonData = new LitJson.JsonData();
		jsonData["userId"] = ConfigXY.UserID;
		jsonData["code"] = strString.ToString();
		jsonData["courseId"] = UserInfoManager.Instance.GetCourseId();
		// chapterId is sent only in chapter view, read from the "unitId" PlayerPrefs key.
		if(buyvipcol.isChapterView){
			jsonData["chapterId"]=PlayerPrefs.GetInt("unitId");
		}
		string json = jsonData.ToJson();
		// OnMainContentReady receives the response body, or null when the post yields none.
		StartCoroutine(req.IPostData("txOrder/or/exc", json, OnMainContentReady));
	}


	void OnMainContentReady(string jsonResult)
	{
		if (jsonResult == null)
		{
			showPromptDialog();
			PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("提交失败，请稍后重试！");
			return;
		}
		var baseModel=JsonUtility.FromJson<BaseReusltModel>(jsonResult);
		// Code 0 is success; any other code shows the server's message and leaves the panels open.
		if(baseModel.code==0){
			showPromptDialog();
			PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(baseModel.message);
			BuyVipCol buyvipcol = VIPMain.transform.Find("VIPImg").GetComponent<BuyVipCol>();
			// Redeeming membership also sets the stored vip flag and the profile badge. Both
			// branches reload the practice list; the home scene has none, so there it is skipped.
			if(!buyvipcol.isChapterView){
				UserInfoManager.Instance.updateLoaclUserInfo("vip","true");
				VIPMain.transform.parent.Find("UserInfo").Find("UserInfoBg(Clone)").GetComponent<UserInfoColtroller>().setVIP(true);
				Transform practiceScrollRect = VIPMain.transform.parent.Find("UserInfo").Find("PracticeScrollRect");
				if(practiceScrollRect != null) practiceScrollRect.GetComponent<PraticeScrollView>().PostRquest();
			}else{
				VIPMain.transform.parent.Find("UserInfo").Find("PracticeScrollRect").GetComponent<PraticeScrollView>().PostRquest();
			}
			// Invoke finds ExSucceed by name, so renaming that method stops the panels from
			// closing.
			Invoke("ExSucceed",2f);
		}else{
			showPromptDialog();
			PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(baseModel.message);
		}
	}

	/// <summary>
	/// 兑换成功
	/// </summary>
	public void ExSucceed(){

		CdKeyPanel.GetComponent<EasingDemoCol> ().elapsed = 0;
		CdKeyPanel.SetActive(false);
		VIPMain.SetActive(false);
	}

	public void BtnKey(int key){
		// -1 plays its sound in onClickDelete.
		if(key != -1) GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		// Only 0 to 9 and -1 act; any other key just plays the sound.
		switch (key) {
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
            string numberStr = string.Format("{0}", key);
            setValuePhoneNumber(numberStr);
			break;
		case -1:
			onClickDelete();
			break;
		}
	}

	//点击0-9的按键
	private void setValuePhoneNumber(string numberStr){
		// Once slot 11 is filled, currIndex is 12 and further digits are dropped.
		if(currIndex>11){
			return;
		}

		//对应0-9数字按钮
		Text inputText = GameObjectPhone[currIndex].transform.Find("PhoneNum").GetComponent<Text>();
		inputText.text = numberStr;

		Image imagePhone = GameObjectPhone [currIndex].transform.Find("PhoneImg").GetComponent<Image>();
		imagePhone.sprite = Resources.Load("LoginRegistImg/mimakuang_01", typeof(Sprite)) as Sprite;

		// Example: the twelfth digit fills slot 11 and currIndex becomes 12. No next slot is
		// highlighted, and the length of 12 turns BtnCdKey on with denglu_02.
		currIndex++;

		if(currIndex<12){
			Image imagePhoneTemp = GameObjectPhone [currIndex].transform.Find("PhoneImg").GetComponent<Image>();
			imagePhoneTemp.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;
		}
		strString.Append(numberStr);
		if(strString.Length>=12){
			BtnCdKey.image.sprite = Resources.Load<Sprite>("NextButtonImg/denglu_02");
			BtnCdKey.enabled = true;
		}else{
			BtnCdKey.image.sprite = Resources.Load<Sprite>("NextButtonImg/denglu_01");
			BtnCdKey.enabled = false;
		}
	}

	//点击按键删除数字。
	public void onClickDelete(){
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		if(currIndex<0){
			return;
		}

		// At 0 nothing steps back, so slot 0 is cleared again and the Remove below is skipped
		// because strString is empty.
		if(currIndex!=0){
			currIndex=currIndex-1;
		}
		//清空对应的输入框
		Text inputText = GameObjectPhone[currIndex].transform.Find("PhoneNum").GetComponent<Text>();
		inputText.text = string.Empty;

		Image imagePhone = GameObjectPhone [currIndex].transform.Find("PhoneImg").GetComponent<Image>();
		imagePhone.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;

		// The slot after the cleared one, which held the next-digit sprite, goes back to
		// mimakuang_01; slot 11 has no successor.
		if(currIndex<11){
			Image imagePhoneTemp2 = GameObjectPhone [currIndex+1].transform.Find("PhoneImg").GetComponent<Image>();
			imagePhoneTemp2.sprite = Resources.Load("LoginRegistImg/mimakuang_01", typeof(Sprite)) as Sprite;
		}

		if(strString.Length>0)
		{
			// Example: with 5 digits, currIndex goes from 5 to 4 and Remove(4,1) drops the last
			// digit.
			strString.Remove(currIndex,1);
			print("strString------"+strString);
		}

		// After a delete the length is at most 11, so the button ends disabled.
		if (strString.Length >= 12)
		{
			BtnCdKey.image.sprite = Resources.Load<Sprite>("NextButtonImg/denglu_02");
			BtnCdKey.enabled = true;
		}
		else
		{
			BtnCdKey.image.sprite = Resources.Load<Sprite>("NextButtonImg/denglu_01");
			BtnCdKey.enabled = false;
		}
	}

	/// <summary>
	/// Uses the inspector's PromptDialog if set. Otherwise it clones the prefab once under
	/// VIPMain's parent and reuses it on later calls.
	/// </summary>
	private  void showPromptDialog(){
		if(PromptDialog == null){
			PromptDialog= Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
			PromptDialog.transform.SetParent(VIPMain.transform.parent,false);
			PromptDialog.transform.localPosition = Vector3.zero;
			PromptDialog.transform.localScale = Vector3.one;
		}
		PromptDialog.SetActive (true);
	}

}
