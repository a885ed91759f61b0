/*
 * A unit row in a list. setUnitValue stores the unit id and a two-line name and fills four texts.
 * A click plays a sound, and half a second later the id and name are saved to PlayerPrefs and the
 * practice scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;

public class UnitListControll : MonoBehaviour {
    int unitId;
    string unitName;
    public Text unitText;
    public Text lessonText;
    public Text totalStarText;
    public Text didStarText;

    public void setUnitValue(int unitID, string unitStr, string lessonStr, string totalStarStr, string didStarStr){
        unitId = unitID;
        unitName = unitStr+"\n"+lessonStr;
        unitText.text = unitStr;
        lessonText.text = lessonStr;
        totalStarText.text = totalStarStr;
        didStarText.text = didStarStr;
    }

    public void onUnitClicked(){
        print(unitId);
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // Invoke calls openUnit by name after 0.5 s, so the click sound starts before the scene
        // changes.
        Invoke("openUnit",0.5f);
    }

    private void openUnit(){
        PlayerPrefs.SetInt("unitId",unitId);
        PlayerPrefs.SetString("unitName",unitName);
        SceneManager.LoadScene("practicescene");
    }

}
