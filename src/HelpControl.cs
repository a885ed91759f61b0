/*
 * Runs a help panel with two tabs, each a paged image viewer. The learning tab shows LearingImages
 * with DotsLight page markers, tracked by index. The raiders tab shows RaidersImages with
 * DotsLightRaiders, tracked by indexRaider. The tab methods swap the big and small tab graphics
 * and the page managers and return the chosen tab to page 0. The arrow methods move one page and
 * show each arrow either as its normal image or as its grey pair, greying one at the first or last
 * page.
 */
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;
using UnityEngine;
using UnityEngine.UI;

public class HelpControl : MonoBehaviour
{
    public GameObject HelpShdow;
    public GameObject HelpBg;
    //游戏玩法1
    public GameObject LearningprocessBig;
    //游戏玩法2
    public GameObject LearningprocessSmall;
    //游戏玩法3
    public GameObject SeniorRaidersBig;
    //游戏玩法4
    public GameObject SeniorRaidersSmall;
    /// <summary>
    /// Entry i is learning page i, and the same index selects its marker in DotsLight.
    /// </summary>
    public Image[] LearingImages;
    public Image[] RaidersImages;
    public Image[] DotsLight;
    public Image[] DotsLightRaiders;
    //页面切换1
    public GameObject LearningprocessManager;
    //页面切换2
    public GameObject SeniorRaidersManager;
    //图文介绍底部点位左右按钮
    public Image ArrowLeft;
    public Image ArrowLeftGray;
    public Image ArrowRight;
    public Image ArrowRightGray;
    //过关宝典底部点位左右按钮
    public Image ArrowLeftS;
    public Image ArrowLeftGrayS;
    public Image ArrowRightS;
    public Image ArrowRightGrayS;
    //学习过程
    int index;
    //高手进阶
    int indexRaider;
    void Start()
    {

    }

    void Update()
    {

    }
    /// <summary>
    /// 学习过程
    /// </summary>
    public void ClickLearningProcess()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // The page shown before is hidden first; otherwise it would stay visible next to page 0.
        DotsLight[index].gameObject.SetActive(false);
        LearingImages[index].gameObject.SetActive(false);
        index = 0;
        DotsLight[0].gameObject.SetActive(true);
        LearingImages[0].gameObject.SetActive(true);
        LearningprocessBig.SetActive(true);
        LearningprocessSmall.SetActive(false);
        SeniorRaidersSmall.SetActive(true);
        SeniorRaidersBig.SetActive(false);
        LearningprocessManager.SetActive(true);
        SeniorRaidersManager.SetActive(false);

