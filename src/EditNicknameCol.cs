/*
 * Saves a new nickname from the edit dialog. BtnSaveClick ignores an empty label and otherwise
 * posts the label text together with ConfigXY.UserID. On a code 0 reply the local user info is
 * updated, OnEditNickName is called and the dialog closes. A failed or missing reply shows a
 * message in a prompt dialog instead.
 */
using UnityEngine;
using UnityEngine.UI;

using Assets.Scripts.Common.AudioFrame.Core;
using Assets.Scripts.Common.AudioFrame;

public class EditNicknameCol : MonoBehaviour {

	public GameObject EditNicknameObj;
	public Text nickNameLabel;

	public GameObject EditNickname;
	public GameObject PromptDialog;

	public EditNicknameDelegate OnEditNickName;
	// 正在保存的昵称
	private string savingNickName;
	// Use this for initialization
	void Start () {
	}

	private void PostRquest(string newNickName)
	{
		Request vrRequest = new Request();
		LitJson.JsonData jsonData = new LitJson.JsonData();
		jsonData["cusId"] = ConfigXY.UserID;
		jsonData["nickname"] = newNickName;
		savingNickName = newNickName;
		// 转换为json字符串
		string jsonString = jsonData.ToJson();
		StartCoroutine(vrRequest.IPostData("uefu/info", jsonString, new Request.OnVrContentReady(OnMainContentReady)));
	}
	private void OnMainContentReady(string jsonResult)
	{
		if(jsonResult!=null){
			BaseReusltModel result = JsonUtility.FromJson<BaseReusltModel> (jsonResult);
			if(result.code == 0){
				// The stored nickname is the one sent, whatever the label holds when the reply
				// arrives. OnEditNickName is called directly, so it must be assigned before saving.
				UserInfoManager.Instance.updateLoaclUserInfo("nickname",savingNickName);
				OnEditNickName();
				BtnCancleClick();
			}else{
				showPromptDialog();
				PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(result.message);
			}
		}else{
			showPromptDialog();
			PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("提交失败，请稍后重试！");
		}
	}
	public void BtnSaveClick(){
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		// An empty label sends nothing and shows no message.
		if (nickNameLabel.text.Length == 0) {
			return;
		}
		PostRquest (nickNameLabel.text);

	}

	public void BtnCancleClick(){
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		// Resetting elapsed makes the EasingDemoCol bounce-in play again the next time the dialog
		// is shown.
		EditNickname.GetComponent<EasingDemoCol> ().elapsed = 0;
		EditNicknameObj.SetActive(false);
	}

	private void showPromptDialog(){
		// PromptDialog may already be assigned in the inspector; it is loaded from Resources only
		// when empty, and is parented inside the edit dialog.
		if (PromptDialog == null)
		{
			PromptDialog = Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
			PromptDialog.transform.SetParent(EditNicknameObj.transform, false);
			PromptDialog.transform.localPosition = Vector3.zero;
			PromptDialog.transform.localScale = Vector3.one;
		}
		PromptDialog.SetActive(true);
	}
	public delegate void EditNicknameDelegate();
}
