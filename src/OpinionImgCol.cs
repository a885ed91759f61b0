/*
 * Drives a feedback panel: submit checks that text was entered, posts the user id and text as
 * JSON, and shows the outcome in a prompt dialog. A successful submit closes the panel after one
 * second. The prompt is created once, as a child of the panel, and then reused.
 */
using Assets.Scripts.Common.AudioFrame;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class OpinionImgCol : MonoBehaviour {
	public GameObject OpinionFeedbackBg;
	private GameObject PromptDialog;
	public Text OpinionText;

	public void BtnBackClick(){
		GameObject.Find ("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame> ().PlayEffect (EffectName.SoundBg);
		OpinionFeedbackBg.SetActive (false);
	}

	public void BtnSubmitClick(){
		GameObject.Find ("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame> ().PlayEffect (EffectName.SoundBg);
		// Only an empty field is rejected; the prompt text is set after showPromptDialog so the
		// dialog exists first.
		if (OpinionText.text.Length == 0) {
			showPromptDialog ();
			PromptDialog.transform.GetComponent<PromptDialogCol> ().SetDialogText ("请输入您的意见或建议！");
		} else {
			PostRquest();
		}
	}
	/// <summary>
	/// 意见反馈
	/// </summary>
	private void PostRquest(){
		Request request = new Request ();
		JsonData json_json = new JsonData();
		json_json["userId"] = ConfigXY.UserID;
		json_json["text"] = OpinionText.text;
		string json = json_json.ToJson();
		StartCoroutine(request.IPostData ("fbc/sv",json, OnMainContentReady));
	}
	private void OnMainContentReady(string jsonResult){
		print ("----------------------------------");
		if(jsonResult == null){
			showPromptDialog();
			PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("提交失败，请稍后重试！");
		}else{
			BaseReusltModel b = JsonUtility.FromJson<BaseReusltModel> (jsonResult);
			showPromptDialog();
			if(b.code == 0){
				PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("提交成功！");
				// BtnBackClick plays the click sound again and hides the panel, which also hides
				// the prompt since it is the panel's child.
				Invoke("BtnBackClick", 1.0f);
			}else{
				PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(b.message);
			}

		}
	}


	//弹框提醒
	private void showPromptDialog(){
		if (PromptDialog == null) {
			PromptDialog = Instantiate (Resources.Load ("Prefab/PromptDialog")) as GameObject;
			PromptDialog.transform.SetParent (OpinionFeedbackBg.transform,false);
			PromptDialog.transform.localPosition = Vector3.zero;
			PromptDialog.transform.localScale = Vector3.one;
		}
		PromptDialog.SetActive (true);
	}
}
