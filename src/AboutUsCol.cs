/*
 * Closes the about-us panel from its back button, after queuing the shared button sound on the
 * audio player found on the scene's GameMusic object.
 */
using UnityEngine;
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;

public class AboutUsCol : MonoBehaviour {

    public GameObject AboutUsBg;

    public 	void BtnBackClick() {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        AboutUsBg.SetActive(false);
    }
}
