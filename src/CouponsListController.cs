/*
 * Start posts the user id to discount/getDiscountList. The reply fills horizontalLayout with
 * chapter coupons (type 0) and horizontalLayout2 with term coupons (type 1), cloned from
 * CouponsItem. OnClickExchange finds the checked tile, maps it back to its list entry and posts
 * that entry's id to discount/userPurchaseDiscount. On success a prompt shows, and closeDialog
 * runs three seconds later to hide the dialog and refresh the coupon list chosen by the
 * open_coupons_type preference.
 */
using UnityEngine;
using Assets.Scripts.Common.AudioFrame;
using LitJson;
using Assets.Scripts.Common.AudioFrame.Core;
using UnityEngine.UI;
using System.Collections.Generic;

public class CouponsListController : MonoBehaviour {

    public GameObject DialogMainLayout;
    public GameObject CouponsItem;
    public GameObject horizontalLayout;
    public GameObject horizontalLayout2;
    private GameObject PromptDialog;


    /// <summary>
    /// Kept after parsing because OnClickExchange reads entries from it by tile index.
    /// </summary>
    private CouponsListResult couponsListResult;

	// Use this for initialization
	void Start () {
        Request();
	}

    private void Request(){
        Request req = new Request();

        JsonData jsonData = new JsonData();
		jsonData["userId"]=UserInfoManager.Instance.GetUserId();

        string json = jsonData.ToJson();
		StartCoroutine(req.IPostData("discount/getDiscountList", json, OnMainContentReady));
    }


    void OnMainContentReady(string jsonResult)
    {
		// A null reply leaves the layouts as they were and shows no message.
		if (jsonResult == null)
		{
			return;
		}

        couponsListResult = JsonUtility.FromJson<CouponsListResult>(jsonResult);
        loadDaataToView();
    }


    public void loadDaataToView(){
        if(couponsListResult!=null){
            // A nonzero code draws nothing.
            if(couponsListResult.code==0){
                updateChapterCoupons(couponsListResult.data.chapterDisCountList);
                updateTermCoupons(couponsListResult.data.termDisCountList);
            }
        }
    }

    private void updateChapterCoupons(List<CouponsInfo> list){
        // Removes tiles from an earlier load before cloning one per entry, in list order.
        for(int i=0;i<horizontalLayout.transform.childCount;i++){
            Destroy(horizontalLayout.transform.GetChild(i).gameObject);
        }
        for (int i = 0;i < list.Count; i++){
			CouponsInfo couponsInfo = list[i];
			GameObject gameObjectAddCoupons = addChild (CouponsItem, horizontalLayout);
			// addChild returns null only when CouponsItem or the layout is missing, and then the
			// loop stops.
			if (gameObjectAddCoupons == null) {
				break;
			}
			// Instantiate copies the template's active state, so each clone is switched on here.
			gameObjectAddCoupons.SetActive (true);

            CouponsItemCol couponsItem=gameObjectAddCoupons.GetComponent<CouponsItemCol>();
			couponsItem.SetPerentObejct (horizontalLayout,horizontalLayout2);
            couponsItem.SetChecked(false);
			couponsItem.SetType (0);
			couponsItem.SetValues (couponsInfo.val,couponsInfo.gold);
		}
    }
    private void updateTermCoupons(List<CouponsInfo> list){
        for(int i=0;i<horizontalLayout2.transform.childCount;i++){
            Destroy(horizontalLayout2.transform.GetChild(i).gameObject);
        }
        for (int i = 0;i < list.Count;i++){
			CouponsInfo couponsInfo = list[i];
			GameObject gameObjectAddCoupons = addChild (CouponsItem, horizontalLayout2);
			if (gameObjectAddCoupons == null) {
				break;
			}
			gameObjectAddCoupons.SetActive (true);
            CouponsItemCol couponsItem=gameObjectAddCoupons.GetComponent<CouponsItemCol>();
			couponsItem.SetPerentObejct (horizontalLayout,horizontalLayout2);
			couponsItem.SetChecked(false);
            couponsItem.SetType(1);
            couponsItem.SetValues(couponsInfo.val, couponsInfo.gold);
		}
    }

