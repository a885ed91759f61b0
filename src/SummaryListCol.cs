/*
 * Shows the summaries a learner wrote, chapter by chapter. RquestUnit posts a chapter list
 * request, and its callback stores the list in unitList, picks the first chapter and requests that
 * chapter's exams. The exams callback rebuilds the items under ContentLayout. The arrow handlers
 * move currIndex through unitList.data and request again, turning each arrow off at its end of the
 * list. Clicking an item hides SummaryList and fills SummaryDetail, and OnClickBack swaps the two
 * back.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;

public class SummaryListCol : MonoBehaviour
{
    //Item
    public GameObject SummaryItem;
    //父对象
    public GameObject ContentLayout;
    public GameObject SummaryList;
    public GameObject SummaryDetail;

    //左右按钮
    public GameObject BtnLeft;
    public GameObject BtnRight;

    public Text chapterName; //章名
    public Text ChapterName { get { return chapterName; } set { chapterName = value; } } //章名
    public GameObject Nodata; //暂无回顾   

    public Text SummaryDetail1;
    public Text SummaryDetail2;
    public Text SummaryDetail3;

    /// <summary>
    /// Chapter list from the first request. It is assigned only when a non-null reply arrives, and
    /// the arrow handlers index into its data.
    /// </summary>
    private UnitListArray unitList;
    /// <summary>
    /// Index into unitList.data of the chapter being shown. It is reset to 0 whenever a chapter
    /// list arrives.
    /// </summary>
    private int currIndex;

    //相关key		
    //	yourFind 你发现的问题
    //	yourStudy 你学到的知识
    //	yourInspiration 你得到的启发

    void Start()
    {
        RquestUnit();
        // Both arrows start off, because their handlers read unitList. The right one is enabled by
        // the chapter list callback.
        BtnLeft.GetComponent<Button>().enabled = false;
        BtnRight.GetComponent<Button>().enabled = false;
    }

    public void RquestUnit()
    {
        //查询主单元id
        Request request = new Request();
        JsonData jsonunit = new JsonData();
        jsonunit["subMaj"] = new JsonData();
        // Fixed ids are sent along with the grade, term and user read from UserInfoManager.
        jsonunit["subMaj"]["majorid"] = 16;
        jsonunit["subMaj"]["subjectid"] = UserInfoManager.Instance.GetCurrGradeCode();
        jsonunit["subMaj"]["vol"] = UserInfoManager.Instance.GetCurrTermCode();//本期
        jsonunit["textBook"] = new JsonData();
        jsonunit["textBook"]["id"] = 3;
        jsonunit["userStar"] = new JsonData();
        jsonunit["userStar"]["userId"] = UserInfoManager.Instance.GetUserId();
        string jsonRequest = jsonunit.ToJson();
        // The reply arrives later in OnMainUnitContentReady and may be null.
        StartCoroutine(request.IPostData("chapter/chapterList", jsonRequest, OnMainUnitContentReady));
    }

    /// <summary>
    /// Called when the chapter list request finishes; a null result or a list without chapters
    /// leaves the view empty and both arrows disabled.
    /// </summary>
    private void OnMainUnitContentReady(string jsonResult)
    {
        print("----------------------------------");
        if (jsonResult == null)
            return;

        // JsonUtility fills the serializable UnitListArray. Only data[].id is read from it here.
        unitList = JsonUtility.FromJson<UnitListArray>(jsonResult);
        if (unitList.data.Length == 0)
            return;

        currIndex = 0;
        // Only the first chapter's exams load here. The others load when the arrows move
        // currIndex.
        RequestExams(unitList.data[currIndex].id);

        // With a single chapter, e.g. data.Length 1, both arrows stay off.
        if (unitList.data.Length > 1)
        {
            BtnRight.GetComponent<Button>().enabled = true;
        }
    }

    /// <summary>
    /// 请求练习册/课后作业
    /// </summary>
    /// <param name="_unitId"></param>
    private void RequestExams(int _unitId)
    {
        // Hidden before each request so that an earlier chapter's empty state doesn't linger. The
        // callback shows it again on a null reply or when no items are built.
        Nodata.SetActive(false);

        Request request = new Request();
        JsonData jsoninfo = new JsonData();
        jsoninfo["userId"] = ConfigXY.UserID;
        jsoninfo["id"] = _unitId;

        string jsonRequest = jsoninfo.ToJson();
        // Each arrow click issues a new request, and its reply rebuilds the list in
        // OnMainContentReady.
        StartCoroutine(request.IPostData("exam/cp/q/exam", jsonRequest, OnMainContentReady));
    }

    private void OnMainContentReady(string jsonResult)
    {
        print("----------------------------------\n\r" + jsonResult);

        if (jsonResult == null)
        {
            Nodata.SetActive(true);
            return;
        }

        PractiseResultModel resultInfo = JsonUtility.FromJson<PractiseResultModel>(jsonResult);

        int chaptercount = resultInfo.data.Length;

        //清空父对象
        for (int i = 0; i < ContentLayout.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount doesn't shrink inside
            // this loop and every old item is reached.
            Destroy(ContentLayout.transform.GetChild(i).gameObject);
        }

        // Exams from all units are flattened into one list, each labelled with its unit's name.
        List<ExamsItem> items = new List<ExamsItem>();

        // 循环单元           
        for (int i = 0; i < resultInfo.data.Length; i++)
        {
            // A unit with no name ends the scan, so every later unit is skipped as well.
            if (resultInfo.data[i].name == null)
                break;
            string value = null;
            //循环考试
            for (int j = 0; j < resultInfo.data[i].exams.Length; j++)
            {
                // A unit with several exams suffixes each one with GetLoumaNumber(j + 1), e.g.
                // three exams get (1), (2) and (3) after the unit name. A single exam keeps the
                // plain name.
                if (resultInfo.data[i].exams.Length > 1)
                {
                    value = resultInfo.data[i].name + NumberSwitchController.GetLoumaNumber(j + 1);
                }
                else
                {
                    value = resultInfo.data[i].name;
                }
                // The label is written into the ExamsItem itself, which SummaryItemCol receives
                // through SetValue.
                resultInfo.data[i].exams[j].text = value;
                items.Add(resultInfo.data[i].exams[j]);
            }
        }

        for (int i = 0; i < items.Count; i++)
        {
            // addChild returns null only when SummaryItem or ContentLayout is unset. Then no item
            // can be built, so the loop stops.
            GameObject obj = addChild(SummaryItem, ContentLayout);
            if (obj == null)
                break;
            // Instantiate copies the template's active state, so each copy is switched on here.
            obj.SetActive(true);

            SummaryItemCol li_item = obj.transform.GetComponent<SummaryItemCol>();
            // When opened, the item hands its ExamsItem back to this panel.
            li_item.onBtnOpenSummaryClick = BtnOpenSummaryDetailClick;
            li_item.SetValue(items[i]);
        }
        if (items.Count == 0)
        {
            Nodata.SetActive(true);
        }
    }

    /// <summary>
    /// 增加子对象
    /// </summary>
    /// <param name="chaildObject"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static GameObject addChild(GameObject chaildObject, GameObject parent)
    {
        // Null input yields null instead of throwing, so callers must check the result.
        if (chaildObject == null || parent == null)
        {
            return null;
        }
        GameObject go = UnityEngine.GameObject.Instantiate(chaildObject);
        // Passing false keeps the prefab's local transform instead of its world position. Position
        // and scale are then reset so that the layout places the item.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public void OnClickLeftBtn()
    {
        if (currIndex > 0)
        {
            // GameMusic is looked up by name on every click, so it must exist in the scene.
            GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
            currIndex--;
            // The heading shows the one-based chapter number, e.g. currIndex 1 after the decrement
            // passes 2 to NumberToChinese.
            chapterName.text = string.Format("第{0}章", NumberSwitchController.NumberToChinese(currIndex + 1));
            RequestExams(unitList.data[currIndex].id);
            // The left arrow turns off on reaching index 0. The right arrow is always re-enabled,
            // because moving left leaves a chapter to the right.
            if (currIndex == 0)
            {
                BtnLeft.GetComponent<Button>().enabled = false;
            }
            else
            {
                BtnLeft.GetComponent<Button>().enabled = true;
            }

            BtnRight.GetComponent<Button>().enabled = true;
        }

    }

    public void OnClickRightBtn()
    {
        if (currIndex < unitList.data.Length)
        {
            GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
            currIndex++;
            chapterName.text = string.Format("第{0}章", NumberSwitchController.NumberToChinese(currIndex + 1));
            RequestExams(unitList.data[currIndex].id);
            // The right arrow turns off at the last index, e.g. with 3 chapters it disables when
            // currIndex reaches 2.
            if (currIndex == unitList.data.Length - 1)
            {
                BtnRight.GetComponent<Button>().enabled = false;
            }
            else
            {
                BtnRight.GetComponent<Button>().enabled = true;
            }

            BtnLeft.GetComponent<Button>().enabled = true;
        }
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void OnClickBack()
    {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        // Only visibility changes here. The list items were kept, so nothing is requested again.
        SummaryList.SetActive(true);
        SummaryDetail.SetActive(false);
    }

    /// <summary>
    /// 点击回顾查看详情
    /// </summary>
    /// <param name="examsItem"></param>
    private void BtnOpenSummaryDetailClick(ExamsItem examsItem)
    {
        SummaryList.SetActive(false);
        SummaryDetail.SetActive(true);

        // Each null or empty field falls back to a fixed placeholder text.
        SummaryDetail1.text = String.IsNullOrEmpty(examsItem.sum.yourFind) ? "暂无发现的问题" : examsItem.sum.yourFind;
        SummaryDetail2.text = String.IsNullOrEmpty(examsItem.sum.yourStudy) ? "暂无学到的知识" : examsItem.sum.yourStudy;
        SummaryDetail3.text = String.IsNullOrEmpty(examsItem.sum.yourInspiration) ? "暂无获得的启发" : examsItem.sum.yourInspiration;
    }
}
