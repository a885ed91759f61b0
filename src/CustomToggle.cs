/*
 * Keeps two state images and an optional content panel in step with a UI Toggle: the on-image
 * shows while the toggle is off, the off-image while it is on, and contentView follows isOn.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.AudioFrame.Core;
using Assets.Scripts.Common.AudioFrame;

public class CustomToggle : MonoBehaviour {

	public GameObject isOnGameObject, isOffGameObject,contentView;
	public Toggle toggle;
	// Use this for initialization
	void Start () {
		onValueChanged(toggle.isOn);
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame without the sound, so the view also follows changes to isOn made from
		// code.
		updateonValueChanged(toggle.isOn);
	}

	void updateonValueChanged(bool isOn){
		isOnGameObject.SetActive (!isOn);
		isOffGameObject.SetActive (isOn);
		if(contentView!=null){
			contentView.SetActive(isOn);
		}
	}

	public void onValueChanged(bool isOn){
		GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
		isOnGameObject.SetActive (!isOn);
		isOffGameObject.SetActive (isOn);
		if(contentView!=null){
			contentView.SetActive(isOn);
		}
	}
}
