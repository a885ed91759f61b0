/*
 * Loads the first page of the leaderboard from the server and shows it. Start sends the request
 * and places a loading prefab on the board. The callback removes the loading prefab and then does
 * one of two things. On success it fills the header from the current user's entry and creates a
 * row for each later entry. On failure it shows a shared prompt dialog with an error. The first
 * element of the response is the current user and is never added as a row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using Assets.Scripts.Common.AudioFrame.Core;
using Assets.Scripts.Common.AudioFrame;

using cn.sharesdk.unity3d;

public class RankScrollViewCol : MonoBehaviour {

	public GameObject RankListBg;		//整体排行榜
	public GameObject RankImg;			//排行榜图片
	public Image UserPic;				//用户头像	
	public Slider EnergySlider;			//用户星球运行能量
	public Text UserLevel;				//用户等级
	public Text UserNickName;			//用户昵称
	public Text StarCount;				//用户星星数
	public Text UserRank;				//排名
	public Text LearnDay;				//学习天数
	public GameObject UserRankObj;		//展示总内容的预设体
	public int EnergyValue = 2;
	public GameObject VerticalLayout ;	//垂直渲染
	/// <summary>
	/// Set in OnMainContentReady; addItem and SetCurrentUserRank read it, so they can only run
	/// after a successful parse.
	/// </summary>
	private RankListResultModel _listResultModel;	//排行榜数据
	/// <summary>
	/// Created lazily by showPromptDialog and reused for later errors.
	/// </summary>
	private GameObject PromptDialog;				//提示的弹出框
	private GameObject LoadPref;					//显示加载

	// Use this for initialization
	void Start () {
		PostRquest ();
	}

	// Post请求
	public void PostRquest() {
		Request request = new Request ();
		JsonData jsd = new JsonData ();
		jsd ["userId"] = ConfigXY.UserID;
		jsd ["pageNo"] = 1;
		jsd ["pageSize"] = 20;
		string jsonStr = jsd.ToJson ();
		// Page 1 with size 20 asks for the first twenty entries; OnMainContentReady handles the
		// reply.
		StartCoroutine (request.IPostData ("urk/gt", jsonStr, new Request.OnVrContentReady(OnMainContentReady)));
		//加载Loading
		LoadPref = Instantiate (Resources.Load ("Prefab/Loading")) as GameObject;
		LoadPref.transform.SetParent (RankListBg.transform, false);
	}

	private void OnMainContentReady(string jsonResult){
		// The loading prefab is removed first, so it disappears whether the request failed or
		// succeeded.
		Destroy (LoadPref);
		print ("----------------------------------"+jsonResult);
		// A null result means the request failed; a non-zero code shows the server's message
		// instead.
		if(jsonResult == null) {
			showPromptDialog ();
			PromptDialog.GetComponent<PromptDialogCol> ().SetDialogText ("获取数据失败，请稍后重试！");
			return;
		}
		
		_listResultModel = JsonUtility.FromJson<RankListResultModel> (jsonResult);
		if (_listResultModel.code == 0) {
		
			addItem ();
		} else {
			showPromptDialog ();
			PromptDialog.GetComponent<PromptDialogCol> ().SetDialogText (_listResultModel.message);
		}
	}

	// 添加排行榜前20位数据
	private void addItem() {
		SetCurrentUserRank ();
		//动态计算VerticalLayout的宽度赋值
		float itemWidth = VerticalLayout.GetComponent<RectTransform>().rect.width;
		
		// Keeps the measured width and fixes the height at 800 before any rows are added.
		VerticalLayout.GetComponent<RectTransform>().sizeDelta = new Vector2(itemWidth,800f);
		// Starts at 1 because entry 0 is the current user, already shown in the header; with 21
		// entries this adds 20 rows.
		for (int i = 1; i < _listResultModel.data.Length; i++) {
			GameObject item = addChild (UserRankObj,VerticalLayout);
			
			// addChild returns null when the row prefab or the layout is unassigned, and that ends
			// the loop.
			if (item == null) {
				break;
			}
			item.SetActive (true);
			
			// The stored level is zero-based, so a server lv of "4" is shown as Lv.5. int.Parse
			// throws on a non-numeric lv.
			item.GetComponent<RankItemCol> ().SetRankListValue (_listResultModel.data [i].avatar,int.Parse(_listResultModel.data[i].lv)+1,
			  _listResultModel.data [i].rank,_listResultModel.data [i].GetUserName(),_listResultModel.data [i].star,_listResultModel.data [i].stuDay);
		}
	}
	// 读取网络图片的方法
	private IEnumerator LoadImage(){

		Dictionary<string, string> header = new Dictionary<string, string> ();
		header ["Content-Type"] = "application/json";
		WWW www = new WWW ("http://www.cfanz.cn/uploads/jpg/2013/07/13/0/XEPLd7d2C5.jpg", null, header);
		yield return www;

		// A sprite is built only when the download reported no error. The rect spans the whole
		// texture and the pivot is its bottom-left corner.
		if (www.error == string.Empty || www.error == null) {
			Texture2D texture = www.texture;
			Sprite sp = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0, 0));
			UserPic.sprite = sp;
		}
	}

	//设置用户/当前的排行
	private void SetCurrentUserRank() {
		//当前用户
		AsyncImageDownload.Instance.SetUserHeader(_listResultModel.data[0].avatar , UserPic);
		UserNickName.text = _listResultModel.data [0].GetUserName ();
		// UserInfoManager converts the raw experience into the value the slider shows.
		EnergyChange (UserInfoManager.Instance.GetLvexp (_listResultModel.data [0].exp));
		UserLevel.text = "Lv." + (int.Parse (_listResultModel.data [0].lv) + 1);
		StarCount.text = _listResultModel.data [0].star.ToString();
		UserRank.text = "第" + _listResultModel.data [0].rank + "名";
		LearnDay.text = "累计学习" + _listResultModel.data [0].stuDay + "天";
	}
	
	/// <summary>
	/// Makes a copy of o under parent without keeping its world position, then resets local
	/// position and scale so the layout group places it.
	/// </summary>
	public static GameObject addChild(GameObject o, GameObject parent){
		if (o == null || parent == null) {
			return null;
		}
		GameObject obj = Instantiate<GameObject> (o);
		//设置父物体
		obj.transform.SetParent (parent.transform ,false);
		//设置本地坐标
		obj.transform.localPosition = Vector3.zero;
		//设置本地缩放
		obj.transform.localScale = Vector3.one;
		return obj;
	}

	#region 按钮的点击事件

	// 取消按钮的点击事件
	public void BtnCancleClick() {
		GameObject.Find ("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		RankImg.GetComponent<EasingDemoCol> ().elapsed = 0f;
		RankListBg.SetActive (false);
	}

	private void showPromptDialog(){
		if (PromptDialog == null) {
			PromptDialog = Instantiate (Resources.Load ("Prefab/PromptDialog"))as GameObject;
			// Parented to the board, so the dialog shows inside it and hides along with it.
			PromptDialog.transform.SetParent (RankListBg.transform, false);
			PromptDialog.transform.localPosition = Vector3.zero;
			PromptDialog.transform.localScale = Vector3.one;
		}
		PromptDialog.SetActive (true);
		
	}

	#endregion

	#region 能量条
	/// <summary>
	/// Values at or above maxValue are pinned to it, e.g. with a max of 100, a value of 130 shows
	/// as 100.
	/// </summary>
	public void EnergyChange(int value){
		if (value >= EnergySlider.maxValue) {
			EnergySlider.value = EnergySlider.maxValue;
		} else {
			EnergySlider.value = value;
		}
	}
	#endregion
}
