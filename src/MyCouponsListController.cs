/*
 * Fetches the user's discount coupons and lists them in two rows, chapter coupons and term
 * coupons. Start sends the request, the callback parses the reply into couponsListResult, and
 * loadDaataToView rebuilds both rows from the CouponsItem template via addChild, showing a row's
 * empty placeholder when its list is empty. BtnOpenStore opens a coupon store dialog that is built
 * once and reused.
 */
using UnityEngine;
using Vectrosity;

public class MyCouponsListController : MonoBehaviour {
	public GameObject DialogMainLayout;
	public GameObject CouponsItem;
	public GameObject horizontalLayout;
	public GameObject horizontalLayout2;
	public GameObject emptyChapter;
	public GameObject emptyTerm;
	private CouponsListResult couponsListResult;
	private GameObject PromptDialog;
	private GameObject CouponsStoreDialog;

	// Use this for initialization
	void Start () {
		Request ();
	}
	public void Request(){
		Request request = new Request ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("userId", UserInfoManager.Instance.GetUserId());
		StartCoroutine(request.IPostData ("discount/getDiscountsById", wf, OnMainContentReady));
	}
	private void OnMainContentReady(string jsonResult){
		// On a null reply the rows already on screen stay as they are.
		if(jsonResult == null){
			return;
		}
		couponsListResult = JsonUtility.FromJson<CouponsListResult> (jsonResult);
		loadDaataToView ();
	}
	//加载数据
	public void loadDaataToView(){
		// Any code other than 0 also leaves the rows unchanged.
		if (couponsListResult == null || couponsListResult.code != 0) {
			return;
		}else{
			//清空内容
			for (int i = 0; i < horizontalLayout.transform.childCount; i++) {
				Destroy(horizontalLayout.transform.GetChild(i).gameObject);
			}
			for (int j = 0; j < horizontalLayout2.transform.childCount; j++) {
				Destroy(horizontalLayout2.transform.GetChild(j).gameObject);
			}

			if (couponsListResult.data.chapterDisCountList.Count > 0) {
				for (int i = 0; i < couponsListResult.data.chapterDisCountList.Count; i++) {		
					GameObject game = addChild(CouponsItem,horizontalLayout);
					// addChild returns null only when the template or row is missing; the rest of
					// the list is then skipped.
					if (game == null) break;
					game.SetActive(true);
					CouponsItemCol itemcol = game.GetComponent<CouponsItemCol> ();
					itemcol.SetPerentObejct(horizontalLayout,horizontalLayout2);
					itemcol.SetChecked (false);
					// Chapter coupons get type 0 and term coupons type 1; selection is turned off
					// in this view.
					itemcol.SetType (0);
					itemcol.EnableCheck = false;
					itemcol.SetValues (couponsListResult.data.chapterDisCountList[i].val,couponsListResult.data.chapterDisCountList[i].gold);
				}
				emptyChapter.SetActive (false);
			}else{
				emptyChapter.SetActive (true);
			}
			if (couponsListResult.data.termDisCountList.Count > 0) {
				for (int i = 0; i < couponsListResult.data.termDisCountList.Count; i++) {		
					GameObject game = addChild(CouponsItem,horizontalLayout2);
					if (game == null) break;
					game.SetActive(true);
					CouponsItemCol itemcol = game.GetComponent<CouponsItemCol> ();
					itemcol.SetPerentObejct(horizontalLayout,horizontalLayout2);
					itemcol.SetChecked (false);
					itemcol.SetType (1);
					itemcol.EnableCheck = false;
					itemcol.SetValues (couponsListResult.data.termDisCountList[i].val,couponsListResult.data.termDisCountList[i].gold);
				}

				emptyTerm.SetActive (false);
			}else{
				emptyTerm.SetActive (true);
			}
		}
	}

	/// <summary>
	/// 增加游戏对象
	/// </summary>
	/// <param name="o">需要依附的游戏物体.</param>
	/// <param name="parent">父对象.</param>
	public static GameObject addChild (GameObject o, GameObject parent) {
		if (o == null || parent == null)
		{	
			return null;
		}
		// worldPositionStays false keeps the prefab's local values, then position and scale are
		// reset so the clone sits at the row's origin at unit size.
		GameObject child =  GameObject.Instantiate(o);
		child.transform.SetParent(parent.transform,false);
		child.transform.localPosition = Vector3.zero;
		child.transform.localScale = Vector3.one;
		return child;
	}

	public void BtnOpenStore(){
		// Built on first use under DialogMainLayout's parent, which is also the only time
		// open_coupons_type is written.
		if (CouponsStoreDialog == null) {
			CouponsStoreDialog = Instantiate (Resources.Load ("Prefab/CouponsStoreDialog")) as GameObject;
			CouponsStoreDialog.transform.SetParent (DialogMainLayout.transform.parent, false);
			CouponsStoreDialog.transform.localPosition = Vector3.zero;
			CouponsStoreDialog.transform.localScale = Vector3.one;
			//　更新_open_coupons_type
			PlayerPrefs.SetInt("open_coupons_type",1);
		}
		CouponsStoreDialog.SetActive (true);
	}
}
