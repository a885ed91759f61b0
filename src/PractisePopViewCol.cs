/*
 * Popup for one practice exam. setItemValue fills the title, experience and gold texts and saves
 * the title to PlayerPrefs. The learn button saves the exam id and the two numbers parsed back
 * from the texts, then loads the ExampleShow scene. Cancel resets the popup's easing timer to 0
 * and hides the view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Assets.Scripts.Common.AudioFrame.Core;
using Assets.Scripts.Common.AudioFrame;

public class PractisePopViewCol : MonoBehaviour
{
    public Text TitleText;
    public Text ExperienceText;
    public Text GoldText;

    public GameObject PractisePopView;
    private int _examId;
    public GameObject PopWindow;
    public void setItemValue(int id, string titleStr, int experienceNum, int goldNum)
    {
        _examId = id;
        TitleText.text = titleStr;
        PlayerPrefs.SetString("ExampleTitle",titleStr);
        ExperienceText.text = string.Format("{0}", experienceNum);
        GoldText.text = string.Format("{0}", goldNum);
    }
    public void BtnLearnClick()
    {
       
        PlayerPrefs.SetInt("ExampleId",_examId);
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // int.Parse depends on the texts still holding the plain numbers written by setItemValue.
        PlayerPrefs.SetInt("goldCount", int.Parse(GoldText.text));
        PlayerPrefs.SetInt("empiricalVal", int.Parse(ExperienceText.text));
        SceneManager.LoadScene("ExampleShow");
    }
    public void BtnCancleClick()
    {
        PopWindow.GetComponent<EasingDemoCol>().elapsed = 0f;
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        PractisePopView.SetActive(false);
        
    }
}
