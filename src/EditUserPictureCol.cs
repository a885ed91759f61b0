/*
 * Changes the user's picture. BtnAvatarClick keeps the chosen url and posts it, with the user id,
 * to uefu/info. A reply with code 0 updates the local avatar, raises OnEditUserPicture and closes
 * the panel. Any other reply, or none, shows a prompt dialog with the server's message or a fixed
 * failure text. The dialog is built from a prefab when first needed and reused after that.
 */
using UnityEngine;
using UnityEngine.UI;

using Assets.Scripts.Common.AudioFrame.Core;
using Assets.Scripts.Common.AudioFrame;

public class EditUserPictureCol : MonoBehaviour {

	public GameObject EditUserPictureObj;

	public GameObject EditUserPicture;
	public GameObject PromptDialog;

	/// <summary>
	/// Invoked without a null check on success, so it must be assigned before any picture is
	/// chosen.
	/// </summary>
	public EditUserPictureDelegate OnEditUserPicture;

	/// <summary>
	/// Set on each click and read by the reply handler. A second click before the reply comes back
	/// replaces it.
	/// </summary>
	private string avatar;

	private void PostRquest(string avatarUrl)
	{
		Request vrRequest = new Request();
		LitJson.JsonData jsonData = new LitJson.JsonData();
		jsonData["cusId"] = ConfigXY.UserID;
		jsonData["avatar"] = avatarUrl;
		string jsonString = jsonData.ToJson();
		StartCoroutine(vrRequest.IPostData("uefu/info", jsonString, new Request.OnVrContentReady(OnMainContentReady)));
	}
	private void OnMainContentReady(string jsonResult)
	{
		// A null reply means the request itself failed.
		if(jsonResult!=null){
			BaseReusltModel result = JsonUtility.FromJson<BaseReusltModel> (jsonResult);
			if(result.code == 0){
				// The local info is updated before the delegate runs, so its handler already sees
				// the new avatar.
				UserInfoManager.Instance.updateLoaclUserInfo("avatar",avatar);
				OnEditUserPicture();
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
	public void BtnAvatarClick(string avatarUrl){
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		avatar = avatarUrl;
		PostRquest (avatarUrl);
	}

	public void BtnCancleClick(){
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		EditUserPicture.GetComponent<EasingDemoCol> ().elapsed = 0;
		EditUserPictureObj.SetActive(false);
	}

	private void showPromptDialog(){
		// The prefab is loaded only while no dialog is assigned. It is placed under
		// EditUserPictureObj, keeping its local layout, then centred at unit scale.
		if (PromptDialog == null)
		{
			PromptDialog = Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
			PromptDialog.transform.SetParent(EditUserPictureObj.transform, false);
			PromptDialog.transform.localPosition = Vector3.zero;
			PromptDialog.transform.localScale = Vector3.one;
		}
		PromptDialog.SetActive(true);
	}
	public delegate void EditUserPictureDelegate();
}