        // At page 0 the left arrow is grey and the right one is normal.
        ArrowLeft.gameObject.SetActive(false);
        ArrowLeftGray.gameObject.SetActive(true);
        ArrowRight.gameObject.SetActive(true);
        ArrowRightGray.gameObject.SetActive(false);
    }
    /// <summary>
    /// 高手进阶
    /// </summary>
    public void ClickSeniorRaiders()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // The same reset as ClickLearningProcess, applied to the raiders pages and their S arrows.
        DotsLightRaiders[indexRaider].gameObject.SetActive(false);
        RaidersImages[indexRaider].gameObject.SetActive(false);
        indexRaider = 0;
        DotsLightRaiders[0].gameObject.SetActive(true);
        RaidersImages[0].gameObject.SetActive(true);
        LearningprocessBig.SetActive(false);
        LearningprocessSmall.SetActive(true);
        SeniorRaidersSmall.SetActive(false);
        SeniorRaidersBig.SetActive(true);
        LearningprocessManager.SetActive(false);
        SeniorRaidersManager.SetActive(true);

        ArrowLeftS.gameObject.SetActive(false);
        ArrowLeftGrayS.gameObject.SetActive(true);
        ArrowRightS.gameObject.SetActive(true);
        ArrowRightGrayS.gameObject.SetActive(false);
    }
    /// <summary>
    /// 图片向左
    /// </summary>
    public void ClickArrowLeft()
    {
        // index is lowered before use, so this needs index to be at least 1; from 0 it would index
        // -1.
        index--;
        LearingImages[index].gameObject.SetActive(true);
        LearingImages[index + 1].gameObject.SetActive(false);
        DotsLight[index].gameObject.SetActive(true);
        DotsLight[index + 1].gameObject.SetActive(false);
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // Both arrows are set to normal first, so leaving the last page restores the right arrow;
        // the check below greys the left one only at page 0.
        ArrowLeft.gameObject.SetActive(true);
        ArrowLeftGray.gameObject.SetActive(false);
        ArrowRight.gameObject.SetActive(true);
        ArrowRightGray.gameObject.SetActive(false);
        if (index <= 0)
        {
            ArrowLeft.gameObject.SetActive(false);
            ArrowLeftGray.gameObject.SetActive(true);

            return;
        }
    }
    /// <summary>
    /// 图片向右
    /// </summary>
    public void ClickArrowRight()
    {
        // Example: from page 3, index becomes 4, image and dot 4 are shown and 3 is hidden, and
        // because 4 is the last page the right arrow turns grey.
        index++;
        LearingImages[index].gameObject.SetActive(true);
        LearingImages[index - 1].gameObject.SetActive(false);
        DotsLight[index].gameObject.SetActive(true);
        DotsLight[index - 1].gameObject.SetActive(false);
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        ArrowLeft.gameObject.SetActive(true);
        ArrowLeftGray.gameObject.SetActive(false);
        ArrowRight.gameObject.SetActive(true);
        ArrowRightGray.gameObject.SetActive(false);
        // Page 4 is the last learning page; raiders pages stop at 5 in ClickArrowRightRaiders.
        if (index >= 4)
        {
            ArrowRight.gameObject.SetActive(false);
            ArrowRightGray.gameObject.SetActive(true);

            return;
        }
    }

    public void ClickArrowLeftRaiders()
    {
        // Mirrors ClickArrowLeft on the raiders arrays, so indexRaider must be at least 1.
        indexRaider--;
        RaidersImages[indexRaider].gameObject.SetActive(true);
        RaidersImages[indexRaider + 1].gameObject.SetActive(false);
        DotsLightRaiders[indexRaider].gameObject.SetActive(true);
        DotsLightRaiders[indexRaider + 1].gameObject.SetActive(false);
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        ArrowLeftS.gameObject.SetActive(true);
        ArrowLeftGrayS.gameObject.SetActive(false);
        ArrowRightS.gameObject.SetActive(true);
        ArrowRightGrayS.gameObject.SetActive(false);
        if (indexRaider <= 0)
        {
            ArrowLeftS.gameObject.SetActive(false);
            ArrowLeftGrayS.gameObject.SetActive(true);
            return;
        }
    }
    public void ClickArrowRightRaiders()
    {
        // indexRaider 5 is the last raiders page, where the right S arrow turns grey.
        indexRaider++;
        RaidersImages[indexRaider].gameObject.SetActive(true);
        RaidersImages[indexRaider - 1].gameObject.SetActive(false);
        DotsLightRaiders[indexRaider].gameObject.SetActive(true);
        DotsLightRaiders[indexRaider - 1].gameObject.SetActive(false);
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        ArrowLeftS.gameObject.SetActive(true);
        ArrowLeftGrayS.gameObject.SetActive(false);
        ArrowRightS.gameObject.SetActive(true);
        ArrowRightGrayS.gameObject.SetActive(false);
        if (indexRaider >= 5)
        {
            ArrowRightS.gameObject.SetActive(false);
            ArrowRightGrayS.gameObject.SetActive(true);
            return;
        }
    }
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void ClickClose()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // Only the learning tab is reset here; indexRaider keeps its value until
        // ClickSeniorRaiders hides that page and returns to 0.
        HelpBg.GetComponent<EasingDemoCol>().elapsed = 0;
        HelpShdow.SetActive(false);
        LearningprocessManager.SetActive(true);
        SeniorRaidersManager.SetActive(false);
        LearningprocessBig.SetActive(true);
        LearningprocessSmall.SetActive(false);
        SeniorRaidersSmall.SetActive(true);
        SeniorRaidersBig.SetActive(false);
        DotsLight[index].gameObject.SetActive(false);
        LearingImages[index].gameObject.SetActive(false);
        index = 0;
        DotsLight[0].gameObject.SetActive(true);
        LearingImages[0].gameObject.SetActive(true);
        ArrowLeft.gameObject.SetActive(false);
        ArrowLeftGray.gameObject.SetActive(true);
        ArrowRight.gameObject.SetActive(true);
        ArrowRightGray.gameObject.SetActive(false);


    }
}
