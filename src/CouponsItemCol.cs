/*
 * One coupon tile: SetType picks the background and SetValues fills in the discount and gold.
 * OnClick acts as a single choice across the two layouts passed to SetPerentObejct: it unchecks
 * every tile there, checks itself, then passes couponsInfo to onBtnCheck.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.AudioFrame.Core;
using Assets.Scripts.Common.AudioFrame;

public class CouponsItemCol : MonoBehaviour {

	public Image bg;
	public Text couponsText;
	public Text goldText ;
	public GameObject checkedObject;

    public GameObject horizontalLayout;
    public GameObject horizontalLayout2;

    /// <summary>
    /// Mirrors checkedObject's active state; set it through SetChecked so the two stay matched.
    /// </summary>
    public bool isChecked;

    public CouponsInfo couponsInfo;
    public bool EnableCheck=true;
    public  OnBtnCheck onBtnCheck;
    public delegate void OnBtnCheck(CouponsInfo couponsInfo);

    public void SetChecked(bool isChecked)
    {
        this.isChecked = isChecked;
        checkedObject.SetActive(isChecked);
    }
    public bool GetChecked()
    {
        return this.isChecked;
    }

	public void SetPerentObejct(GameObject perentObject1,GameObject perentObject2){
        horizontalLayout = perentObject1;
        horizontalLayout2 = perentObject2;
	}
	/// <summary>
	/// 0 章节券    1 册折扣券
	/// </summary>
	/// <param name="Type">Type.</param>
	public void SetType(int Type){
		switch (Type){
		case 0:
			bg.sprite = Resources.Load("Coupons/coupons_item1", typeof(Sprite)) as Sprite;
			break;
		case 1:
			bg.sprite = Resources.Load("Coupons/coupons_item2", typeof(Sprite)) as Sprite;
			break;
		}
	}

	/// <summary>
	/// 设置折扣值和金币数
	/// </summary>
	/// <param name="coupons">Coupons.</param>
	/// <param name="gold">Gold.</param>
	public void SetValues(double coupons,int gold){
		// The fraction is shown times ten, e.g. 0.75 becomes 7.5 in font size 40, and 0.5 becomes
		// 5 in size 50.
		coupons = coupons * 10;
		if (coupons % 1 != 0) {
			couponsText.fontSize = 40;
		} else {
			couponsText.fontSize = 50;
		}
        couponsText.text = string.Format("{0}", coupons);
        goldText.text = string.Format("{0}", gold);
	}

    public void SetValues(CouponsInfo couponsInfo)
    {
        this.couponsInfo =couponsInfo;
        this.SetValues(couponsInfo.val, couponsInfo.gold);
    }

	public void OnClick(){
        // With EnableCheck false the click does nothing, not even play the sound.
        if(!EnableCheck){
            return;
        }
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		if(horizontalLayout!=null){
			int num = horizontalLayout.transform.childCount;
			for (int i = 0; i < num ; i++) {
				// Every child of both layouts must carry CouponsItemCol, or GetComponent returns
				// null here.
				var couponsItemCol=horizontalLayout.transform.GetChild (i).GetComponent<CouponsItemCol> ();
				couponsItemCol.SetChecked (false);
			}

		}
		if(horizontalLayout2!=null){
			int num2 = horizontalLayout2.transform.childCount;
			for (int i = 0; i < num2 ; i++) {
				var couponsItemCol=horizontalLayout2.transform.GetChild (i).GetComponent<CouponsItemCol> ();
				couponsItemCol.SetChecked (false);
			}
		}
		this.SetChecked (true);
        if(onBtnCheck!=null)
        {
            this.onBtnCheck(this.couponsInfo);
        }

	}
}
