// The practice path (practicescene), signed in as a seeded user.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test signs in a fresh TestHost, loads the practice scene for a chapter and reads the
    /// path back through object paths. Item, Stars, Mark and PopTitle turn those paths into plain
    /// values that the asserts compare.
    /// </summary>
    public class PracticeTests
    {
        /// <summary>
        /// Scroll is the path's scroll view and Pop is the exam pop-up. Item paths and the pop-up's
        /// buttons all hang off these two roots.
        /// </summary>
        const string Scroll = "PracticePanal/BackGround/UserInfo/PracticeScrollRect", Pop = "PracticePanal/OpenExmPopBg(Clone)";
        /// <summary>
        /// Appends "#" and n to pick the nth CloudItem(Clone) under the layout. The tests count n
        /// from 1, so Item(1) is the leftmost exam.
        /// </summary>
        static string Item(int n) { return Scroll + "/HorizontalLayout/CloudItem(Clone)#" + n; }

        /// <summary>Signs in as the app does (RecordNumber), stores the chapter as the chapter list does
        /// (UnitListControll), then loads practicescene.</summary>
        static TestHost Open(string mobile, int chapter)
        {
            // SignIn posts the login and saves the user before any scene loads, and unitId is
            // written before the scene command, so the practice scene finds both when it starts.
            var t = new TestHost().SignIn(mobile);
            PlayerPrefs.SetInt("unitId", chapter);
            PlayerPrefs.SetString("unitName", "第一章\n有理数");
            return t.Run("scene practicescene", "wait 1");
        }

        /// <summary>
        /// Gives one flag for each of stars 1 to 3. Active is checked first, so a hidden or missing
        /// star reads false and Get, which would call GetComponent on a null object, is never
        /// reached.
        /// </summary>
        static bool[] Stars(int n)
        {
            return new[] { 1, 2, 3 }.Select(s => TestHost.Active(Item(n) + "/Star" + s) && TestHost.Get<Toggle>(Item(n) + "/Star" + s).isOn).ToArray();
        }

        static string Mark(int n)
        {
            // The checks run in the order VipImg, NoDoneImg, Star1, so an item showing both the
            // VIP image and stars reads "vip". An exam whose stars are shown but all off still
            // reads "stars", as item 4 does.
            return TestHost.Active(Item(n) + "/VipImg") ? "vip" : TestHost.Active(Item(n) + "/NoDoneImg") ? "lock" : TestHost.Active(Item(n) + "/Star1") ? "stars" : "none";
        }

        /// <summary>
        /// Returns null while the pop-up is inactive, which lets the ContinueStudy cases assert
        /// that nothing opened by expecting a null title.
        /// </summary>
        static string PopTitle() { return TestHost.Active(Pop) ? TestHost.Get<PractisePopViewCol>(Pop).TitleText.text : null; }

        [Fact]
        public void PathShowsTheChaptersExamsWithTitlesStarsAndMarks()
        {
            using var t = Open("13800000000", 1);
            // Chapter 1 shows five exams, and the arrays below are sized to match.
            Assert.Equal(5, TestHost.Find(Scroll + "/HorizontalLayout").transform.childCount);
            Assert.Equal(new[] { "正数和负数I", "正数和负数II", "有理数的加减法I", "有理数的加减法II", "绝对值" },
                Enumerable.Range(1, 5).Select(n => TestHost.Text(Item(n) + "/TitleText")));
            Assert.Equal(new[] { "stars", "stars", "stars", "stars", "vip" }, Enumerable.Range(1, 5).Select(Mark));
            // Item 2 has two of its three stars set. Item 4 shows its stars with none set, which
            // fits its "stars" mark above.
            Assert.Equal(new[] { true, true, false }, Stars(2));
            Assert.Equal(new[] { false, false, false }, Stars(4));
        }

        [Fact]
        public void ExamDoneWithThreeStarsShowsThreeStars()
        {
            using var t = Open("13800000000", 1);
            Assert.Equal(new[] { true, true, true }, Stars(1));
            Assert.Equal(new[] { true, false, false }, Stars(3));
        }

        [Fact]
        public void ItemsZigZagAndTheContentFitsThem()
        {
            using var t = Open("13800000000", 1);
            // Only x and y of localPosition are compared. x grows by 220 per item from 30, and y
            // cycles 0, 100, 0, -100, 0, which gives the zig-zag.
            Assert.Equal(new[] { (30f, 0f), (250f, 100f), (470f, 0f), (690f, -100f), (910f, 0f) },
                Enumerable.Range(1, 5).Select(n => (TestHost.Find(Item(n)).transform.localPosition.x, TestHost.Find(Item(n)).transform.localPosition.y)));
            // The layout's sizeDelta, not the scroll view's, must come out at 1200 by 420 for the
            // five items.
            Assert.Equal(new Vector2(1200, 420), ((RectTransform)TestHost.Find(Scroll + "/HorizontalLayout").transform).sizeDelta);
        }

        [Fact]
        public void RomanNumeralsOnlyWhereAGroupHasSeveralExams()
        {
            using var t = Open("13800000000", 2);
            Assert.Equal(new[] { "整式", "合并同类项I", "合并同类项II" }, Enumerable.Range(1, 3).Select(n => TestHost.Text(Item(n) + "/TitleText")));
        }

        [Theory] // the hard (nd 3) exams: VIP mark only for a VIP exam the user can't open, else the lock
        [InlineData("13800000000", 1, 5, "vip")]   // not VIP, chapter locked
        [InlineData("13800000002", 1, 5, "lock")]  // user VIP
        [InlineData("13800000003", 5, 3, "lock")]  // chapter 5 unlocked
        [InlineData("13800000003", 6, 3, "vip")]   // chapter 6 not unlocked
        [InlineData("13800000000", 2, 3, "lock")]  // free hard exam
        public void HardExamsShowLockOrVipMark(string mobile, int chapter, int n, string mark)
        {
            using var t = Open(mobile, chapter);
            // n is the 1-based item index, so chapter 1 item 5 is the same exam that reads "vip"
            // in the path test for the non-VIP user.
            Assert.Equal(mark, Mark(n));
        }

        [Fact]
        public void ExamOpensThePopUpLearnStoresItAndLoadsExampleShowCancelCloses()
        {
            using var t = Open("13800000000", 1);
            // Each tap command gives an object path followed by the handler to call on it.
            t.Run("tap " + Item(2) + " onLessonClicked");
            var pop = TestHost.Get<PractisePopViewCol>(Pop);
            // Exam 2's pop-up shows its title with experience 10 and gold 5.
            Assert.Equal(("正数和负数II", "10", "5"), (PopTitle(), pop.ExperienceText.text, pop.GoldText.text));
            t.Run("tap " + Pop + " BtnCancleClick");
            Assert.False(TestHost.Active(Pop));
            // Commands in one Run execute in order, so the pop-up for exam 3 is open when
            // BtnLearnClick is tapped.
            t.Run("tap " + Item(3) + " onLessonClicked", "tap " + Pop + " BtnLearnClick");
            Assert.Equal("ExampleShow", Engine.ActiveScene);
            // Learning exam 3 stores its id 103, gold 10, experience 20 and title in PlayerPrefs,
            // and ExampleShow loads.
            Assert.Equal((103, 10, 20, "有理数的加减法I"), (PlayerPrefs.GetInt("ExampleId"), PlayerPrefs.GetInt("goldCount"),
                PlayerPrefs.GetInt("empiricalVal"), PlayerPrefs.GetString("ExampleTitle")));
        }

        [Theory] // a locked VIP exam opens the chapter VIP panel, as its mark says; otherwise the pop-up
        [InlineData("13800000000", 1, 5, true)]
        [InlineData("13800000002", 1, 5, false)]
        [InlineData("13800000003", 5, 3, false)]
        public void LockedVipExamOpensTheChapterVipPanel(string mobile, int chapter, int n, bool buy)
        {
            using var t = Open(mobile, chapter);
            t.Run("tap " + Item(n) + " onLessonClicked");
            // Exactly one of the two opens in each case: the VIP panel when buy is true, otherwise
            // the pop-up.
            Assert.Equal(buy, TestHost.Active("PracticePanal/BackGround/BuyChapterVIPBg(Clone)"));
            Assert.Equal(!buy, TestHost.Active(Pop));
        }

        /// <summary>Learns exam n of the chapter, then comes back as the result panel sends the player back.</summary>
        static TestHost LearnAndComeBack(string mobile, int chapter, int n, int continueStudy)
        {
            // Open signs in and loads the chapter again, so each call starts from a new TestHost
            // that the caller must dispose.
            var t = Open(mobile, chapter);
            t.Run("tap " + Item(n) + " onLessonClicked", "tap " + Pop + " BtnLearnClick");
            // ContinueStudy is written while ExampleShow is active and before practicescene loads
            // again, so the reloaded scene already has it when it starts.
            PlayerPrefs.SetInt("ContinueStudy", continueStudy);
            return t.Run("scene practicescene", "wait 1");
        }

        [Fact]
        public void ContinueStudyOpensTheNextExam()
        {
            // Exam 2 was learned with ContinueStudy 1, so the pop-up that opens on return is for
            // exam 3. Its Learn button then stores id 103, as in the pop-up test.
            using var t = LearnAndComeBack("13800000000", 1, 2, 1);
            Assert.Equal("有理数的加减法I", PopTitle());
            t.Run("tap " + Pop + " BtnLearnClick");
            Assert.Equal(103, PlayerPrefs.GetInt("ExampleId"));
        }

        [Theory]
        [InlineData("13800000000", 1, 1, 1, "正数和负数II")]  // next in the group
        [InlineData("13800000002", 1, 4, 1, "绝对值")]        // into the next group, a one-exam group
        [InlineData("13800000000", 1, 1, 0, null)]           // ContinueStudy 0: nothing opens
        [InlineData("13800000000", 2, 3, 1, null)]           // after the chapter's last exam nothing opens
        public void NextExamAfterContinueStudy(string mobile, int chapter, int n, int continueStudy, string title)
        {
            using var t = LearnAndComeBack(mobile, chapter, n, continueStudy);
            // title is null in the cases where no pop-up should be open, which matches PopTitle's
            // null.
            Assert.Equal(title, PopTitle());
        }

        [Fact]
        public void BackGoesHomeAndTheButtonsOpenTheHomeWindows()
        {
            using var t = Open("13800000000", 1);
            // Most dialogs are created under the panel root, but the share dialog sits under
            // BackGround, so two prefixes are needed.
            string panal = "PracticePanal/", bg = panal + "BackGround/";
            // Each window is opened in turn without closing the one before. The asserts only check
            // that the new one is active.
            t.Run("tap " + Scroll + " BtnRankClick");
            Assert.True(TestHost.Active(panal + "RankListBg(Clone)"));
            t.Run("tap " + Scroll + " BtnSettingClick");
            Assert.True(TestHost.Active(panal + "SettingBg(Clone)"));
            t.Run("tap " + Scroll + " BtnShareApp");
            Assert.True(TestHost.Active(bg + "ShareDialog(Clone)"));
            t.Run("tap " + Scroll + " BtnOpenHelp");
            Assert.True(TestHost.Active(panal + "HelpDialog(Clone)"));
            t.Run("tap " + Scroll + " BtnOpenCoupons");
            Assert.True(TestHost.Active(panal + "CouponsStoreDialog(Clone)"));
            t.Run("tap " + bg + "UserInfo/UserInfoBg(Clone) BtnUserPicClick");
            Assert.True(TestHost.Active(panal + "StudySummaryBg(Clone)"));
            // The scroll view's cancel handler leaves for HomeScene, so practicescene must be
            // loaded again before the grade change below.
            t.Run("tap " + Scroll + " BtnCancleClick");
            Assert.Equal("HomeScene", Engine.ActiveScene);
            // Commits the second grade toggle in the grade window opened from settings. The commit
            // returns to HomeScene and saves the user's grade.
            t.Run("scene practicescene", "wait 1", "tap " + Scroll + " BtnSettingClick", "tap " + panal + "SettingBg(Clone) BtnSetGrade", "wait 0.5",
                "toggle " + panal + "SelectGradeWindow(Clone)/SelectGradeGameManager/SelectGradeBg/GradeGroup/Grades/ImageSwitchGrade2 on",
                "tap " + panal + "SelectGradeWindow(Clone)/SelectGradeGameManager onClickCommit", "wait 1");
            Assert.Equal(("HomeScene", "初二"), (Engine.ActiveScene, UserInfoManager.Instance.GetUserData().grade));
        }
    }
}
