// The first commit's rules that need no scene.
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Calls static helpers and a model method directly, so no TestHost or scene is set up.
    /// </summary>
    public class RulesTests
    {
        [Theory]
        [InlineData(1, "一")]
        [InlineData(10, "十")]
        [InlineData(15, "十五")]
        [InlineData(23, "二十三")]
        [InlineData(105, "一百零五")]
        public void NumberToChineseReadsChapterNumbers(int n, string expected)
        {
            // 10 reads as one character with no leading one, 15 starts with ten, and 105 marks the
            // empty tens place with 零 between the hundred and the five.
            Assert.Equal(expected, NumberSwitchController.NumberToChinese(n));
        }

        [Theory]
        [InlineData(1, "I")]
        [InlineData(4, "IV")]
        [InlineData(14, "XIV")]
        [InlineData(1994, "MCMXCIV")]
        [InlineData(0, "")]
        public void RomanNumeralsAreStandardForm(int n, string expected)
        {
            // Subtractive pairs are used, as in IV for 4 and CM, XC and IV in 1994. 0 has no
            // numeral and gives an empty string.
            Assert.Equal(expected, NumberSwitchController.GetLoumaNumber(n));
        }

        [Fact]
        public void BounceStartsAtTheStartAndEndsAtTheTarget()
        {
            // With a first argument of 0 the result is the second argument, 2. At 1, which equals
            // the fourth argument, it is the second plus the third, 2 + 3 = 5. Both are compared
            // to four decimal places.
            Assert.Equal(2f, Easing.Bounce(0, 2, 3, 1), 4);
            Assert.Equal(5f, Easing.Bounce(1, 2, 3, 1), 4);
        }

        [Fact]
        public void RankNameFallsBackFromNicknameToMaskedMobileToAnonymous()
        {
            // The nickname wins when it is set. An empty nickname falls back to the mobile with
            // its middle four digits masked, so 13812345678 gives 138****5678. With neither set,
            // the anonymous name is returned.
            Assert.Equal("小明", new RankListModel { nickname = "小明", mobile = "13812345678" }.GetUserName());
            Assert.Equal("138****5678", new RankListModel { nickname = "", mobile = "13812345678" }.GetUserName());
            Assert.Equal("匿名用户", new RankListModel().GetUserName());
        }

        [Fact]
        public void Md5IsLowerHexOfUtf8()
        {
            // Digests are compared as 32 lowercase hex characters, and empty input is covered too.
            Assert.Equal("25d55ad283aa400af464c76d713c07ad", MD5.GetMD5("12345678"));
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5.GetMD5(""));
        }
    }

    public class UserInfoManagerTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets an Engine reset onto its
        /// own GUID-named temp folder and does not see the user stored by another test.
        /// </summary>
        public UserInfoManagerTests()
        {
            Engine.Reset(Path.Combine(Path.GetTempPath(), "uim-" + System.Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// Saves user 7 with fixed finance values. Only grade, vol and the vip string change
        /// between tests.
        /// </summary>
        static void Save(string grade, int vol, string vip = "false")
        {
            UserInfoManager.Instance.saveUserData(new UserData
            {
                id = 7, grade = grade, vol = vol, vip = vip, nickname = "n",
                userFinanceManager = new UserFinanceManager { totalExp = 120, totalStar = 9, currentCoin = 30, totaldays = 2 }
            });
        }

        [Theory]
        [InlineData("初一", 0, 1, 211)]
        [InlineData("初一", 1, 2, 211)]
        [InlineData("初二", 1, 4, 212)]
        [InlineData("初三", 0, 5, 213)]
        [InlineData("中考", 1, 7, 231)]
        public void CourseAndGradeCodesFollowGradeAndTerm(string grade, int vol, int course, int gradeCode)
        {
            Save(grade, vol);
            Assert.Equal(course, UserInfoManager.Instance.GetCourseId());
            Assert.Equal(gradeCode, UserInfoManager.Instance.GetCurrGradeCode());
            // The term code read back equals the vol that was saved, while the course and grade
            // codes depend on both grade and term.
            Assert.Equal(vol, UserInfoManager.Instance.GetCurrTermCode());
        }

        [Fact]
        public void UnsetGradeAndTermReadAsTheFirstTermOfGradeOne()
        {
            Save(null, 0);
            // A null grade still reads as code 211, the same code as 初一.
            Assert.Equal(211, UserInfoManager.Instance.GetCurrGradeCode());
            // Clearing the term key directly in PlayerPrefs shows that the term code is read from
            // there, and an empty value reads as 0.
            PlayerPrefs.SetString(ConfigXY.USER_TERM, "");
            Assert.Equal(0, UserInfoManager.Instance.GetCurrTermCode());
        }

        [Fact]
        public void UpdatedFieldsRoundTripThroughPlayerPrefs()
        {
            Save("初一", 0);
            Assert.False(UserInfoManager.Instance.IsVip());
            // Each update names one stored field and its new string value. Setting vip to "true"
            // turns IsVip on.
            UserInfoManager.Instance.updateLoaclUserInfo("vip", "true");
            UserInfoManager.Instance.updateLoaclUserInfo("nickname", "新名字");
            UserInfoManager.Instance.updateLoaclUserInfo("avatar", "http://a/b.png");
            UserData data = UserInfoManager.Instance.GetUserData();
            Assert.True(UserInfoManager.Instance.IsVip());
            Assert.Equal("新名字", data.nickname);
            Assert.Equal("http://a/b.png", data.avatar);
            // The id comes back as the string "7", and the finance numbers saved earlier survive
            // the updates.
            Assert.Equal("7", UserInfoManager.Instance.GetUserId());
            Assert.Equal(120, data.userFinanceManager.totalExp);
            // currentCoin 30 can also be read as text under USER_GOLD.
            Assert.Equal("30", PlayerPrefs.GetString(ConfigXY.USER_GOLD));
        }
    }
}
