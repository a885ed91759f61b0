// The example lesson (ExampleShow) through the scene, entered as the exam pop-up
// enters it, signed in as seeded user 1 (stars 101:3 102:2 103:1, 350 exp, 300 gold).
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ExampleShowTests
    {
        /// <summary>
        /// Scene paths every test builds on: P is the lesson panel, K its keypad, D the draft pad
        /// with DM its drawing manager, S the summary, R the result with A its analysis, U the
        /// answer-photo picker with C its camera, V the video view and PI the step prompt.
        /// </summary>
        const string P = "Canvas/ExampleShowPanel/", K = P + "CalculateImg/", D = P + "DraftImage/", DM = D + "AnswerDrawManager/",
            S = P + "SummaryImg/", R = P + "PractiseResultBg/", A = R + "AnalisysImage/", U = P + "PractiseUserImgSelect/",
            C = U + "TakePicture/", V = "Canvas/RawImage/", PI = "Canvas/PromptInfomation/";

        /// <summary>Signs in as RecordNumber stores it, stores what the exam pop-up stores, loads ExampleShow.</summary>
        static TestHost Open(int exam, float video = 0.5f, int exp = 20, int gold = 10)
        {
            // Static fields outlive a single test, so the "don't show again" flags that one test
            // sets are cleared here before the next test loads the scene.
            ExampleShowManager.IsSelect = ExampleShowManager.IsSelectPref = false;
            SummaryImgCol.IsSelect = SummaryImgCol.IsSelectSum = SummaryImgCol.IsSelectPref = false;
            // Length of the stub video in seconds; at the default 0.5 the video is already over by
            // the "wait 1" in ToExercises, so the summary is up when it is closed.
            MediaPlayerCtrl.length = video;
            var t = new TestHost().SignIn();
            // The reward values stored here are what a pass adds: with the defaults, the seeded
            // 350 exp becomes 370 and 300 gold becomes 310.
            PlayerPrefs.SetInt("ExampleId", exam);
            PlayerPrefs.SetInt("goldCount", gold);
            PlayerPrefs.SetInt("empiricalVal", exp);
            // Run returns the host, so callers chain further steps onto Open.
            return t.Run("scene ExampleShow", "wait 0.3");
        }

        /// <summary>Video end, summary skipped, the fourth step's prompt, then the exercises.</summary>
        static TestHost ToExercises(TestHost t)
        {
            // One second ends the default half-second video and opens the summary, and closing it
            // brings up the fourth step's prompt, whose button shows the first exercise.
            return t.Run("wait 1", "tap " + S + "BtnCancle BtnCancleClick", "tap " + P + "PromptInfomationView2/BtnDoExercise BtnDoExercises");
        }

        /// <summary>Keypad presses: digits, '.' point, '<' backspace, '=' commit.</summary>
        static TestHost Keys(TestHost t, string keys)
        {
            // Each key becomes one tap whose last word is the argument the handler gets: digits
            // pass themselves, point 10, backspace 11, commit 13 (12 is the draft pad, used on its
            // own below); "15<" gives taps with 1, 5 and 11.
            return t.Run(keys.Select(k => "tap " + K + (k == '.' ? "NumPoint BtnKeyBoardClick 10" : k == '<' ? "BackBtn BtnKeyBoardClick 11"
                : k == '=' ? "Commit BtnKeyBoardClick 13" : "Num" + k + " BtnKeyBoardClick " + k)).ToArray());
        }

        /// <summary>
        /// Name of the last clip played as a one-shot on GameMusic, or null before any has played.
        /// </summary>
        static string Effect() { var c = TestHost.Get<AudioSource>("GameMusic").lastOneShot; return c == null ? null : c.name; }
        /// <summary>Whether the effect plays within the next frames (effects queued together play one a frame).</summary>
        static bool Played(TestHost t, string clip)
        {
            // Polls up to ten 0.01-second steps and stops as soon as the clip is the latest
            // one-shot, so this is false if another effect has replaced it by the end.
            for (int i = 0; i < 10 && Effect() != clip; i++) t.Run("wait 0.01");
            return Effect() == clip;
        }
        static string Sprite(string path) { return TestHost.Get<Image>(path).sprite.name; }
        static MediaPlayerCtrl Video() { return TestHost.Get<MediaPlayerCtrl>("VideoManager"); }
        /// <summary>
        /// The star slider's value is the number of stars earned so far in this run of exercises.
        /// </summary>
        static float Stars() { return TestHost.Get<Slider>(P + "StarBar/StarSlider").value; }

        [Fact]
        public void VideoPlaysWithControlsThatHideAndItsEndOpensTheSummary()
        {
            // A 20-second video keeps playing through the roughly 10.5 seconds of control checks,
            // so only the final "wait 20" can end it.
            using var t = Open(102, video: 20);
            Assert.True(Video().isPlaying);
            Assert.EndsWith("/exam/102.mp4", Video().m_strFileName);
            Assert.StartsWith("第一步", TestHost.Text(PI + "InfoText"));
            Assert.Equal("SoundFirstStep", Effect());
            t.Run("tap " + PI + "BtnHidden BtnHiddenClick", "wait 5");
            Assert.False(TestHost.Active(V + "ControlImg"));
            // Controls shown by a tap are still up after 4 seconds but gone by 5.2, so they hide
            // somewhere in between.
            t.Run("tap " + V + " VideoViewClick", "wait 4");
            Assert.True(TestHost.Active(V + "ControlImg"));
            t.Run("wait 1.2");
            Assert.False(TestHost.Active(V + "ControlImg"));
            t.Run("tap " + V + " VideoViewClick", "tap " + V + "ControlImg/PlayBtn btnPauseOrPlayClick");
            // The button shows "play" while paused and "pause" while playing.
            Assert.Equal("play", Sprite(V + "ControlImg/PlayBtn"));
            Assert.False(Video().isPlaying);
            t.Run("tap " + V + "ControlImg/PlayBtn btnPauseOrPlayClick");
            Assert.Equal("pause", Sprite(V + "ControlImg/PlayBtn"));
            Assert.True(Video().isPlaying);
            // Closing the video hides its view, but the summary opens only once the video has
            // actually run to its end.
            t.Run("tap " + V + "ControlImg/BtnCancle BtnCancleClick");
            Assert.False(TestHost.Active(V));
            Assert.False(TestHost.Active(S));
            t.Run("wait 20");
            Assert.True(TestHost.Active(S));
            Assert.StartsWith("第三步", TestHost.Text(PI + "InfoText"));
            Assert.Equal("SoundThirdStep", Effect());
        }

        [Fact]
        public void SummaryIsSentThenTheFourthStepLeadsToTheExercises()
        {
            using var t = Open(102).Run("wait 1", "type " + S + "TextQuesion 符号容易错", "type " + S + "TextLearn 数轴", "type " + S + "TextRevelation 先定符号",
                "tap " + S + "BtnCommit BtnCommitClick");
            Assert.True(Played(t, "SoundFourthStep"));
            // The stored summary is read back through the server's exam query, and it must hold
            // the three typed texts under these keys in this order.
            Assert.Contains("\"yourFind\":\"符号容易错\",\"yourStudy\":\"数轴\",\"yourInspiration\":\"先定符号\"", t.Post("exam/cp/q/exam", "{\"userId\":1,\"id\":1}"));
            Assert.StartsWith("第四步", TestHost.Text(P + "PromptInfomationView2/TextInfomation"));
            t.Run("tap " + P + "PromptInfomationView2/BtnDoExercise BtnDoExercises");
            Assert.False(TestHost.Active(S));
            Assert.True(TestHost.Active(K));
            Assert.Equal("早晨气温是-7℃，中午比早晨升高了12℃，中午气温是多少℃？", TestHost.Text(P + "TopicText"));
        }

        [Fact]
        public void DontShowAgainTogglesStopThePrompts()
        {
            // "never again" on the step prompt: no third step, and the summary's close skips the fourth
            using var t = Open(102).Run("toggle " + PI + "ToggleIsSelect on", "tap " + PI + "BtnHidden BtnHiddenClick", "wait 1");
            Assert.True(TestHost.Active(S));
            Assert.False(TestHost.Active(PI));
            t.Run("tap " + S + "BtnCancle BtnCancleClick");
            Assert.True(TestHost.Active(K));
            Assert.False(TestHost.Active(P + "PromptInfomationView2"));
            // "not this time" on the fourth step's prompt: the lesson opened again starts without the first step
            using var t2 = Open(102).Run("wait 1", "tap " + S + "BtnCancle BtnCancleClick", "toggle " + P + "PromptInfomationView2/ToggleIsSelect on",
                "scene ExampleShow", "wait 0.3");
            Assert.False(TestHost.Active(PI));
            Assert.True(Video().isPlaying);
        }

        [Fact]
        public void KeypadAnswersMoveOnAndRightOnesLightStars()
        {
            using var t = ToExercises(Open(102));
            // "15<" leaves "1"; "<5=" then clears it and commits 5, the right answer to -7 + 12,
            // which lights one star and moves to the next question.
            Keys(t, "15<");
            Assert.Equal("1", TestHost.Text(K + "TextUserInput"));
            Keys(t, "<5=");
            Assert.Equal("", TestHost.Text(K + "TextUserInput"));
            Assert.Equal(1, Stars());
            Assert.Equal("practise_star_01", Sprite(P + "StarBar/Star1"));
            Assert.Equal(1f, TestHost.Get<Animator>(P + "StarBar/Star1").speed);
            Assert.Equal("早晨气温是-4℃，中午比早晨升高了16℃，中午气温是多少℃？", TestHost.Text(P + "TopicText"));
            // 13 is wrong for -4 + 16, so the count stays at 1 and the second star's sprite
            // changes instead; the next "13=" is right and ends the three exercises with two stars
            // and the result panel.
            Keys(t, "13=");
            Assert.Equal(1, Stars());
            Assert.Equal("practise_star_02", Sprite(P + "StarBar/Star2"));
            Keys(t, "13=");
            Assert.Equal(2, Stars());
            Assert.True(TestHost.Active(R));
        }

        [Fact]
        public void KeypadKeepsElevenCharactersOnePointAndPutsZeroBeforeALeadingPoint()
        {
            using var t = ToExercises(Open(102));
            string got = null;
            TestHost.Get<CalculateImgCol>(K).OnReturnStr = s => got = s;
            // Thirteen digits are typed, but only the first eleven are kept.
            Keys(t, "1234567890123");
            Assert.Equal("12345678901", TestHost.Text(K + "TextUserInput"));
            // The point is refused at eleven characters, so seven backspaces leave "1234", then
            // ".5" gives "1234.5" and the second point is ignored.
            Keys(t, ".<<<<<<<.5.");
            Assert.Equal("1234.5", TestHost.Text(K + "TextUserInput"));
            // Eight backspaces empty the six characters (extra presses on empty input do nothing),
            // and ".25" gets a zero in front, so commit hands "0.25" to the callback.
            Keys(t, "<<<<<<<<.25=");
            Assert.Equal("0.25", got);
            // Committing on a reopened keypad with nothing typed hands over an empty string.
            Keys(t.Run("open " + K), "=");
            Assert.Equal("", got);
        }

        [Fact]
        public void DraftPadDrawsUndoesRedoesClearsClosesAndCommits()
        {
            // The key argument 12 opens the draft pad in place of the keypad.
            using var t = ToExercises(Open(102)).Run("tap " + K + "HandWrite BtnKeyBoardClick 12");
            Transform mask = TestHost.Find(DM + "Mask").transform;
            t.Run("mouse down 100 100", "mouse move 120 100", "mouse move 140 100", "mouse up 140 100");
            Assert.Equal(1, mask.childCount);
            t.Run("mouse down 100 200", "mouse move 120 200", "mouse up 120 200");
            Assert.Equal(1, mask.childCount);
            Assert.Equal("Button_02", Sprite(DM + "BtnPrevious"));
            // Undo disables itself once nothing is left to undo, and redo likewise once nothing is
            // left to redo; each waits 0.2 seconds for the pad to settle.
            t.Run("tap " + DM + "BtnPrevious OnClick_BtnPrevious", "wait 0.2");
            Assert.Equal(0, mask.childCount);
            Assert.False(TestHost.Get<Button>(DM + "BtnPrevious").enabled);
            t.Run("tap " + DM + "Btnback OnClick_Btnback", "wait 0.2");
            Assert.Equal(1, mask.childCount);
            Assert.False(TestHost.Get<Button>(DM + "Btnback").enabled);
            t.Run("tap " + DM + "BtnClear OnClick_BtnClear");
            Assert.Equal(0, mask.childCount);
            TestHost.Get<DratfDrawLinesMouse>(DM).line3D = true;
            t.Run("mouse down 100 100", "mouse move 120 100", "mouse move 140 100", "mouse up 140 100");
            Assert.True(TestHost.Get<Button>(DM + "BtnPrevious").enabled);
            t.Run("tap " + DM + "BtnColse OnClick_BtnColse");
            Assert.False(TestHost.Active(D));
            Assert.True(TestHost.Active(K));
            // A committed draft is saved as a screenshot within about a second and moves on to the
            // next question without a star, so it is never scored as right.
            t.Run("tap " + K + "HandWrite BtnKeyBoardClick 12", "mouse down 100 100", "mouse move 120 100", "mouse move 140 100", "mouse up 140 100",
                "tap " + D + "BtnCommit BtnCommitClick", "wait 1.1");
            Assert.True(File.Exists(Application.persistentDataPath + "/screencapture.png"));
            Assert.False(TestHost.Active(D));
            Assert.Equal("早晨气温是-4℃，中午比早晨升高了16℃，中午气温是多少℃？", TestHost.Text(P + "TopicText"));
            Assert.Equal(0, Stars());
        }

        [Fact]
        public void PassShowsTheResultStoresTotalsStepsTheAnalysisAndContinues()
        {
            // Lesson 104 answered 19, 5 and 8, all right, earns three stars.
            using var t = Keys(ToExercises(Open(104)), "19=5=8=");
            Assert.True(Played(t, "SoundWin"));
            t.Run("wait 0.3");
            Assert.True(TestHost.Active(R));
            Assert.Equal(new[] { "star_01", "star_01", "star_01", "wonderful", "light_right" },
                new[] { "Star1Image", "Star2Image", "Star3Image", "PractiseDone", "LightImage" }.Select(n => Sprite(R + n)));
            Assert.Equal(new[] { "20", "10", "继续学习", "返回" }, new[] { "PractiseImg/PractiseCountText", "GoldImg/GoldCountText", "BtnNext/Text", "BtnRePractise/Text" }
                .Select(n => TestHost.Text(R + n)));
            // Totals: exp 350 + 20 = 370, stars 3 + 2 + 1 seeded plus the new 3 = 9, gold 300 + 10
            // = 310.
            Assert.Equal(new[] { "370", "9", "310" }, new[] { ConfigXY.USER_EXP, ConfigXY.USER_STAR, ConfigXY.USER_GOLD }.Select(PlayerPrefs.GetString));
            t.Run("tap " + R + "BtnAnalysis BtnAnalysisClick");
            Assert.Equal("1/3", TestHost.Text(A + "NumText"));
            Assert.Contains("解：(-6) + 25 = +(25 - 6) = 19", TestHost.Get<UniWebView>("WebView").html);
            // From 1/3, three presses stop at 3/3 rather than wrapping.
            t.Run("tap " + A + "BtnRight BtnRightClick", "tap " + A + "BtnRight BtnRightClick", "tap " + A + "BtnRight BtnRightClick");
            Assert.Equal("3/3", TestHost.Text(A + "NumText"));
            t.Run("tap " + A + "BtnLeft BtnLeftClick");
            Assert.Equal("2/3", TestHost.Text(A + "NumText"));
            Assert.Contains("解：(-8) + 13 = +(13 - 8) = 5", TestHost.Get<UniWebView>("WebView").html);
            t.Run("tap " + A + "BtnReturn BtnReturnClick");
            Assert.False(TestHost.Active(A));
            // After a pass the Next button carries on to the practice scene with ContinueStudy set
            // to 1.
            t.Run("tap " + R + "BtnNext BtnNextPractiseClick");
            Assert.Equal("practicescene", Engine.ActiveScene);
            Assert.Equal(1, PlayerPrefs.GetInt("ContinueStudy"));
        }

        [Fact]
        public void BelowTwoStarsStoresNoGoldOrExpAndReStudyStartsAgainThenBackLeaves()
        {
            // Lesson 103 answered 12, 0 and 0 gets one right, below two stars, so the result hides
            // the practice count and the stored totals stay at 350, 6 and 300.
            using var t = Keys(ToExercises(Open(103)), "12=0=0=");
            Assert.True(Played(t, "SoundFail"));
            t.Run("wait 0.3");
            Assert.Equal(new[] { "star_01", "star_02", "justSoso", "light_wrong" }, new[] { "Star1Image", "Star2Image", "PractiseDone", "LightImage" }.Select(n => Sprite(R + n)));
            Assert.False(TestHost.Active(R + "PractiseImg"));
            Assert.Equal(new[] { "返回", "重新学习" }, new[] { "BtnNext/Text", "BtnRePractise/Text" }.Select(n => TestHost.Text(R + n)));
            Assert.Equal(new[] { "350", "6", "300" }, new[] { ConfigXY.USER_EXP, ConfigXY.USER_STAR, ConfigXY.USER_GOLD }.Select(PlayerPrefs.GetString));
            // After a fail, the RePractise button restarts the exercises from the first question
            // with no stars.
            t.Run("tap " + R + "BtnRePractise BtnRePractiseClick");
            Assert.False(TestHost.Active(R));
            Assert.Equal(0, Stars());
            Assert.Equal("计算：(-4) + 16 = ？", TestHost.Text(P + "TopicText"));
            // Two right answers now store the rewards: 370 exp, 310 gold, and 7 stars, since the
            // lesson's seeded 1 is replaced by 2 (6 - 1 + 2).
            Keys(t, "12=18=0=").Run("wait 0.3");
            Assert.Equal(new[] { "370", "7", "310" }, new[] { ConfigXY.USER_EXP, ConfigXY.USER_STAR, ConfigXY.USER_GOLD }.Select(PlayerPrefs.GetString));
            // After this pass, the same RePractise button now reads as going back: it leaves for
            // the practice scene with ContinueStudy set to 0.
            t.Run("tap " + R + "BtnRePractise BtnRePractiseClick");
            Assert.Equal("practicescene", Engine.ActiveScene);
            Assert.Equal(0, PlayerPrefs.GetInt("ContinueStudy"));
        }

        [Fact]
        public void LockedExampleShowsWhyAndPlaysNothing()
        {
            using var t = Open(105);
            // Lesson 105 is locked, so it only shows a prompt saying VIP is needed, and its video
            // never starts.
            Assert.Equal("该练习需要开通VIP", TestHost.Text("Canvas/ExampleShowManager/PromptDialog(Clone)/PromptImg/DialogText"));
            Assert.False(Video().isPlaying);
        }

        [Fact]
        public void CameraTakesAgainSwitchesSubmitsAndCancels()
        {
            using var t = Open(102).Run("open " + U);
            TestHost.Find(C).SetActive(true);
            // A photo taken before the camera is running shows no picture.
            TestHost.Get<TakePictureContro>(C).GetPhoto(); // pressed before the camera has opened
            Assert.False(TestHost.Active(C + "ImagePicture"));
            // After 0.1 seconds the back camera is live; switching twice returns to it.
            t.Run("wait 0.1");
            RawImage live = TestHost.Get<RawImage>(C + "RawImgCamTexture");
            Assert.Equal("Back Camera", live.texture.name);
            Assert.Equal("拍答案", TestHost.Text(C + "BtnTake/Text"));
            t.Run("tap " + C + "BtnSwitch SwitchCamera");
            Assert.Equal("Front Camera", live.texture.name);
            t.Run("tap " + C + "BtnSwitch SwitchCamera", "tap " + C + "BtnTake GetPhoto");
            // Taking a photo shows it, stops the live camera and hides the cancel button until the
            // photo is retaken or submitted.
            Assert.True(TestHost.Active(C + "ImagePicture"));
            Assert.False(((WebCamTexture)live.texture).isPlaying);
            Assert.False(TestHost.Active(C + "BtnCanel"));
            t.Run("tap " + C + "BtnAgain ClickAgain");
            Assert.True(((WebCamTexture)live.texture).isPlaying);
            Assert.False(TestHost.Active(C + "ImagePicture"));
            // Submitting closes the camera and puts the 640-pixel-wide photo into the answer
            // image.
            t.Run("tap " + C + "BtnTake GetPhoto", "tap " + C + "BtnSubmit ClickSubmit", "wait 0.2");
            Assert.False(TestHost.Active(C));
            Assert.Equal(640, TestHost.Get<Image>(U + "UserSelectImg").sprite.texture.width);
            // Cancel on a reopened camera closes it and stops the live feed.
            t.Run("open " + C, "tap " + C + "BtnCanel ClickCanel");
            Assert.False(TestHost.Active(C));
            Assert.False(((WebCamTexture)live.texture).isPlaying);
            t.Run("tap " + U + "BtnClose BtnCloseClick");
            Assert.False(TestHost.Active(U));
        }
    }
}
