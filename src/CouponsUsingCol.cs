/*
 * Shows the user's discount coupons for a purchase and starts a WeChat payment with the chosen
 * coupon. initData stores the purchase type and amount, resets the price text and posts a request.
 * Its reply is parsed into couponsListResult, and loadDaataToView rebuilds one tile per coupon
 * under horizontalLayout, wiring each tile's check callback to OnCheck. OnCheck records the picked
 * coupon and reprices the button, and BtnPayment then sends an order request carrying that
 * coupon's id. A successful order reply is handed to the Android activity; a failed one shows its
 * message in a prompt dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Assets.Scripts.Common.AudioFrame.Core;
using Assets.Scripts.Common.AudioFrame;

public class CouponsUsingCol : MonoBehaviour {

	public GameObject DialogMainLayout;
	public GameObject CouponsItem;
	public GameObject horizontalLayout;
	public Text PaymentText;

	private CouponsListResult couponsListResult;
	private int amount;
	/// <summary>
	/// 0 selects the chapter coupon list and adds the unit id to the order URL; any other value
	/// uses the term list.
	/// </summary>
	private int type;
	private GameObject PromptDialog;
	/// <summary>
	/// Coupon picked through OnCheck, or null when none is picked; its id goes into the order
	/// request as disId.
	/// </summary>
	private CouponsInfo usingCoupons;
	public GameObject emptyCoupons;

	private GameObject CouponsStoreDialog;
	// Use this for initialization
	void Start () {
	}


	/// <summary>
	/// Must run before payment so type and amount are set; it clears any earlier pick, since the
	/// old tiles are about to be replaced.
	/// </summary>
	public void initData(int type,int amount){
		usingCoupons = null;
		this.type = type;
		this.amount = amount;
		PaymentText.text = string.Format("￥{0} 支付", amount);
		Request();
	}

	public void Request()
	{
		Request vrRequest = new Request();
		WWWForm form = new WWWForm();
		form.AddField("userId", UserInfoManager.Instance.GetUserId());

		StartCoroutine(vrRequest.IPostData("discount/getDiscountsById", form, new Request.OnVrContentReady(OnMainContentReady)));
	}
	private void OnMainContentReady(string jsonResult)
	{
		// A null reply leaves the previous list and tiles in place.
		if(jsonResult == null)
			return;
		couponsListResult = JsonUtility.FromJson<CouponsListResult>(jsonResult);
		loadDaataToView();
	}
	public void loadDaataToView(){
		if(couponsListResult!=null && couponsListResult.code==0){
			// Destroy takes effect at the end of the frame, so childCount stays fixed while this
			// loop walks the children.
			for (int i = 0; i < horizontalLayout.transform.childCount; i++)
			{
				Destroy(horizontalLayout.transform.GetChild(i).gameObject);
			}
			// The new tiles start unchecked, so the checked coupon and its price go with the old ones.
			usingCoupons = null;
			PaymentText.text = string.Format("￥{0} 支付", amount);
			List<CouponsInfo> couponsList = new List<CouponsInfo>();
			if(type == 0){
				couponsList = couponsListResult.data.chapterDisCountList;
			}else{
				couponsList = couponsListResult.data.termDisCountList;
			}
			if (couponsList.Count > 0)
			{
				for (int i = 0; i < couponsList.Count; i++)
				{
					GameObject couponsItem = addChild(CouponsItem, horizontalLayout);
					// addChild returns null when the template or parent is missing, which stops
					// adding tiles.
					if(couponsItem == null)
						break;
					couponsItem.SetActive(true);
					CouponsItemCol couponsItemCol = couponsItem.GetComponent<CouponsItemCol>();
					couponsItemCol.SetPerentObejct(horizontalLayout,null);
					couponsItemCol.SetChecked(false);
					couponsItemCol.SetType(type);
					couponsItemCol.EnableCheck = true;
					couponsItemCol.SetValues(couponsList[i]);
					couponsItemCol.onBtnCheck = this.OnCheck;
				}
				emptyCoupons.SetActive(false);
			}else{
				emptyCoupons.SetActive(true);
			}

		}
	}
	/**
		* add object
		* add parent gameobject
		*/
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


	public void OnCancleClick() {
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		DialogMainLayout.transform.Find("CouponsContent").GetComponent<EasingDemoCol>().elapsed = 0;
		DialogMainLayout.SetActive(false);
		Destroy(DialogMainLayout);
	}

	public void OnCheck(CouponsInfo couponsInfo){
		if (couponsInfo!=null) {
			this.usingCoupons = couponsInfo;
			// The shown price is amount multiplied by the coupon's val; a null argument leaves the
			// pick and the text unchanged.
			this.PaymentText.text = string.Format ("￥{0} 支付", amount*couponsInfo.val);
		}
	}

	public void BtnPayment(){
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		RequestOrderInfo();
	}

	private void RequestOrderInfo()
	{
		Request vrRequest = new Request();
		UserData userData = UserInfoManager.Instance.GetUserData();
		string url = "order/app/wx";
		if(type ==0){
			// For example, with type 0 and a stored unitId of 5 the URL becomes
			// order/app/wx?kId=5.
			url +="?kId="+PlayerPrefs.GetInt("unitId");
		}
		LitJson.JsonData jsonData = new LitJson.JsonData();
		jsonData["courseId"] = UserInfoManager.Instance.GetCourseId();
		jsonData["userId"] = UserInfoManager.Instance.GetUserId();
		if (usingCoupons!=null) {
			jsonData["disId"] = usingCoupons.id;
		}
		// 转换为json字符串
		string jsonString = jsonData.ToJson();
		StartCoroutine(vrRequest.PostPayData(url, jsonString, new Request.OnVrContentReady(OnOrderInfoContentReady)));
	}
	private void OnOrderInfoContentReady(string result)
	{
		if(result != null){
			WxOrderResult wxOrderResult = JsonUtility.FromJson<WxOrderResult>(result);
			// success is compared as a string, so only the exact text true starts payment.
			if(wxOrderResult.success.Equals("true")){
				payWechat(JsonUtility.ToJson(wxOrderResult.entity));
			}else{
				showPromptDialog();
				PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(wxOrderResult.message);
			}
		}
	}

	public void payWechat(string entityJson){
		AndroidJavaClass javaClass=new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject javaObject=javaClass.GetStatic<AndroidJavaObject>("currentActivity");
		// Hands the serialized order entity to a method on the current Android activity, reached
		// through the Unity player class.
		javaObject.Call("payWechart",entityJson);
	}

	private void showPromptDialog(){
		if (PromptDialog == null)
		{
			PromptDialog = Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
			PromptDialog.transform.SetParent(DialogMainLayout.transform.parent, false);
			PromptDialog.transform.localPosition = Vector3.zero;
			PromptDialog.transform.localScale = Vector3.one;
		}
		PromptDialog.SetActive(true);
	}

	public void BtnOpenStore(){
		// The store dialog is created once from Resources, parented beside this dialog and reused
		// on later calls; the PlayerPrefs flag below is written only at that first creation.
		if (CouponsStoreDialog == null)
		{
			CouponsStoreDialog = Instantiate(Resources.Load("Prefab/CouponsStoreDialog")) as GameObject;
			CouponsStoreDialog.transform.SetParent(DialogMainLayout.transform.parent, false);
			CouponsStoreDialog.transform.localPosition = Vector3.zero;
			CouponsStoreDialog.transform.localScale = Vector3.one;
			PlayerPrefs.SetInt("open_coupons_type", 2);
		}
		CouponsStoreDialog.SetActive(true);
	}
}
