/*
 * Runs the login screen, where an on-screen keypad fills nineteen input boxes cloned from one
 * prefab. The first eleven digits are shown as the phone number and the last eight are masked as
 * the password. strString holds the typed digits and currIndex the next box, and
 * setValuePhoneNumber and onClickDelete move the two together. Phone login and third-party login
 * both post to the same endpoint, so every reply reaches OnMainContentReady. That handler stores
 * the user and then opens the grade window or loads the home scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Text;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic; 
using LitJson;
using cn.sharesdk.unity3d;
using Assets.Scripts.Common.AudioFrame.Core;
using Assets.Scripts.Common.AudioFrame;
public class RecordNumber : MonoBehaviour {

	private ShareSDK shareSdk;
	public GameObject LoginBg;			//登陆界面
	public GameObject RegisterBg;		//注册界面
	public GameObject ForgetPassWordBg;	//忘记密码界面
	private GameObject PromptDialog;	//提示弹出框
	private QQPlatFormModel  qqPlatformModel;//QQ
	private WechatPlatFormModel weChatPlatformModel;//微信

	private List<string> phoneNumPass = new List<string>();	
	/// <summary>
	/// One entry per input box, index 0 to 18, in creation order.
	/// </summary>
	private List<GameObject> GameObjectPhone = new List<GameObject>();
	/// <summary>
	/// Digits typed so far; its length is kept equal to currIndex.
	/// </summary>
	private StringBuilder strString = new StringBuilder();
	private string phoneNumber = string.Empty;
	private string passWord = string.Empty;
	public Image number1;//1个数字
	public Image number2;//2个数字
	public Image number3;//3个数字
	public Image number4;//4个数字
	public Image number5;//5个数字
	public Image number6;//6个数字
	public Image number7;//7个数字
	public Image number8;//8个数字
	public Image number9;//9个数字
	public Image number0;//0个数字
	public Image delete;//删除
	public Button loginButton;//登陆

	/// <summary>
	/// Index of the next box to fill, from 0 to 19; 19 means every box is full.
	/// </summary>
	private int currIndex;

	/// <summary>
	/// Template prefab loaded in Start and cloned for every box.
	/// </summary>
	private GameObject phoneInput;	//逻辑数字表
	public GameObject horizontalLayoutPhone;		//手机号码输入框
	private GameObject GradeSetting;			//年级性别窗口

	// Use this for initialization
	void Start () {
		shareSdk = GetComponent<ShareSDK> ();
		// Wires the authorization and user-info callbacks that OnBtnWeChatClick and OnBtnQQClick
		// rely on.
		shareSdk.authHandler = OnAuthResultHandler;
		shareSdk.showUserHandler = OnGetUserInfoResultHandler;
		phoneInput = Instantiate (Resources.Load ("Prefab/PhoneImgBg"))as GameObject;
		addInputFiled ();
		// Login stays disabled until all nineteen digits are entered.
		loginButton.enabled = false;
	}


	public void addInputFiled(){
		// 19 boxes: 11 for the phone number and 8 for the password, matching the split in
		// onClickLogin.
		for (int i = 0; i < 19; i++) {
			GameObject childObj = addChild(phoneInput,horizontalLayoutPhone);
			GameObjectPhone.Add(childObj);
		}
		
		// Box 0 gets the sprite that setValuePhoneNumber later moves on to the next box to fill.
		Image image = GameObjectPhone[0].transform.Find("PhoneImg").GetComponent<Image>();
		image.sprite = Resources.Load("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite ;
		
	}
public static GameObject  addChild(GameObject o , GameObject parent) {
		if (o == null || parent == null) {
			return null;
		}
		GameObject obj = Instantiate(o);
		//设置父物体
		obj.transform.SetParent (parent.transform, false);
		//设置本地坐标
		obj.transform.localPosition = Vector3.zero;
		//设置本地缩放
		obj.transform.localScale = Vector3.one;
		return obj;

	}
	//设置手机号码
	private void setValuePhoneNumber(string numberStr){
		// Input is ignored once all boxes are full.
		if (currIndex > 18) {
			return;
		}

		Text text = GameObjectPhone [currIndex].transform.Find ("PhoneNum").GetComponent<Text> ();
		text.text = numberStr;
		// Boxes 11 to 18 belong to the password, so they show an asterisk while the real digit
		// still goes into strString.
		if (currIndex > 10) {
			text.text="*";
		}
		// currIndex advances here. The filled box gets one sprite and the new current box, if
		// there is one, gets the other.
		Image image = GameObjectPhone [currIndex++].transform.Find ("PhoneImg").GetComponent<Image> ();
		image.sprite = Resources.Load ("LoginRegistImg/mimakuang_01", typeof(Sprite)) as Sprite;

		if (currIndex < 19) {
			Image image1 = GameObjectPhone [currIndex].transform.Find ("PhoneImg").GetComponent<Image> ();
			image1.sprite = Resources.Load ("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;
		}

		strString.Append (numberStr);

		// Login is enabled only at 19 digits; with 18 typed it stays disabled.
		if (strString.Length >= 19) {
			loginButton.image.sprite = Resources.Load<Sprite> ("NextButtonImg/denglu_02");
			loginButton.enabled = true;
		} else {
			loginButton.image.sprite = Resources.Load<Sprite> ("NextButtonImg/denglu_01");
			loginButton.enabled = false;
		}
	}
	//获取三个框中的所有的手机号码
	private void getPhoneNumber(){
		for (int i = 0; i < GameObjectPhone.Count; i++) {
			Text text = GameObjectPhone [currIndex].transform.Find ("PhoneNum").GetComponent<Text> ();
			phoneNumber = text.text;
			print ("phoneNumber===="+phoneNumber);
		}
		phoneNumPass.Add (phoneNumber);
	}
	//点击数字
	public void onClickNumber(int index){
		GameObject.Find ("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
	// 0 to 9 are digits and -1 is delete; any other index only plays the sound.
	switch (index) {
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
			string numberText = string.Format ("{0}", index);
		
			setValuePhoneNumber (numberText);
			break;
		case -1:
			onClickDelete ();
			break;
		}
	}

	//删除
	public void onClickDelete(){
		GameObject.Find ("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		if (currIndex < 0) {
			return;
		}
		// At index 0 the index stays put and box 0 is just cleared again.
		if (currIndex != 0) {
			currIndex--;
		}

		Text text = GameObjectPhone [currIndex].transform.Find ("PhoneNum").GetComponent<Text> ();
		text.text = string.Empty;
		Image image = GameObjectPhone [currIndex].transform.Find ("PhoneImg").GetComponent<Image> ();
		image.sprite = Resources.Load ("LoginRegistImg/mimakuang_02", typeof(Sprite)) as Sprite;
		if (currIndex < 18) {
			Image image1 = GameObjectPhone[currIndex+1].transform.Find ("PhoneImg").GetComponent<Image> ();
			image1.sprite = Resources.Load ("LoginRegistImg/mimakuang_01", typeof(Sprite)) as Sprite;
		}

		// Removes the digit at the new currIndex, which is the last one typed, so strString stays
		// aligned with the boxes. Nothing is removed when it is already empty.
		if (strString.Length > 0) {
			strString.Remove (currIndex,1);
			print ("strString------"+strString.Length);
		}
		
		// Recomputed after each deletion, so removing one of 19 digits disables login again.
		if (strString.Length >= 19) {
			loginButton.image.sprite = Resources.Load<Sprite> ("NextButtonImg/denglu_02");
			loginButton.enabled = true;
		} else {
			loginButton.image.sprite = Resources.Load<Sprite> ("NextButtonImg/denglu_01");
			loginButton.enabled = false;
		}
	}


	#region 按钮的点击事件 

	//点击登陆按钮
	public void onClickLogin(){
		GameObject.Find ("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		// With all 19 digits, characters 0 to 10 form the phone number and the last 8 form the
		// password. Substring throws if fewer than 11 are present.
		phoneNumber = strString.ToString ().Substring (0, 11);
		passWord = strString.ToString ().Substring (strString.ToString().Length-8);
		PostPhoneRquest (phoneNumber, passWord);

	}
	//点击微信按钮
	public void OnBtnWeChatClick() {
		GameObject.Find ("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		shareSdk.Authorize(PlatformType.WeChat);
	}

	//点击qq按钮
	public void OnBtnQQClick() {
		GameObject.Find ("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		shareSdk.Authorize(PlatformType.QQ);
	}

	#endregion

	//POST请求
	private void PostPhoneRquest(string mobile , string passWord) {
		Request request = new Request ();
		JsonData jsd = new JsonData ();
		jsd ["mobile"] = mobile;
		jsd ["password"] = passWord;
		// userType 0 marks a phone login; the third-party requests send 1 and 2.
		jsd ["userType"] = 0;
		
		string jsonStr = jsd.ToJson ();
		StartCoroutine (request.IPostData ("user/login", jsonStr, new Request.OnVrContentReady(OnMainContentReady)));
	}

	//POST请求第三方登陆
	private void PostThirdLoginRquest(string jsonStr) {
		Request request = new Request ();
		// The caller builds the whole JSON body; the reply goes to the same handler as phone
		// login.
		StartCoroutine (request.IPostData ("user/login", jsonStr, new Request.OnVrContentReady(OnMainContentReady)));
	}

	//获取时间戳
	public static long GetTimeStamp(bool bflag = true)
	{
		// Time since the Unix epoch in UTC, in whole seconds by default or milliseconds when bflag
		// is false. Convert.ToInt64 rounds rather than truncates.
		TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
		long ret;
		if(bflag)
			ret = Convert.ToInt64(ts.TotalSeconds);
		else
			ret = Convert.ToInt64(ts.TotalMilliseconds);
		return ret;
	}

	//处理请求返回的数据
	private void OnMainContentReady(string jsonResult){
		Debug.Log ("jsonResult" + jsonResult);
		// A null reply means the request failed, and only the dialog is shown.
		if(jsonResult == null) {
			showPromptDialog ();
			PromptDialog.GetComponent<PromptDialogCol> ().SetDialogText ("提交失败，请稍后重试！");
		} else {
			LoginResult _model = JsonUtility.FromJson<LoginResult> (jsonResult);
			
			if (_model.code == 0) {

				//保存UserID 
				ConfigXY.UserID = _model.data.id.ToString();


				//缓存各个星球等级状态
				string result = "[";
				// Builds array text, e.g. lvs {2,0,5} gives "[2,0,5]" and an empty list gives
				// "[]".
				foreach (int i in _model.lvs) {
					result += i.ToString ()+",";
				}

				// Drops the trailing comma the loop leaves behind.
				if (result.EndsWith (",")) {
					result = result.Substring (0, result.Length - 1);
				}
				result += "]";
				 
				PlayerPrefs.SetString(ConfigXY.USER_LVS ,result);

				UserInfoManager.Instance.saveUserData (_model.data);
				// A user with no grade must pick one first; everyone else goes straight to the
				// home scene.
				if (_model.data.grade == null  || _model.data.grade.Equals(string.Empty)) {
					OpenSetGrade();
				} else {
					SceneManager.LoadScene ("HomeScene");
				}
			} else {
				showPromptDialog ();
				PromptDialog.GetComponent<PromptDialogCol> ().SetDialogText (_model.message);
			}
		}
	}

	// 年级界面弹出
	public void OpenSetGrade(){
		// Created once and reused; it is parented three levels above LoginBg, so it sits outside
		// the login panel.
		if (GradeSetting == null) {
			GradeSetting = Instantiate (Resources.Load ("Prefab/SelectGradeWindow"))as GameObject;
			
			GradeSetting.transform.SetParent (LoginBg.transform.parent.parent.parent, false);
			GradeSetting.transform.localPosition = Vector3.zero;
			GradeSetting.transform.localScale = Vector3.one;
			// isFrist is set only when the window is first created.
			GradeSetting.transform.Find("SelectGradeGameManager").GetComponent<SelectGradeController>().isFrist = true;
		}
		GameObject.Find ("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		GradeSetting.SetActive (true);
	}

	#region 提示弹出框出现
	/// <summary>
	/// Created lazily once, parented to LoginBg and reused for every later message.
	/// </summary>
	private void showPromptDialog(){
		if (PromptDialog == null) {
			PromptDialog = Instantiate (Resources.Load ("Prefab/PromptDialog"))as GameObject;
			PromptDialog.transform.SetParent (LoginBg.transform, false);
			PromptDialog.transform.localPosition = Vector3.zero;
			PromptDialog.transform.localScale = Vector3.one;
		}
		PromptDialog.SetActive (true);

	}
	#endregion

	#region 三个界面返回
	//取消登录页面
	public void CanelLogin(){
		GameObject.Find ("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		LoginBg.GetComponent<EasingDemoCol> ().elapsed = 0f;
		LoginBg.transform.parent.gameObject.SetActive (false);
		LoginBg.gameObject.SetActive (false);

		// The loop bound is re-read on each pass while each call shortens strString, so one loop
		// stops early. For 19 digits the three loops remove 15, 3 and 1, which empties every box.
		for (int i = 0; i < 3*strString.Length; i++) {
			onClickDelete();
		}
		for (int i = 0; i < 3*strString.Length; i++) {
			onClickDelete();
		}
		for (int i = 0; i < 3*strString.Length; i++) {
			onClickDelete();
		}
	}

	//点击注册按钮
	public void clickRegister(){
		GameObject.Find ("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		LoginBg.GetComponent<EasingDemoCol> ().elapsed = 0f;
		LoginBg.gameObject.SetActive (false);
		RegisterBg.gameObject.SetActive (true);
		// Clears the typed digits the same way as CanelLogin before switching panels.
		for (int i = 0; i < 3*strString.Length; i++) {
			onClickDelete();
		}
		for (int i = 0; i < 3*strString.Length; i++) {
			onClickDelete();
		}
		for (int i = 0; i < 3*strString.Length; i++) {
			onClickDelete();
		}
	}

	//点击忘记密码
	public void clickForgetPassWord(){
		GameObject.Find ("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		LoginBg.GetComponent<EasingDemoCol> ().elapsed = 0f;
		LoginBg.gameObject.SetActive (false);
		ForgetPassWordBg.gameObject.SetActive (true);
		// Cleared the same way as in CanelLogin.
		for (int i = 0; i < 3*strString.Length; i++) {
			onClickDelete();
		}
		for (int i = 0; i < 3*strString.Length; i++) {
			onClickDelete();
		}
		for (int i = 0; i < 3*strString.Length; i++) {
			onClickDelete();
		}
	}

	#endregion

		#region SharreSDKAction 用户授权
	void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result) {
		if (state == ResponseState.Success) {
			print ("authorize success !Platform :"+type);
			// Success only fetches the profile; the login request is sent from
			// OnGetUserInfoResultHandler.
			shareSdk.GetUserInfo(type);
		}else if(state == ResponseState.Fail) {
			// Failure and cancel are only logged.
			print ("授权失败fail! stack = "+result["stack"]+
				"; error msg = "+result["msg"]);
		}else if(state == ResponseState.Cancel) {
			print ("授权取消cancel !");
		}
	}
	#endregion

	#region SharreSDKAction 用户数据
	void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result){
		if (state == ResponseState.Success) {
			switch(type){
			case PlatformType.QQ:	//QQ第三方登陆

				// The result table is encoded as JSON so that JsonUtility can map it into the
				// model.
				qqPlatformModel = JsonUtility.FromJson<QQPlatFormModel>(MiniJSON.jsonEncode(result));
				JsonData thirdQQ = new JsonData();
				thirdQQ["userType"] = 1;//0代表手机，1代表qq,2代表微信
				// The QQ request identifies the user by this device's identifier, while the WeChat
				// request uses the platform's openid.
				thirdQQ["opeId"] = SystemInfo.deviceUniqueIdentifier;
				thirdQQ["avatar"] = qqPlatformModel.figureurl_qq_1;
				thirdQQ["nickname"] = qqPlatformModel.nickname;
				
				string thirdStrQQ = thirdQQ.ToJson();
				PostThirdLoginRquest(thirdStrQQ);
				
				break;
				//微信第三方登陆
			case PlatformType.WeChat:
				weChatPlatformModel = JsonUtility.FromJson<WechatPlatFormModel>(MiniJSON.jsonEncode(result));
				JsonData thirdWX = new JsonData();
				thirdWX["userType"] = 2;//0代表手机，1代表qq,2代表微信
				thirdWX["opeId"] = weChatPlatformModel.openid;
				thirdWX["avatar"] = weChatPlatformModel.headimgurl;
				thirdWX["nickname"] = weChatPlatformModel.nickname;
				string thirdStrWX = thirdWX.ToJson();
				PostThirdLoginRquest(thirdStrWX);
				
				break;
			}
		}else if(state == ResponseState.Fail){
			// A failed profile fetch is only logged and the screen stays as it is.
			print ("获取用户信息失败fail! error code = "+result["error_code"]+
				"; error msg = "+result["error_msg"]);
		}
	}
	#endregion
}
