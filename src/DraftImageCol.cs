/*
 * Handles the cancel and commit buttons of a draft overlay. Commit saves a full-screen screenshot
 * as screencapture.png in the persistent data path and, one second later, calls CommitDelegate and
 * hides DraftBg. Cancel hides DraftBg and AnswerDrawManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Assets.Scripts.Common.AudioFrame.Core;
using Assets.Scripts.Common.AudioFrame;

public class DraftImageCol : MonoBehaviour {
	public GameObject DraftBg;
	public GameObject AnswerDrawManager;
	public GameObject AnswerArea;
	public BtnCommitDelegate CommitDelegate;

	public static DraftImageCol Instance;
	// Use this for initialization
	void Start () {
	}

	void Awake ()
	{
		// Only the first instance to wake is kept as Instance; later ones do not replace it.
		if(Instance==null){
			Instance = this;
		}
	}

	public void BtnCancleClick(){
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		DraftBg.SetActive (false);
		AnswerDrawManager.SetActive (false);
	}

	public void BtnCommitClick(){
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		StartCoroutine(GetCapture());
		StartCoroutine(WaitAndPrint(1.0F));
	}


	/**
	 * PRAGMA MARK - InnerClass
	 */

	public delegate void BtnCommitDelegate();
	public delegate void OnVrContentReady();
	private IEnumerator WaitAndPrint(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		// CommitDelegate must be assigned before commit, since it is invoked without a null check.
		CommitDelegate();
		DraftBg.SetActive(false);
	}
	private IEnumerator GetCapture() {
		//获取屏幕截图是在当前帧执行完毕之后.所以yield
		yield return new WaitForEndOfFrame();
		// The capture covers the whole screen at its current size and finishes well before the
		// one-second wait in WaitAndPrint ends.
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, true);
		byte[] imagebytes = tex.EncodeToPNG();
		tex.Compress(false);
		System.IO.File.WriteAllBytes(Application.persistentDataPath + "/screencapture.png", imagebytes);
		Destroy(tex);
	}

}
