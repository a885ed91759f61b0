// HomeScene's study summary, coupons, knowledge search and summary review, and the summary
// review's term, through the scene as the player sets it up.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Exercises HomeScene's extra panels: the study summary, my coupons and the coupon store,
    /// knowledge search, and summary review. Each test signs in one of the server's accounts
    /// through Home, optionally posting a star update first, and loads HomeScene. It then taps
    /// handlers and reads back texts, sprites, child counts and button states. Post also lets tests
    /// ask the server directly, through Finance and Owned, whether an exchange changed the
    /// account's coins or coupons.
    /// </summary>
    public class HomeExtrasTests
    {
        /// <summary>
        /// Sum, Store, Search and Rev have no trailing slash, so taps on the panel itself add "
        /// handler" while child paths add "/". Tile is appended to a row name to reach that row's
        /// first coupon tile.
        /// </summary>
        const string H = "HomePanal/", Sum = H + "StudySummaryBg(Clone)", S = Sum + "/SettingImg/", My = S + "CouponsContent/",
            Store = H + "CouponsStoreDialog(Clone)", C = Store + "/CouponsContent/", Tile = "/CouponsItem(Clone)",
            Search = H + "SearchKonwledge", Rev = H + "SummaryReview", L = Rev + "/SummaryList/", Item = L + "ContentLayout/SummaryItem(Clone)";

        static string Post(string path, string json)
        {
            // The JSON is sent as UTF-8 with a JSON content type to ConfigXY.ApiUrl plus the path,
            // and the reply's text is returned for the caller to parse.
            return new WWW(ConfigXY.ApiUrl + path, Encoding.UTF8.GetBytes(json), new Dictionary<string, string> { { "Content-Type", "application/json" } }).text;
        }

        /// <summary>Signs in as RecordNumber stores it (the user/login reply, USER_LVS, ConfigXY.UserID), then loads HomeScene.</summary>
        static TestHost Home(string mobile, string before = null)
        {
            var t = new TestHost();
            // The update is posted before sign-in, so the summary fetched later already sees it.
            if (before != null) Post("user/updateExpStar", before);
            return t.SignIn(mobile).Run("scene HomeScene", "wait 1");
        }

        /// <summary>
        /// Only active Text components are read, in hierarchy order, so hidden labels do not shift
        /// the expected arrays.
        /// </summary>
        static string[] Texts(string path) { return TestHost.Find(path).GetComponentsInChildren<Text>().Select(x => x.text).ToArray(); }
        /// <summary>
        /// Reads Button.enabled, the flag the panels switch, rather than interactable.
        /// </summary>
        static bool Enabled(string path) { return TestHost.Get<Button>(path).enabled; }
        static int Count(string path) { return TestHost.Find(path).transform.childCount; }
        static string Sprite(Transform t) { return t.GetComponent<Image>().sprite.name; }
        /// <summary>
        /// Fetches the account through user/info and returns its finance part, which the tests read
        /// for currentCoin.
        /// </summary>
        static UserFinanceManager Finance(int id) { return JsonUtility.FromJson<LoginResult>(Post("user/info", "{\"id\":" + id + "}")).data.userFinanceManager; }
        static int Owned(int id)
        {
            // Counts the chapter and term coupons the server lists for the user id.
            var r = JsonUtility.FromJson<CouponsListResult>(Post("discount/getDiscountsById", "{\"userId\":" + id + "}"));
            return r.data.chapterDisCountList.Count + r.data.termDisCountList.Count;
        }

        [Fact]
        public void StudySummaryShowsRatesAndCyclesTheExamsToPractise()
        {
            // Setting exam 104's stars to 0 for user 1 gives the summary an exam to practise.
            using var t = Home("13800000000", "{\"userId\":1,\"examId\":104,\"starCount\":0}");
            t.Run("tap " + H + "UserInfo/UserInfoBg(Clone) BtnUserPicClick", "wait 1");
            // These are the first six texts of the summary, the fifth being the exam shown first.
            Assert.Equal(new[] { "4", "50%", "50%", "25%", "有理数 有理数的加减法I", "2" }, Texts(S).Take(6));
            t.Run("tap " + Sum + " BtnRefreshClick");
            Assert.Equal("有理数 有理数的加减法II", TestHost.Text(S + "TextContentTitle"));
            // Three refreshes in all, starting from the first exam, leave the second exam showing
            // again, so the list wraps around. The practice popup opened from it shows that exam.
            t.Run("tap " + Sum + " BtnRefreshClick", "tap " + Sum + " BtnRefreshClick", "tap " + Sum + " BtnExmClick");
            Assert.Equal(new[] { "有理数 有理数的加减法II", "20", "10" }, Texts(H + "OpenExmPopBg(Clone)"));
            t.Run("tap " + H + "OpenExmPopBg(Clone) BtnLearnClick", "wait 0.1");
            // Learning stores the exam's id for ExampleShow before the scene changes.
            Assert.Equal(104, PlayerPrefs.GetInt("ExampleId"));
            Assert.Equal("ExampleShow", Engine.ActiveScene);
        }

        [Fact]
        public void NothingToPractiseDisablesRefreshAndTitle()
        {
            using var t = Home("13800000002");
            t.Run("tap " + H + "UserInfo/UserInfoBg(Clone) BtnUserPicClick", "wait 1");
            Assert.Equal("暂无需要强化的例题", TestHost.Text(S + "TextContentTitle"));
            Assert.Equal("", TestHost.Text(S + "TextContentCount"));
            // Both the refresh and title buttons are turned off, so no empty exam can be opened.
            Assert.False(Enabled(S + "BtnRefresh") || Enabled(S + "TextContentTitle"));
            t.Run("tap " + Sum + " BtnCancleClick");
            Assert.False(TestHost.Active(Sum));
            TestHost.NoExceptions();
        }

        [Fact]
        public void MyCouponsFillTheirRowsAndMarkAnEmptyOne()
        {
            using var t = Home("13800000002");
            t.Run("tap " + H + "UserInfo/UserInfoBg(Clone) BtnUserPicClick", "wait 1");
            // The one owned chapter coupon fills the first row. The term row has no children, and
            // the empty-term marker shows instead.
            Assert.Equal(new[] { "8", "100" }, Texts(My + "HorizontalLayout" + Tile));
            Assert.Equal("coupons_item1", Sprite(TestHost.Find(My + "HorizontalLayout" + Tile).transform));
            Assert.Equal(0, Count(My + "HorizontalLayout2"));
            Assert.True(TestHost.Active(My + "EmptyTerm") && !TestHost.Active(My + "EmptyChapter"));
            // Owned coupons take no check mark when tapped.
            t.Run("tap " + My + "HorizontalLayout" + Tile + " OnClick");
            Assert.False(TestHost.Active(My + "HorizontalLayout" + Tile + "/Checked"));
        }

        [Fact]
        public void StoreFromTheSummaryBuysTheCheckedCouponAndRefreshesMyCoupons()
        {
            using var t = Home("13800000000");
            t.Run("tap " + H + "UserInfo/UserInfoBg(Clone) BtnUserPicClick", "wait 1");
            // User 1 starts without coupons, so both empty markers show.
            Assert.True(TestHost.Active(My + "EmptyChapter") && TestHost.Active(My + "EmptyTerm"));
            // Opens the store from the summary's coupon area.
            t.Run("tap " + My.TrimEnd('/') + " BtnOpenStore", "wait 1");
            Assert.Equal(new[] { 2, 2 }, new[] { Count(C + "HorizontalLayout"), Count(C + "HorizontalLayout2") });
            Assert.Equal(new[] { "9", "150" }, Texts(C + "HorizontalLayout2" + Tile));
            t.Run("tap " + C + "HorizontalLayout" + Tile + " OnClick", "tap " + C.TrimEnd('/') + " OnClickExchange", "wait 0.5");
            Assert.Equal("折扣卷兑换成功，您再购买课程的时候可以使用！", TestHost.Text(Store + "/PromptDialog(Clone)/PromptImg/DialogText"));
            // Coins fall to 200, 100 below the 300 the home header shows for this account, which
            // matches the price on the 8/100 coupon that now appears among my coupons.
            Assert.Equal(200, Finance(1).currentCoin);
            // Three seconds after the prompt, the store closes and my coupons are fetched again,
            // so the new coupon replaces the empty marker.
            t.Run("wait 3");
            Assert.False(TestHost.Active(Store));
            Assert.Equal(new[] { "8", "100" }, Texts(My + "HorizontalLayout" + Tile));
            Assert.False(TestHost.Active(My + "EmptyChapter"));
            TestHost.NoExceptions();
        }

        [Fact]
        public void StoreChecksOneTileAcrossRowsAndSendsNothingUnchecked()
        {
            using var t = Home("13800000000");
            // With nothing checked, the exchange shows no prompt and the server lists no coupon
            // afterwards.
            t.Run("tap " + H + "UnitScrollView BtnOpenCoupons", "wait 1", "tap " + C.TrimEnd('/') + " OnClickExchange", "wait 1");
            Assert.Null(TestHost.Find(Store + "/PromptDialog(Clone)"));
            Assert.Equal(0, Owned(1));
            string ch = C + "HorizontalLayout" + Tile, term = C + "HorizontalLayout2" + Tile;
            // Checking a term tile clears the chapter tile's check and the reverse, so only one
            // tile across both rows is checked at a time.
            t.Run("tap " + ch + " OnClick", "tap " + term + " OnClick");
            Assert.True(TestHost.Active(term + "/Checked") && !TestHost.Active(ch + "/Checked"));
            t.Run("tap " + ch + " OnClick");
            Assert.True(TestHost.Active(ch + "/Checked") && !TestHost.Active(term + "/Checked"));
            Assert.Equal(3, PlayerPrefs.GetInt("open_coupons_type"));
        }

        [Fact]
        public void TooLittleGoldShowsTheServersMessageAndKeepsTheStore()
        {
            using var t = Home("13800000004");
            t.Run("tap " + H + "UnitScrollView BtnOpenCoupons", "wait 1", "tap " + C + "HorizontalLayout" + Tile + " OnClick",
                "tap " + C.TrimEnd('/') + " OnClickExchange", "wait 0.5");
            // With too little gold, the server's own message is shown.
            Assert.Equal("金币不足", TestHost.Text(Store + "/PromptDialog(Clone)/PromptImg/DialogText"));
            // The store stays open after the prompt's time is up, and the server records no coupon
            // for user 5.
            t.Run("wait 4");
            Assert.True(TestHost.Active(Store));
            Assert.Equal(0, Owned(5));
        }

        [Fact]
        public void KnowledgeSearchShowsTheExplanationOrTheServersMessage()
        {
            using var t = Home("13800000000");
            t.Run("open " + Search, "type " + Search + "/SearchPages/InputField/Text 有理数", "tap " + Search + " clickSearchButton", "wait 1");
            // The result is shown in the one UniWebView among the scene roots.
            var web = Engine.Roots.Select(r => r.GetComponent<UniWebView>()).Single(w => w != null);
            Assert.True(web.shown && web.html.Contains("整数和分数统称为"));
            Assert.True(TestHost.Active(Search + "/ContentPages") && !TestHost.Active(Search + "/SearchPages"));
            // "More" hides the web view and returns to the search page.
            t.Run("tap " + Search + " clickMoreButton");
            Assert.False(web.shown);
            // An unknown term gives the server's not-found message and leaves the content page
            // hidden.
            t.Run("type " + Search + "/SearchPages/InputField/Text 圆周率", "tap " + Search + " clickSearchButton", "wait 1");
            Assert.Equal("没有找到相关的知识点", TestHost.Text(Search + "/SearchPages/PromptDialog(Clone)/PromptImg/DialogText"));
            Assert.False(web.shown || TestHost.Active(Search + "/ContentPages"));
            string api = ConfigXY.ApiUrl;
            ConfigXY.ApiUrl = api + "gone/"; // a failed request: the server answers 404 with no body
            t.Run("tap " + Search + " clickSearchButton", "wait 1");
            // ApiUrl is restored right after the failed request and before the asserts, so later
            // steps reach the server.
            ConfigXY.ApiUrl = api;
            Assert.Equal("获取数据失败，请稍后重试！", TestHost.Text(Search + "/SearchPages/PromptDialog(Clone)/PromptImg/DialogText"));
            // onClickBack1 closes both the search panel and its web view.
            t.Run("type " + Search + "/SearchPages/InputField/Text 绝对值", "tap " + Search + " clickSearchButton", "wait 1", "tap " + Search + " onClickBack1");
            Assert.False(web.shown || TestHost.Active(Search));
            TestHost.NoExceptions();
        }

        [Fact]
        public void EmptyQueryIsRefusedWithoutAsking()
        {
            using var t = Home("13800000000");
            t.Run("open " + Search, "tap " + Search + " clickSearchButton", "wait 1");
            Assert.Equal("查询知识点不能为空！", TestHost.Text(Search + "/SearchPages/PromptDialog(Clone)/PromptImg/DialogText"));
            // The empty-query text must never appear in Engine.Log.
            Assert.DoesNotContain(Engine.Log, l => l.Contains("查询知识点不能为空"));
        }

        [Fact]
        public void SummaryReviewListsExamsAndShowsTheNotesOfOne()
        {
            using var t = Home("13800000000");
            t.Run("open " + Rev, "wait 1");
            var items = TestHost.Find(L + "ContentLayout").transform;
            // These are the first chapter's five exam titles.
            Assert.Equal("正数和负数I 正数和负数II 有理数的加减法I 有理数的加减法II 绝对值", string.Join(" ", Texts(L + "ContentLayout")));
            // Items alternate between two background sprites.
            Assert.Equal(new[] { "bg_summary_item1", "bg_summary_item2" }, new[] { Sprite(items.GetChild(0)), Sprite(items.GetChild(1)) });
            // The first item opens its notes and hides the list.
            t.Run("tap " + Item + " OnClick");
            Assert.Equal(new[] { "负数的加法容易弄错符号", "用数轴理解正负数", "先判断符号再计算" }, Texts(Rev + "/SummaryDetail"));
            Assert.False(TestHost.Active(Rev + "/SummaryList"));
            // Back, then the right arrow to the next chapter, where tapping the first item leaves
            // the list showing and opens no notes.
            t.Run("tap " + Rev + " OnClickBack", "tap " + Rev + " OnClickRightBtn", "wait 1", "tap " + Item + " OnClick");
            Assert.Equal(new[] { "整式", "合并同类项I", "合并同类项II" }, Texts(L + "ContentLayout"));
            Assert.True(TestHost.Active(Rev + "/SummaryList") && !TestHost.Active(Rev + "/SummaryDetail"));
            TestHost.NoExceptions();
        }

        [Fact]
        public void SummaryReviewArrowsAreEnabledAsTheEndsAllow()
        {
            using var t = Home("13800000000");
            t.Run("open " + Rev, "wait 1");
            // On the first chapter, left is off and right is on. The second chapter is the last,
            // so there right is off and left is on.
            Assert.Equal(new[] { false, true }, new[] { Enabled(L + "BtnLeft"), Enabled(L + "BtnRight") });
            t.Run("tap " + Rev + " OnClickRightBtn", "wait 1");
            Assert.Equal("第二章", TestHost.Text(L + "ChapterName"));
            Assert.Equal(new[] { true, false }, new[] { Enabled(L + "BtnLeft"), Enabled(L + "BtnRight") });
            t.Run("tap " + Rev + " OnClickLeftBtn", "wait 1");
            Assert.Equal("第一章", TestHost.Text(L + "ChapterName"));
            Assert.Equal(new[] { false, true }, new[] { Enabled(L + "BtnLeft"), Enabled(L + "BtnRight") });
        }

        [Fact]
        public void SummaryReviewListsTheStoredTermsChapters()
        {
            using var t = Home("13800000004");
            t.Run("open " + Rev, "wait 1");
            // 13800000004's stored term lists its own chapters, three of them.
            Assert.Equal("相交线", TestHost.Text(Item + "/Text"));
            Assert.Equal(3, Count(L + "ContentLayout"));
        }
    }
}
