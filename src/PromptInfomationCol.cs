/*
 * Shows a closable prompt panel with one text line and copies its toggle into static flags on
 * SummaryImgCol and ExampleShowManager.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PromptInfomationCol : MonoBehaviour {
	public GameObject PromptInfomation;
	private float DetailTime = 0.0f;
	public Text InfoText;		//提示信息
	//是否选择口是否打开小窗口
	public Toggle ToggleIsSelect;
	// Use this for initialization
	private float TotalTime = 3f;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// This runs every frame, so both flags follow the toggle at most one frame late.
		SummaryImgCol.IsSelectPref = ToggleIsSelect.isOn;
		ExampleShowManager.IsSelectPref = ToggleIsSelect.isOn;
	}

	public void SetInfomationText(string strText) {
		InfoText.text = strText;
	}

	public void BtnHiddenClick() {
		PromptInfomation.SetActive (false);
	}

}