	/// <summary>
	/// 动态添加子物体
	/// </summary>
	/// <returns>The child.</returns>
	/// <param name="o">The object.</param>
	/// <param name="parent">Parent.</param>
	public static GameObject addChild(GameObject o,GameObject parent){

		// Clones o under parent, keeping local values, then resets it to the parent's origin at
		// unit scale; returns null if either argument is null.
		if (o != null && parent != null) {
			var instance = GameObject.Instantiate(o);
			instance.transform.SetParent (parent.transform, false);
			instance.transform.localPosition = Vector3.zero;
			instance.transform.localScale = Vector3.one;
			return instance;
		} else {
			return null;
		}

	}

    public void OnClickExchange()
    {
        //get the check coupons instance
        CouponsInfo couponsInfo = null;
        // Chapter tiles are searched first; term tiles are searched only if no chapter tile is
        // checked.
        if (horizontalLayout != null)
        {
            int num = horizontalLayout.transform.childCount;
            for (int i = 0;i < num;i++)
            {
                var couponsItemCol = horizontalLayout.transform.GetChild(i).GetComponent<CouponsItemCol>();
                var isChecked= couponsItemCol.GetChecked();
                if(isChecked){
                    // Child i is read as entry i of the list, the order in which the update
                    // methods added the tiles.
                    couponsInfo = couponsListResult.data.chapterDisCountList[i];
                    break;
                }
            }

        }
        if (horizontalLayout2 != null&&couponsInfo==null)
        {
            int num2 = horizontalLayout2.transform.childCount;
            for (int i = 0;i < num2;i++)
            {
                var couponsItemCol = horizontalLayout2.transform.GetChild(i).GetComponent<CouponsItemCol>();
                var isChecked = couponsItemCol.GetChecked();
                if (isChecked)
                {
                    couponsInfo = couponsListResult.data.termDisCountList[i];
                    break;
                }
            }
        }


        // With no tile checked, nothing is sent.
        if(couponsInfo!=null){
            
            Request request = new Request();

            JsonData jsonData = new JsonData();
            // This request uses the keys user_id and dis_id, unlike the userId key of the list
            // request.
            jsonData["user_id"] = UserInfoManager.Instance.GetUserId();
            jsonData["dis_id"]=couponsInfo.id;

            string json = jsonData.ToJson();
            StartCoroutine(request.IPostData("discount/userPurchaseDiscount", json, OnMainContentExchangeReady));
        }

    }


	void OnMainContentExchangeReady(string jsonResult)
	{
		if (jsonResult == null)
		{
			return;
		}

        var baseModel = JsonUtility.FromJson<BaseReusltModel>(jsonResult);
        if(baseModel.code==0){
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("折扣卷兑换成功，您再购买课程的时候可以使用！");
            // Invoke calls closeDialog by name after three seconds, leaving the success text
            // visible until then.
            Invoke("closeDialog",3);
        }else{
            // On failure the server's message is shown and the dialog stays open.
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(baseModel.message);
        }
    }

	/// <summary>
	/// 提示框
	/// </summary>
	private  void showPromptDialog(){
		// Clones the prompt prefab once under this object's parent and reuses it afterwards.
		if(PromptDialog == null){
			PromptDialog= Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
			PromptDialog.transform.SetParent(transform.parent,false);
			PromptDialog.transform.localPosition = Vector3.zero;
			PromptDialog.transform.localScale = Vector3.one;
		}
		PromptDialog.SetActive (true);
	}

	void closeDialog(){
        DialogMainLayout.transform.Find("CouponsContent").GetComponent<EasingDemoCol>().elapsed = 0;
        DialogMainLayout.SetActive(false);
		// 1 refreshes the list under StudySummaryBg(Clone) and 2 the one in
		// CouponsUsingDialog(Clone); any other value only hides the dialog.
		int openType=PlayerPrefs.GetInt("open_coupons_type");
		if(openType==1){
			var  myCouponsListController = DialogMainLayout.transform.parent.Find("StudySummaryBg(Clone)").Find("SettingImg").Find("CouponsContent").GetComponent<MyCouponsListController>();
			myCouponsListController.Request ();
		}else if(openType==2){
			var  couponsUsingCol = DialogMainLayout.transform.parent.Find("CouponsUsingDialog(Clone)").Find("CouponsContent").GetComponent<CouponsUsingCol>();
			couponsUsingCol.Request ();
		}

	}

	/// <summary>
	/// Closing by hand also runs the refresh in closeDialog.
	/// </summary>
	public void BtnClose(){
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		closeDialog ();
	}
   
}
