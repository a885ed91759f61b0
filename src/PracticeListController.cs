/*
 * Renders one cell in a lesson grid. setItemValue stores its row and column and shows a title plus
 * either three star toggles, a not-done image or a VIP image. The two shorter overloads call the
 * full one: one forces the done state, the other forces zero stars and not done. A click plays a
 * sound and hands the stored row and column to OnLesson. For that reason setItemValue must run
 * before any click, and OnLesson must be assigned, because it is called without a null check.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.AudioFrame.Core;
using Assets.Scripts.Common.AudioFrame;

public class PracticeListController : MonoBehaviour
{
    #region Delegate - 代理
    /// <summary>
    /// 响应行/列点击的代理
    /// </summary>
    /// <param name="row">行</param>
    /// <param name="column">列</param>
    public delegate void onLessonClickDelegate(int row, int column);
    #endregion

    #region Public Section - 公共设置部分
    /// <summary>
    /// 标题文本
    /// </summary>
    [SerializeField]
    public Text titleText;

    /// <summary>
    /// 星星图标
    /// </summary>
    [SerializeField]
    public Toggle start1;
    /// <summary>
    /// 星星图标
    /// </summary>
    [SerializeField]
    public Toggle start2;
    /// <summary>
    /// 星星图标
    /// </summary>
    [SerializeField]
    public Toggle start3;
    /// <summary>
    /// 未学习图片
    /// </summary>
    [SerializeField]
    public Image noDoneImg;

    /// <summary>
    /// 会员专享小节
    /// </summary>
    [SerializeField]
    public Image vipImg;
    #endregion


    #region Private Section - 私有设置部分
    /// <summary>
    /// 行号
    /// </summary>
    private int _row;
    /// <summary>
    /// 列号
    /// </summary>
    private int _column;

    /// <summary>
    /// Receives the row and column passed to setItemValue when the cell is clicked.
    /// </summary>
    public onLessonClickDelegate OnLesson;
    #endregion

    #region Public Methods
    public void setItemValue(int row, int column, string lessonStr, int starCount, bool hasDone, bool isVipSection)
    {
        _row = row;
        _column = column;
        titleText.text = lessonStr;
        // Stars show whenever there is a score or the lesson is done. For example, starCount 2
        // lights start1 and start2 and leaves start3 off, while done with 0 stars shows three
        // unlit stars.
        if (starCount > 0 || hasDone)
        {
            start1.gameObject.SetActive(true);
            start2.gameObject.SetActive(true);
            start3.gameObject.SetActive(true);
            noDoneImg.gameObject.SetActive(false);
            vipImg.gameObject.SetActive(false);
            start1.isOn = starCount > 0;
            start2.isOn = starCount > 1;
            start3.isOn = starCount > 2;
        }
        else
        {
            start1.gameObject.SetActive(false);
            start2.gameObject.SetActive(false);
            start3.gameObject.SetActive(false);
            // An unattempted lesson shows the VIP badge if it is members-only and the not-done
            // image otherwise.
            if (isVipSection)
            {
                noDoneImg.gameObject.SetActive(false);
                vipImg.gameObject.SetActive(true);
            }
            else
            {
                noDoneImg.gameObject.SetActive(true);
                vipImg.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// hasDone is passed as true, so the stars branch is always taken, even when starCount is 0.
    /// </summary>
    public void setItemValue(int row, int column, string lessonStr, int starCount)
    {
        //默认没有做完和Vip小节为假-
        setItemValue(row, column, lessonStr, starCount, true, false);
    }

    /// <summary>
    /// Zero stars and hasDone false always reach the else branch, so only the VIP or not-done image
    /// appears.
    /// </summary>
    public void setItemValue(int row, int column, string lessonStr, bool isVipSection)
    {
        setItemValue(row, column, lessonStr, 0, false, isVipSection);
    }

    public void onLessonClicked()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        //回调
        OnLesson(_row, _column);
    }

    #endregion
}
