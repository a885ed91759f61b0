// HomeScene and its level bar, through the scene as the player sets it up.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives HomeScene and its dialogs: the chapter list, the header with profile and level bar,
    /// the rank list, settings with sound switches, grade, nickname, avatar, feedback, about and
    /// help, and sharing. Home signs in one of the server's accounts, can overwrite the stored
    /// level thresholds, and loads HomeScene. Tests then tap handlers through the host and check
    /// the resulting texts, sprites, toggles, PlayerPrefs and user data. Many tests end with
    /// NoExceptions, so errors raised inside callbacks fail the test.
    /// </summary>
    public class HomeSceneTests
    {
        /// <summary>
        /// Set, Nick and Help name dialog clones without a trailing slash, used for taps on the
        /// dialog itself. Img, Hdr, Learn and Raid end in "/" for child names.
        /// </summary>
        const string H = "HomePanal/", Unit = H + "UnitScrollView", Items = Unit + "/HorizontalLayout", Hdr = H + "UserInfo/UserInfoBg(Clone)/",
            Set = H + "SettingBg(Clone)", Img = Set + "/SettingImg/", Nick = H + "EditNicknameBg(Clone)", Opinion = H + "OpinionFeedbackBg(Clone)/OpinionImg",
            Help = H + "HelpDialog(Clone)", Learn = Help + "/HelpBg/LearningprocessManager/", Raid = Help + "/HelpBg/SeniorRaidersManager/";

        /// <summary>Signs in as RecordNumber stores it (the user/login reply, USER_LVS, ConfigXY.UserID), then loads
        /// HomeScene; the start scene's PhoneLogin has already turned the sound switches on.</summary>
        static TestHost Home(string mobile = "13800000000", string lvs = null)
        {
            var t = new TestHost().SignIn(mobile);
            // The thresholds are written after sign-in has stored its own, so the scene reads the
            // override.
            if (lvs != null) PlayerPrefs.SetString(ConfigXY.USER_LVS, lvs);
            return t.Run("scene HomeScene", "wait 1");
        }

        /// <summary>
        /// Only active texts are read, in hierarchy order.
        /// </summary>
        static string[] Texts(Transform t) { return t.GetComponentsInChildren<Text>().Select(x => x.text).ToArray(); }
        static Transform Child(string path, int i) { return TestHost.Find(path).transform.GetChild(i); }
        static float Bar(string path) { return TestHost.Get<Slider>(path).value; }
        /// <summary>
        /// Returns null when the image has no sprite.
        /// </summary>
        static string Sprite(string path) { var s = TestHost.Get<Image>(path).sprite; return s == null ? null : s.name; }

        [Fact]
        public void ChapterListShowsTheStoredTermAndOpensAChapter()
        {
            using var t = Home("13800000004");
            Assert.Equal(2, TestHost.Find(Items).transform.childCount);
            // Each item's texts are the chapter, its name and two counts.
            Assert.Equal(new[] { "第一章", "相交线与平行线", "9", "2" }, Texts(Child(Items, 0)));
            Assert.Equal(new[] { "第二章", "实数", "9", "0" }, Texts(Child(Items, 1)));
            // The loading overlay is gone once the list has arrived.
            Assert.Null(TestHost.Find(H + "Loading(Clone)"));
            var home = TestHost.Get<UnitScrollViewController>(Unit);
            home.PostRquest();
            // A second request made while the first is pending must leave no loading overlay
            // behind and raise nothing.
            home.PostRquest(); // asked again while the first is pending
            t.Run("wait 0.1");
            Assert.Null(TestHost.Find(H + "Loading(Clone)"));
            TestHost.NoExceptions();
            t.Run("tap " + Items + "/UnitItem(Clone) onUnitClicked", "wait 1");
            Assert.Equal("practicescene", Engine.ActiveScene);
            // Opening a chapter stores its id and its two title lines, joined by a newline, before
            // practicescene loads.
            Assert.Equal(3, PlayerPrefs.GetInt("unitId"));
            Assert.Equal("第一章\n相交线与平行线", PlayerPrefs.GetString("unitName"));
        }

        [Fact]
        public void HeaderShowsTheProfileAndShareCoinsAreStored()
        {
            using var t = Home();
            Assert.Equal(new[] { "小明", "6", "300" }, new[] { "NickName", "StarCount", "GoldCount" }.Select(n => TestHost.Text(Hdr + n)));
            Assert.Equal(1, Bar(Hdr + "EnergySlider"));
            Assert.True(TestHost.Active(Hdr + "GeneralUser") && !TestHost.Active(Hdr + "VipUser"));
            // The share rewards are stored for the share dialogs.
            Assert.Equal(20, PlayerPrefs.GetInt("shareAppGetCoin"));
            Assert.Equal(10, PlayerPrefs.GetInt("shareExampleGetCoin"));
            TestHost.NoExceptions();
        }

        [Fact]
        public void HeaderMasksTheMobileWithoutANicknameAndShowsTheVipBadge()
        {
            // Without a nickname, the mobile is shown with its middle four digits hidden:
            // 13800000004 gives 138****0004.
            using (Home("13800000004")) Assert.Equal("138****0004", TestHost.Text(Hdr + "NickName"));
            using (Home("13800000002")) Assert.True(TestHost.Active(Hdr + "VipUser") && !TestHost.Active(Hdr + "GeneralUser"));
            TestHost.NoExceptions();
        }

        [Fact]
        public void HeaderLevelBarCountsTenthsOfTheCurrentLevel()
        {
            using var t = Home(lvs: "[100,300,600]");
            // With the thresholds shortened to three, the bar still reads 1.
            Assert.Equal(1, Bar(Hdr + "EnergySlider"));
        }

        [Fact]
        public void RankListShowsOwnLineAndTrophiesForTheFirstThree()
        {
            using var t = Home().Run("tap " + Unit + " btnRankClick", "wait 1");
            const string R = H + "RankListBg(Clone)/RankImg/";
            Assert.Equal(new[] { "小明", "Lv.3", "6", "第2名", "累计学习3天" },
                new[] { "UserNickName", "UserLevel", "StarCount", "UserRank", "LearnDay" }.Select(n => TestHost.Text(R + n)));
            Assert.Equal(1, Bar(R + "EnergySlider"));
            // Six rows, and the first three carry the no.1 to no.3 trophy sprites.
            Assert.Equal(6, TestHost.Find(R + "VerticalLayout").transform.childCount);
            Assert.Equal(new[] { "Lv.4", "小红", "16", "累计学习6天" }, Texts(Child(R + "VerticalLayout", 0)));
            for (int i = 0; i < 3; i++) Assert.Equal("no." + (i + 1), Child(R + "VerticalLayout", i).Find("RankImage").GetComponent<Image>().sprite.name);
            Transform fifth = Child(R + "VerticalLayout", 4);
            // The fifth row hides the trophy and shows its rank as text, and a user without a
            // nickname appears as a masked mobile.
            Assert.False(fifth.Find("RankImage").gameObject.activeSelf);
            Assert.Equal(new[] { "5", "Lv.1", "138****0004", "2", "累计学习1天" }, Texts(fifth));
            t.Run("tap " + H + "RankListBg(Clone) BtnCancleClick");
            Assert.False(TestHost.Active(H + "RankListBg(Clone)"));
            TestHost.NoExceptions();
        }

        [Fact]
        public void SettingsSwitchSoundChangeGradeAndLogOut()
        {
            using var t = Home().Run("tap " + Unit + " btnSettingClick", "wait 1");
            Assert.Equal(new[] { "小明", "初一", "上学期" }, new[] { "NickName", "GradeText", "TermText" }.Select(n => TestHost.Text(Img + n)));
            var music = TestHost.Get<AudioSource>("GameMusic");
            // Music off stores -1, stops the source and swaps the icon. A second press resumes it.
            t.Run("tap " + Set + " BtnMusicClick");
            Assert.Equal(-1, PlayerPrefs.GetInt("MusicToogle"));
            Assert.False(music.isPlaying);
            Assert.Equal("Sound_02", Sprite(Img + "MusicImg"));
            t.Run("tap " + Set + " BtnMusicClick");
            Assert.True(music.isPlaying);
            // Clearing lastOneShot lets the next click sound be detected.
            music.lastOneShot = null;
            t.Run("tap " + Set + " BtnVolumeClick", "wait 0.1");
            Assert.Equal(-1, PlayerPrefs.GetInt("EffectToogle"));
            // With effects off, the button click plays nothing.
            Assert.Null(music.lastOneShot);
            t.Run("tap " + Set + " BtnVolumeClick", "wait 0.1");
            Assert.Equal("voice_02", Sprite(Img + "VolumeImg"));
            // With effects back on, the click plays again.
            Assert.NotNull(music.lastOneShot);

            const string G = H + "SelectGradeWindow(Clone)/SelectGradeGameManager";
            // Choosing grade two updates the settings text and reloads the chapter list for that
            // grade.
            t.Run("tap " + Set + " BtnSetGrade", "wait 0.5", "toggle " + G + "/SelectGradeBg/GradeGroup/Grades/ImageSwitchGrade2 on",
                "tap " + G + " onClickCommit", "wait 1");
            Assert.Equal("初二", TestHost.Text(Img + "GradeText"));
            Assert.Equal(2, TestHost.Find(Items).transform.childCount);
            Assert.Equal("三角形", Texts(Child(Items, 0))[1]);

            // Quit clears the stored user info and returns to FirstScene.
            t.Run("tap " + Unit + " btnSettingClick", "tap " + Set + " BtnQuitClick", "wait 0.5");
            Assert.Equal("FirstScene", Engine.ActiveScene);
            Assert.Equal("", PlayerPrefs.GetString(ConfigXY.USER_INFO));
            TestHost.NoExceptions();
        }

        [Fact] // PhoneLogin.Start turns the switches on only while no choice is stored
        public void SoundEffectsSwitchedOffStayOffAfterARestart()
        {
            using var t = new TestHost().SignIn();
            // Sign-in has passed the start scene, so effects are on to begin with.
            Assert.Equal(1, PlayerPrefs.GetInt("EffectToogle"));
            t.Run("scene HomeScene", "wait 1", "tap " + Unit + " btnSettingClick", "wait 1", "tap " + Set + " BtnVolumeClick");
            // After the restart, the study button leads back to settings. The stored -1 must have
            // survived, and the icons must reflect it.
            t.Restart().Run("tap Canvas/StartPanel/studyButton clickStudy HomeScene", "wait 1", "tap " + Unit + " btnSettingClick", "wait 1");
            Assert.Equal(-1, PlayerPrefs.GetInt("EffectToogle"));
            Assert.Equal("voice_01", Sprite(Img + "VolumeImg"));
            Assert.Equal("Sound_01", Sprite(Img + "MusicImg"));
            var music = TestHost.Get<AudioSource>("GameMusic");
            music.lastOneShot = null;
            t.Run("tap " + Set + " BtnMusicClick", "wait 0.1");
            // With effects off, the music button's click plays nothing.
            Assert.Null(music.lastOneShot);
        }

        [Fact]
        public void NewNicknameShowsInSettingsAndHeader()
        {
            using var t = Home().Run("tap " + Unit + " btnSettingClick", "tap " + Set + " BtnNicknameClick", "wait 0.5",
                "type " + Nick + "/EditNickname/InputField/Text 学霸小明", "tap " + Nick + " BtnSaveClick", "wait 0.5");
            // The saved nickname reaches the settings, the header and the user data, and the
            // editor closes.
            Assert.Equal("学霸小明", TestHost.Text(Img + "NickName"));
            Assert.Equal("学霸小明", TestHost.Text(Hdr + "NickName"));
            Assert.Equal("学霸小明", UserInfoManager.Instance.GetUserData().nickname);
            Assert.False(TestHost.Active(Nick));
            TestHost.NoExceptions();
        }

        [Fact]
        public void EmptyNicknameIsIgnoredAndABlankOneShowsTheServersRefusal()
        {
            using var t = Home().Run("tap " + Unit + " btnSettingClick", "tap " + Set + " BtnNicknameClick",
                "type " + Nick + "/EditNickname/InputField/Text", "tap " + Nick + " BtnSaveClick", "wait 0.5");
            // A "type" with no text leaves the field empty, so save does nothing and shows no
            // prompt.
            Assert.True(TestHost.Active(Nick));
            Assert.Null(TestHost.Find(Nick + "/PromptDialog(Clone)"));
            // Two spaces get past the empty check and reach the server, whose refusal is shown
            // while the header keeps the old name.
            TestHost.Get<Text>(Nick + "/EditNickname/InputField/Text").text = "  ";
            t.Run("tap " + Nick + " BtnSaveClick", "wait 0.5");
            Assert.Equal("昵称不能为空", TestHost.Text(Nick + "/PromptDialog(Clone)/PromptImg/DialogText"));
            Assert.Equal("小明", TestHost.Text(Hdr + "NickName"));
            TestHost.NoExceptions();
        }

        [Fact]
        public void ChosenAvatarIsSavedAndShownInBothPictures()
        {
            using var t = Home();
            // The avatar URL is built from the test server's API url. Its image is 4 pixels wide,
            // which both pictures must load.
            string url = t.Host.Server.ApiUrl.Replace("/rs/", "/img/2.png");
            t.Run("tap " + Unit + " btnSettingClick", "tap " + Set + " BtnUserPicClick", "wait 0.5",
                "tap " + H + "EditUserPictureBg(Clone) BtnAvatarClick " + url, "wait 0.5");
            Assert.Equal(url, UserInfoManager.Instance.GetUserData().avatar);
            Assert.False(TestHost.Active(H + "EditUserPictureBg(Clone)"));
            Assert.Equal(4, TestHost.Get<Image>(Img + "UserPic").sprite.texture.width);
            Assert.Equal(4, TestHost.Get<Image>(Hdr + "UserPicBg/UserPic").sprite.texture.width);
            TestHost.NoExceptions();
        }

        [Fact]
        public void FeedbackIsSentAndTheWindowClosesASecondLater()
        {
            using var t = Home().Run("tap " + Unit + " btnSettingClick", "tap " + Set + " BtnOpinionClick",
                "type " + Opinion + "/InputField/Text 希望多一些几何题", "tap " + Opinion + " BtnSubmitClick", "wait 0.5");
            Assert.Equal("提交成功！", TestHost.Text(H + "OpinionFeedbackBg(Clone)/PromptDialog(Clone)/PromptImg/DialogText"));
            Assert.True(TestHost.Active(Opinion));
            // 0.5 + 0.6 = 1.1 s after the submit, the whole feedback window is gone.
            t.Run("wait 0.6");
            Assert.False(TestHost.Active(H + "OpinionFeedbackBg(Clone)"));
            TestHost.NoExceptions();
        }

        [Fact]
        public void EmptyOrBlankFeedbackIsRefusedAndTheWindowStays()
        {
            const string Prompt = H + "OpinionFeedbackBg(Clone)/PromptDialog(Clone)/PromptImg/DialogText";
            using var t = Home().Run("tap " + Unit + " btnSettingClick", "tap " + Set + " BtnOpinionClick", "tap " + Opinion + " BtnSubmitClick");
            Assert.Equal("请输入您的意见或建议！", TestHost.Text(Prompt));
            // Clearing the prompt text shows whether the second submit writes it again.
            TestHost.Get<Text>(Prompt).text = "";
            TestHost.Get<Text>(Opinion + "/InputField/Text").text = "  ";
            // Blank feedback is refused like empty feedback, and the window still stands after 2
            // s.
            t.Run("tap " + Opinion + " BtnSubmitClick", "wait 2");
            Assert.Equal("请输入您的意见或建议！", TestHost.Text(Prompt));
            Assert.True(TestHost.Active(Opinion));
            TestHost.NoExceptions();
        }

        [Fact]
        public void AboutClosesAndHelpPagesStepSwitchAndReset()
        {
            using var t = Home().Run("tap " + Unit + " btnSettingClick", "tap " + Set + " BtnAboutUsClick");
            Assert.True(TestHost.Active(H + "AboutUsBg(Clone)"));
            t.Run("tap " + H + "AboutUsBg(Clone) BtnBackClick");
            Assert.False(TestHost.Active(H + "AboutUsBg(Clone)"));

            // The arrows themselves, as the README gives them: a press past the first or last page is refused.
            t.Run("tap " + Unit + " BtnOpenHelp", "tap " + Learn + "ArrowLeft ClickArrowLeft");
            // Five right presses from page 1 reach page 5, and the last press is refused there.
            for (int i = 0; i < 5; i++) t.Run("tap " + Learn + "ArrowRight ClickArrowRight");
            Assert.True(TestHost.Active(Learn + "Image5") && TestHost.Active(Learn + "Dot5") && !TestHost.Active(Learn + "Image4"));
            Assert.True(TestHost.Active(Learn + "ArrowRightGray") && !TestHost.Active(Learn + "ArrowRight") && TestHost.Active(Learn + "ArrowLeft"));
            t.Run("tap " + Learn + "ArrowLeft ClickArrowLeft");
            Assert.True(TestHost.Active(Learn + "Image4") && TestHost.Active(Learn + "ArrowRight") && !TestHost.Active(Learn + "Dot5"));
            // Switching to the senior raiders hides the learning pages and starts at raiders page
            // 1 with the left arrow greyed.
            t.Run("tap " + Help + " ClickSeniorRaiders");
            Assert.True(TestHost.Active(Raid + "Image1") && TestHost.Active(Raid + "ArrowLeftGrayS") && !TestHost.Active(Learn + "Image4"));
            // Six presses over six pages stop at page 6.
            for (int i = 0; i < 6; i++) t.Run("tap " + Raid + "ArrowRightS ClickArrowRightRaiders");
            Assert.True(TestHost.Active(Raid + "Image6") && TestHost.Active(Raid + "Dot6") && TestHost.Active(Raid + "ArrowRightGrayS"));
            // Closing and reopening help resets it to learning page 1, leaving only one page image
            // active.
            t.Run("tap " + Help + " ClickClose", "tap " + Unit + " BtnOpenHelp");
            Assert.True(TestHost.Active(Learn + "Image1") && TestHost.Active(Learn + "ArrowLeftGray") && !TestHost.Active(Raid + "Image6"));
            Assert.Equal(1, TestHost.Find(Learn.TrimEnd('/')).GetComponentsInChildren<Image>().Count(i => i.name.StartsWith("Image")));
            TestHost.NoExceptions();
        }

        [Fact]
        public void SharingTheAppEarnsGoldShownInTheHeader()
        {
            using var t = Home().Run("tap " + Unit + " BtnShareApp");
            // The dialog offers the 20-coin share reward stored at sign-in.
            Assert.Equal(new[] { "分享难题解析APP可获得金币奖励！", " +20" }, Texts(TestHost.Find(H + "ShareDialog(Clone)").transform));
            t.Run("tap " + H + "ShareDialog(Clone) BtnShare WeChat", "wait 0.5");
            // 300 + 20 = 320 shows in the header and in the stored gold, and the dialog closes.
            Assert.Equal("320", TestHost.Text(Hdr + "GoldCount"));
            Assert.Equal("320", PlayerPrefs.GetString(ConfigXY.USER_GOLD));
            Assert.False(TestHost.Active(H + "ShareDialog(Clone)"));
            TestHost.NoExceptions();
        }
    }
}
