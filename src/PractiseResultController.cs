/*
 * Runs the practice result screen. SetPractiseResult takes a star count, lights that many of the
 * three stars, starts their animators, plays a win or fail sound, and picks the banner, light and
 * button labels. The count is stored so the two buttons can branch on it later. With two or more
 * stars, both buttons reload practicescene after writing a ContinueStudy flag to PlayerPrefs. With
 * fewer, the re-practise button hides the result and calls OnReStudy. The analysis button builds
 * one styled HTML string per test item and passes the list to AnalysisImageCol.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;

public class PractiseResultController : MonoBehaviour {
    ///练习过关界面
    public delegate void ReStudyExampleDelegate();

    public GameObject PractiseResultBg;

    public Text AnalysisText;
    //题目列表
    public TestsItem[] _TestList;
    //解析图片
    public GameObject AnalisysImage;

    public Text RePractiseText;
    //取消按钮
    public Text Text3;

    public GameObject PractiseImg;
    public GameObject GoldImg;
    public Text PractiseCountText;
    public int PractiseCount;
    public Text GoldCountText;
    public int GoldCount;

    public Image Star1Image;
    public Image Star2Image;
    public Image Star3Image;
    private Animator starAni1;
    private Animator starAni2;
    private Animator starAni3;

    public Image PractiseDone;
    public Image LightImage;

    public static PractiseResultController Instance;
    public ReStudyExampleDelegate OnReStudy;

    private int _StarCount = 0;

    /// <summary>
    /// Only the first instance becomes Instance. The star animators are paused at speed 0 so they
    /// stay still until SetPractiseResult sets speed 1 on earned stars.
    /// </summary>
    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
        starAni1 = Star1Image.transform.GetComponent<Animator>();
        starAni2 = Star2Image.transform.GetComponent<Animator>();
        starAni3 = Star3Image.transform.GetComponent<Animator>();
        starAni1.speed = 0f;
        starAni2.speed = 0f;
        starAni3.speed = 0f;
    }

    //设置练习记录
    public void SetPractiseResult(int StarCount) {
        // Star N is lit when StarCount is above N-1. For example, 2 lights stars 1 and 2, plays
        // the win sound and takes the passing branch below, while 1 plays the fail sound. Any
        // count above 3 acts like 3, and any count below 1 acts like 0.
        _StarCount = StarCount;

        AnalysisText.text = "看解析";
        Sprite unearnedStarSprite = Resources.Load("PractiseImg/star_02", typeof(Sprite)) as Sprite;
        Sprite earnedStarSprite = Resources.Load("PractiseImg/star_01", typeof(Sprite)) as Sprite;

        Star1Image.sprite = StarCount > 0 ? earnedStarSprite : unearnedStarSprite;
        Star2Image.sprite = StarCount > 1 ? earnedStarSprite : unearnedStarSprite;
        Star3Image.sprite = StarCount > 2 ? earnedStarSprite : unearnedStarSprite;
        if (StarCount > 2) {
            starAni1.speed = 1f;
            starAni2.speed = 1f;
            starAni3.speed = 1f;

            GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundWin);
        } else if (StarCount > 1) {
            starAni1.speed = 1f;
            starAni2.speed = 1f;

            GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundWin);
        } else if (StarCount > 0) {
            starAni1.speed = 1f;

            GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundFail);
        } else {
            starAni1.speed = 0f;
            starAni2.speed = 0f;
            starAni3.speed = 0f;

            GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundFail);
        }
        // Two or more stars counts as a pass. The practise and gold icons show their counts, and
        // the banner is "wonderful" for three stars and "good" otherwise. Text3 then reads
        // continue and RePractiseText reads return; below two, they read return and restudy.
        if (StarCount > 1) {
            PractiseImg.SetActive(true);
            GoldImg.SetActive(true);

            PractiseCountText.text = PractiseCount.ToString();
            GoldCountText.text = GoldCount.ToString();

            if (StarCount > 2) {
                PractiseDone.sprite = Resources.Load("PractiseImg/wonderful", typeof(Sprite)) as Sprite;
            } else {
                PractiseDone.sprite = Resources.Load("PractiseImg/good", typeof(Sprite)) as Sprite;
            }
            LightImage.sprite = Resources.Load("PractiseImg/light_right", typeof(Sprite)) as Sprite;
            Text3.text = "继续学习";
            RePractiseText.text = "返回";
        } else {
            PractiseDone.sprite = Resources.Load("PractiseImg/justSoso", typeof(Sprite)) as Sprite;
            LightImage.sprite = Resources.Load("PractiseImg/light_wrong", typeof(Sprite)) as Sprite;
            Text3.text = "返回";
            RePractiseText.text = "重新学习";
        }
    }
    //查看解析
    public void BtnAnalysisClick() {
        AnalisysImage.SetActive(true);
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // Adds one entry per _TestList item, in order: its analysis, detail answer and comment,
        // joined by line breaks inside a grey styled wrapper. An empty _TestList sends an empty
        // list.
        List<string> analysisList = new List<string>();
        string str;
        for (int i = 0; i < _TestList.Length; i++) {
            str = "<style type=\"text/css\">ff{color=#707070;letter-spacing:5px;font-weight:normal;line-height:25px" +
                "}</style><ff><font color=#606060>" + _TestList[i].analysis + "<br/>" + _TestList[i].detailAnswer +
                "<br/>" + _TestList[i].comment + "</font></ff>";
            analysisList.Add(str);
        }
        AnalysisImageCol.Instance.SetAnalysisView(analysisList);
    }
    //重新学习
    public void BtnRePractiseClick() {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // Uses the same two-star pass rule as SetPractiseResult. After a pass, this button reads
        // return and reloads practicescene with ContinueStudy set to 0. Otherwise it hides the
        // result and icons and invokes OnReStudy, which must be assigned beforehand.
        if (_StarCount > 1) {
            PlayerPrefs.SetInt("ContinueStudy", 0);

            SceneManager.LoadScene("practicescene");
        } else {
            PractiseResultBg.SetActive(false);
            PractiseImg.SetActive(false);
            GoldImg.SetActive(false);
            OnReStudy();
        }
    }
    //取消
    public void BtnNextPractiseClick() {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // Both branches reload practicescene. Only the ContinueStudy value written first differs:
        // 1 after a pass and 0 otherwise.
        if (_StarCount > 1) {
            Debug.Log("继续学习");

            PlayerPrefs.SetInt("ContinueStudy", 1);

            SceneManager.LoadScene("practicescene");
        } else {
            Debug.Log("返回");

            PlayerPrefs.SetInt("ContinueStudy", 0);

            SceneManager.LoadScene("practicescene");
        }
    }
}
