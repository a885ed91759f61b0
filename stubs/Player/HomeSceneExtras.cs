// The host's set-up of HomeScene's knowledge search and summary review panels (see HomeScene.cs).
// Both start hidden; a home button opens each (`open HomePanal/SearchKonwledge`, `open HomePanal/SummaryReview`),
// and their buttons call the panel's own script.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static partial void HomeSceneExtras(GameObject homePanal)
        {
            GameObject search = Obj("SearchKonwledge", homePanal, false);
            GameObject pages = Obj("SearchPages", search), content = Obj("ContentPages", search, false);
            Add<SearchKonwledge>(search, s =>
            {
                s.inputContent = Label("Text", Obj("InputField", pages));
                s.searchButton = Img("SearchButton", pages);
                s.searchPages = pages;
                s.contentPages = content;
                s.konwledgePanel = search;
            });

            GameObject review = Obj("SummaryReview", homePanal, false);
            GameObject list = Obj("SummaryList", review), detail = Obj("SummaryDetail", review, false);
            Image item = Btn("SummaryItem", list, null, false);
            Add<SummaryItemCol>(item.gameObject, c => { c.bg = item; c.text = Label("Text", item.gameObject); });
            Add<SummaryListCol>(review, c =>
            {
                c.SummaryItem = item.gameObject;
                c.ContentLayout = Obj("ContentLayout", list);
                c.SummaryList = list;
                c.SummaryDetail = detail;
                c.BtnLeft = Btn("BtnLeft", list).gameObject;
                c.BtnRight = Btn("BtnRight", list).gameObject;
                c.chapterName = Label("ChapterName", list, "第一章");
                c.Nodata = Label("Nodata", list, "暂无回顾", false).gameObject;
                c.SummaryDetail1 = Label("SummaryDetail1", detail);
                c.SummaryDetail2 = Label("SummaryDetail2", detail);
                c.SummaryDetail3 = Label("SummaryDetail3", detail);
            });
        }
    }
}
