/*
 * Holds the user's selected image and forwards close button clicks to OnCloseDelegate, which must
 * be assigned first.
 */
using UnityEngine;
using UnityEngine.UI;

public class PractiseUserImgSelectCol : MonoBehaviour {
    //用户选择图片按钮
    public Image userSelectImg;
    //取消按钮代理
    public delegate void BtnCloseClickDelegate();
    public BtnCloseClickDelegate OnCloseDelegate;
	// Use this for initialization
	void Start () {
	
	}
    //取消按钮
    public void BtnCloseClick() {
        OnCloseDelegate();
    }
}
