/*
 * Shows one exam entry as a list cell. SetValue stores the item, copies its text and picks a
 * background by whether a summary exists. OnClick then uses that stored flag and item, so SetValue
 * must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.AudioFrame.Core;
using Assets.Scripts.Common.AudioFrame;

public class SummaryItemCol : MonoBehaviour
{
    public Image bg;
    public Text text;
    public bool hasSummary;
    public delegate void OnBtnOpenSummaryClick(ExamsItem examsItem);
    public OnBtnOpenSummaryClick onBtnOpenSummaryClick;

    private ExamsItem examsItem;
    public void SetValue(ExamsItem examsItem)
    {
        this.examsItem = examsItem;
        this.text.text = examsItem.text;
        // No summary means sum is null or all three fields are null; an empty string still counts.
        if (examsItem.sum == null || 
            (examsItem.sum.yourFind == null && examsItem.sum.yourInspiration == null && examsItem.sum.yourStudy == null))
        {
            hasSummary = false;
            bg.sprite = Resources.Load("summaryRes/bg_summary_item2", typeof(Sprite)) as Sprite;
        }
        else{
            hasSummary = true;
            bg.sprite = Resources.Load("summaryRes/bg_summary_item1", typeof(Sprite)) as Sprite;
        }
    }

    public void OnClick()
    {
        if(this.hasSummary)
        {
            GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
            // The callback must be assigned before a click.
            onBtnOpenSummaryClick(examsItem);
        }
    }
}
