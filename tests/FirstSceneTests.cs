// FirstScene through the player: start screen, sign-in, register, forgotten password,
// grade window, back buttons, sound, prompt and effects.
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.AudioLoadFrame;
using Assets.Scripts.Common.AudioFrame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives FirstScene through a TestHost that takes script lines such as "tap &lt;path&gt;
    /// &lt;handler&gt; [argument]", "wait &lt;seconds&gt;", "scene &lt;name&gt;" and "toggle
    /// &lt;path&gt; on", then checks the hierarchy, PlayerPrefs, ConfigXY and Engine.ActiveScene.
    /// The path constants name each window of the start panel. The static helpers turn a phone
    /// number, password or SMS code into keypad taps, read the code back out of the host's output,
    /// and read prompts and keypad boxes. Most flows begin with Open, which shows the login window,
    /// and chain Run calls on the returned host. Each test disposes its own host through using.
    /// </summary>
    public class FirstSceneTests
    {
        /// <summary>
        /// Paths nest by concatenation and end in "/", so a child name appends directly: L is
        /// "Canvas/StartPanel/shadowBg/LoginBg/". A tap written as L + " handler", with a space,
        /// addresses the window object itself rather than a child. G hangs from Canvas, not from
        /// the start panel.
        /// </summary>
        const string S = "Canvas/StartPanel/", W = S + "shadowBg/", L = W + "LoginBg/", R = W + "RegisterBg/", P = W + "SettingPassWordBg/",
            F = W + "ForgetPassWordBg/", FP = W + "SettingPassWordForgetBg/", G = "Canvas/SelectGradeWindow(Clone)/SelectGradeGameManager/SelectGradeBg/";

        /// <summary>Key presses on a window's keypad; 'x' is delete.</summary>
        static string[] Keys(string win, string keys)
        {
            // Each character becomes one tap: a digit k taps "number<k>", calling onClickNumber
            // with k as its argument, and 'x' taps "delete". For example, Keys(L, "1x") types a 1
            // and removes it again. Callers pass only digits and x.
            return keys.Select(k => k == 'x' ? "tap " + win + "delete onClickDelete" : "tap " + win + "number" + k + " onClickNumber " + k).ToArray();
        }

        /// <summary>
        /// Taps the start screen's login button so the login window is open, and returns the host
        /// for chaining.
        /// </summary>
        static TestHost Open() { return new TestHost().Run("tap " + S + "loginButton clickPhoneLogin"); }

        static TestHost SignIn(TestHost t, string mobile, string password)
        {
            // Phone and password go in as one run of keys because the keypad fills the eleven
            // phone boxes first and the password boxes after them, so "13800000000" + "12345678"
            // is 19 taps. The 0.2 s wait lets the login reply arrive before callers assert.
            return t.Run(Keys(L, mobile + password)).Run("tap " + L + "loginButton onClickLogin", "wait 0.2");
        }

        /// <summary>Phone number and the code button: the code the SMS brought.</summary>
        static string SendCode(TestHost t, string win, string mobile)
        {
            // After the code request, the host output is searched for every six-digit code line
            // and the last one is taken. A code printed by an earlier request in the same test is
            // therefore not returned. If no code was printed, Last throws and the test fails.
            t.Run(Keys(win, mobile)).Run("tap " + win + "codeButton onClickCode", "wait 0.1");
            return Regex.Matches(t.Output.ToString(), @"验证码 (\d{6})").Last().Groups[1].Value;
        }

        static TestHost WithCode(TestHost t, string win, string mobile)
        {
            // The code is keyed straight after the phone number, so its six digits land in the
            // code boxes before next is pressed.
            return t.Run(Keys(win, SendCode(t, win, mobile))).Run("tap " + win + "nextButton onClickNextButton");
        }

        /// <summary>
        /// Gives null when no prompt clone is active under that window, so a test can assert that
        /// no prompt appeared.
        /// </summary>
        static string Prompt(string win) { return TestHost.Active(win + "PromptDialog(Clone)") ? TestHost.Text(win + "PromptDialog(Clone)/PromptImg/DialogText") : null; }
        /// <summary>
        /// Inactive boxes are included and empty ones add nothing, so the result is exactly what
        /// has been typed, with password digits shown as asterisks.
        /// </summary>
        static string Boxes(string win) { return string.Concat(TestHost.Find(win + "horizontalLayoutPhone").GetComponentsInChildren<Text>(true).Select(x => x.text)); }

        [Fact]
        public void StartScreenOffersLoginThenStudyOnceSignedIn()
        {
            using var t = new TestHost();
            Assert.True(TestHost.Active(S + "loginButton") && !TestHost.Active(S + "studyButton"));
            t.Run("tap " + S + "loginButton clickPhoneLogin");
            Assert.True(TestHost.Active(L));
            // Signing in a known user moves on to HomeScene, so FirstScene is reloaded to see the
            // start screen with a stored sign-in.
            SignIn(t, "13800000000", "12345678").Run("scene FirstScene", "wait 0.1");
            Assert.True(TestHost.Active(S + "studyButton") && !TestHost.Active(S + "loginButton"));
            // clickStudy is given the scene to load, and 0.6 s is allowed for the switch.
            t.Run("tap " + S + "studyButton clickStudy HomeScene", "wait 0.6");
            Assert.Equal("HomeScene", Engine.ActiveScene);
        }

        [Fact]
        public void KnownUserSignsInWithProfileAndLevels()
        {
            using var t = SignIn(Open(), "13800000000", "12345678");
            Assert.Equal("HomeScene", Engine.ActiveScene);
            // The level thresholds, the profile with its nickname, and the user id are all stored
            // from the login reply.
            Assert.Equal("[100,300,600,1000,1500]", PlayerPrefs.GetString("userLvs"));
            Assert.Contains("小明", PlayerPrefs.GetString("userInfo"));
            Assert.Equal("1", ConfigXY.UserID);
        }

        [Fact]
        public void KeypadTakes19DigitsMasksThePasswordAndEnablesLoginOnlyAt19()
        {
            // These are 18 taps: eleven phone digits and seven password digits, one short of the
            // 19 the login button needs.
            using var t = Open().Run(Keys(L, "138000000001234567"));
            Assert.False(TestHost.Get<Button>(L + "loginButton").enabled);
            t.Run("tap " + L + "loginButton onClickLogin");
            // The tap on the disabled button shows up as a can't-be-pressed line in the host
            // output instead of running onClickLogin.
            Assert.Contains("can't be pressed", t.Output.ToString());
            // Two more taps make 20, but the boxes hold only 19. The last digit is dropped, so the
            // password reads 12345678.
            t.Run(Keys(L, "89"));
            Assert.Equal("13800000000********", Boxes(L));
            Assert.True(TestHost.Get<Button>(L + "loginButton").enabled);
            Assert.Equal("denglu_02", TestHost.Get<Image>(L + "loginButton").sprite.name);
            // One delete brings the count back to 18 and turns the button off again, so the
            // enabled state follows the count both ways.
            t.Run(Keys(L, "x"));
            Assert.Equal("13800000000*******", Boxes(L));
            Assert.False(TestHost.Get<Button>(L + "loginButton").enabled);
        }

        [Fact]
        public void WeChatAndQQSignInThroughShareSdk()
        {
            // The space before the handler makes the login window itself take the tap. A new
            // WeChat account lands on the grade window.
            using var t = Open().Run("tap " + L + " OnBtnWeChatClick", "wait 0.2");
            Assert.True(TestHost.Active(G));
            Assert.Contains("微信用户", PlayerPrefs.GetString("userInfo"));
            t.Run("tap " + G + "BtnCommit onClickCommit", "wait 0.3");
            // Clearing the stored sign-in makes the start screen offer the login button again. The
            // same WeChat account then reaches HomeScene, which shows that the grade committed
            // above is not needed locally.
            PlayerPrefs.DeleteAll();
            t.Run("scene FirstScene", "wait 0.1", "tap " + S + "loginButton clickPhoneLogin", "tap " + L + " OnBtnWeChatClick", "wait 0.2");
            Assert.Equal("HomeScene", Engine.ActiveScene);
            PlayerPrefs.DeleteAll();
            // The QQ sign-in, like the first WeChat one, opens the grade window.
            t.Run("scene FirstScene", "wait 0.1", "tap " + S + "loginButton clickPhoneLogin", "tap " + L + " OnBtnQQClick", "wait 0.2");
            Assert.True(TestHost.Active(G));
            Assert.Contains("QQ用户", PlayerPrefs.GetString("userInfo"));
        }

        [Fact]
        public void RegisterWithCodeThenSignIn()
        {
            using var t = Open().Run("tap " + L + " clickRegister");
            // The register window takes the number and the SMS code, and next swaps it for the
            // password window.
            WithCode(t, R, "13900000000");
            Assert.True(TestHost.Active(P) && !TestHost.Active(R));
            // Sixteen taps: the password 87654321 and its repeat.
            t.Run(Keys(P, "8765432187654321")).Run("tap " + P + "startButton onClickStartRegister", "wait 0.2");
            Assert.True(TestHost.Active(L) && !TestHost.Active(P));
            SignIn(t, "13900000000", "87654321");
            // A freshly registered account is sent to the grade window rather than to HomeScene.
            Assert.True(TestHost.Active(G));
        }

        [Fact]
        public void CodeButtonWants11GoodDigitsThenCountsDown30Seconds()
        {
            // Ten digits are typed, so the code button stays non-interactable.
            using var t = Open().Run("tap " + L + " clickRegister").Run(Keys(R, "1290000000"));
            Assert.False(TestHost.Get<Button>(R + "codeButton").interactable);
            // The eleventh digit makes 12900000000, which is long enough to enable the button. Its
            // second digit fails the format check, so the format prompt appears instead of a code.
            t.Run(Keys(R, "0")).Run("tap " + R + "codeButton onClickCode");
            Assert.Equal("手机号格式不对，请重新输入！", Prompt(R));
            // Eleven deletes empty the phone boxes before 13900000000 is typed.
            t.Run(Keys(R, "xxxxxxxxxxx13900000000")).Run("tap " + R + "codeButton onClickCode", "wait 1");
            Assert.Equal("验证码发送成功！", TestHost.Text(R + "PromptDialog(Clone)/PromptImg/DialogText"));
            // One second into the 30 s countdown, the label shows 29.
            Assert.Equal("重新发送(29s)", TestHost.Text(R + "codeButton/timeText"));
            Assert.False(TestHost.Get<Button>(R + "codeButton").interactable);
            // The elapsed time is now 1 + 28.9 = 29.9 s, still inside the countdown. 0.2 s more
            // passes 30 s, and the label and the button come back.
            t.Run("wait 28.9");
            Assert.False(TestHost.Get<Button>(R + "codeButton").interactable);
            t.Run("wait 0.2");
            Assert.Equal("重新发送", TestHost.Text(R + "codeButton/timeText"));
            Assert.True(TestHost.Get<Button>(R + "codeButton").interactable);
        }

        [Fact]
        public void RegisterRefusesWrongCodeUnequalPasswordsAndKnownNumber()
        {
            using var t = Open().Run("tap " + L + " clickRegister");
            // The code goes to 13800000000, the account the other tests sign in with, which the
            // last step of this test relies on.
            string code = SendCode(t, R, "13800000000");
            t.Run(Keys(R, "x1" + code)).Run("tap " + R + "nextButton onClickNextButton");   // another number than the code's
            Assert.True(TestHost.Active(R));
            // Seven deletes remove the six code digits and the trailing 1, and the 0 restores
            // 13800000000.
            t.Run(Keys(R, "xxxxxxx0"));
            // The wrong code is chosen so that it differs from the real one whatever that is.
            t.Run(Keys(R, code == "999999" ? "999998" : "999999")).Run("tap " + R + "nextButton onClickNextButton");
            Assert.True(TestHost.Active(R));
            Assert.Equal("请输入正确的验证码", Prompt(R));
            // Six deletes remove the wrong code before the real one is typed.
            t.Run(Keys(R, "xxxxxx" + code)).Run("tap " + R + "nextButton onClickNextButton");
            // The two entries, 12345678 and 12345670, differ only in their last digit.
            t.Run(Keys(P, "1234567812345670")).Run("tap " + P + "startButton onClickStartRegister");
            Assert.Equal("密码输入不一致，请重新输入", Prompt(P));
            t.Run(Keys(P, "x8")).Run("tap " + P + "startButton onClickStartRegister", "wait 0.2");
            // 13800000000 already has an account, so registering it again is refused and the
            // password window stays open.
            Assert.Equal("该手机号已注册", Prompt(P));
            Assert.True(TestHost.Active(P));
        }

        [Fact]
        public void ForgottenPasswordIsResetWithCodeThenSignIn()
        {
            // The forgotten-password flow uses its own pair of windows: F for the number and code,
            // FP for the new password.
            using var t = Open().Run("tap " + L + " clickForgetPassWord");
            string code = SendCode(t, F, "13800000000");
            t.Run(Keys(F, "x1" + code)).Run("tap " + F + "nextButton onClickNextButton");   // another number than the code's
            Assert.Equal("请输入正确的验证码", Prompt(F));
            // Seven deletes clear the code and the trailing 1. The 0 and the real code then match
            // the number the code was sent to.
            t.Run(Keys(F, "xxxxxxx0" + code)).Run("tap " + F + "nextButton onClickNextButton");
            Assert.True(TestHost.Active(FP));
            // 11112222 is entered twice, and the reply takes the flow back to the login window.
            t.Run(Keys(FP, "1111222211112222")).Run("tap " + FP + "startButton onClickStartForget", "wait 0.2");
            Assert.True(TestHost.Active(L) && !TestHost.Active(FP));
            // The new password now signs the account in.
            SignIn(t, "13800000000", "11112222");
            Assert.Equal("HomeScene", Engine.ActiveScene);
        }

        [Fact]
        public void ForgottenPasswordPromptShowsInItsOwnWindow()
        {
            using var t = Open().Run("tap " + L + " clickForgetPassWord");
            // A code can be sent to 13812345678 even though it has no account. The refusal comes
            // only when the new password is submitted.
            WithCode(t, F, "13812345678").Run(Keys(FP, "1111222211112223")).Run("tap " + FP + "startButton onClickStartForget");
            Assert.Equal("密码输入不一致，请重新输入", Prompt(FP));
            // After a mismatch the keypad is emptied, so both entries have to be typed again.
            Assert.Equal("", Boxes(FP));
            t.Run(Keys(FP, "1111222211112222")).Run("tap " + FP + "startButton onClickStartForget", "wait 0.2");
            Assert.Equal("该手机号未注册", Prompt(FP));
        }

        [Fact]
        public void FirstGradeChoiceUpdatesAccountAndLoadsHome()
        {
            // For 13800000001, sign-in leaves the grade window open, and the extra wait lets it
            // settle.
            using var t = SignIn(Open(), "13800000001", "12345678").Run("wait 0.1");
            Assert.True(TestHost.Get<Toggle>(G + "GradeGroup/Grades/ImageSwitchGrade1").isOn && TestHost.Get<Toggle>(G + "TermGroup/Terms/ImageSwitchTerm1").isOn);
            // A first choice hides the cancel button, so a grade has to be committed.
            Assert.False(TestHost.Active(G + "BtnCanel"));
            t.Run("toggle " + G + "GradeGroup/Grades/ImageSwitchGrade2 on", "toggle " + G + "TermGroup/Terms/ImageSwitchTerm2 on");
            // Only the chosen toggle shows its Selected marker.
            Assert.True(TestHost.Active(G + "GradeGroup/Grades/ImageSwitchGrade2/Selected") && !TestHost.Active(G + "GradeGroup/Grades/ImageSwitchGrade1/Selected"));
            string api = ConfigXY.ApiUrl;
            ConfigXY.ApiUrl = api + "missing/";   // the request fails with an error body
            t.Run("tap " + G + "BtnCommit onClickCommit", "wait 0.3");
            // The failure prompt opens under Canvas rather than inside the grade window.
            Assert.Equal("提交失败，请稍后重试！", TestHost.Text("Canvas/PromptDialog(Clone)/PromptImg/DialogText"));
            // No exception may have been raised while the error body was handled.
            TestHost.NoExceptions();
            ConfigXY.ApiUrl = api;
            t.Run("tap " + G + "BtnCommit onClickCommit", "wait 0.3");
            Assert.Equal("HomeScene", Engine.ActiveScene);
            // The grade is stored URL-escaped, hence the unescape. The second term toggle is
            // stored as "1".
            Assert.Equal("初二", WWW.UnEscapeURL(PlayerPrefs.GetString("userGrade")));
            Assert.Equal("1", PlayerPrefs.GetString("userTerm"));
            Assert.Contains("\"subId\":212", PlayerPrefs.GetString("userInfo"));
        }

        [Fact]
        public void GradeWindowOpenedLaterCanBeCancelled()
        {
            using var t = new TestHost();
            // Instantiated directly, the window lies at the root rather than under Canvas, which
            // the tap path reflects.
            var w = Object.Instantiate(Resources.Load<GameObject>("Prefab/SelectGradeWindow"));
            // The 0.1 s wait lets the window start before its cancel button is tapped.
            t.Run("wait 0.1", "tap SelectGradeWindow(Clone)/SelectGradeGameManager/SelectGradeBg/BtnCanel OnClickCanel");
            Assert.False(w.activeSelf);
        }

        [Fact]
        public void BackButtonsReturnAndClearTheirKeypads()
        {
            // Closing the login window hides the whole shaded backdrop and empties the keypad.
            using var t = Open().Run(Keys(L, "138")).Run("tap " + L + "closeLogin CanelLogin");
            Assert.True(!TestHost.Active(S + "shadowBg") && Boxes(L) == "");
            t.Run("tap " + S + "loginButton clickPhoneLogin", "tap " + L + " clickRegister");
            // Each close goes back one window: password to register, register to login, new
            // password to forgotten password, and that to login. Every closed window's boxes are
            // emptied.
            WithCode(t, R, "13900000000").Run(Keys(P, "12")).Run("tap " + P + "closeSettingPass clickClose3");
            Assert.True(TestHost.Active(R) && !TestHost.Active(P) && Boxes(P) == "");
            t.Run(Keys(R, "139")).Run("tap " + R + "closeRegister clickClose2");
            Assert.True(TestHost.Active(L) && !TestHost.Active(R) && Boxes(R) == "");
            t.Run("tap " + L + " clickForgetPassWord");
            // The space makes the FP window itself take clickClose5.
            WithCode(t, F, "13800000000").Run(Keys(FP, "12")).Run("tap " + FP + " clickClose5");
            Assert.True(TestHost.Active(F) && !TestHost.Active(FP) && Boxes(FP) == "");
            t.Run(Keys(F, "138")).Run("tap " + F + "closeForgetPass clickClose4");
            Assert.True(TestHost.Active(L) && !TestHost.Active(F) && Boxes(F) == "");
        }

        [Fact]
        public void MusicLoopsAndEffectsPlayUnlessStoredOff()
        {
            using var t = new TestHost();
            // GameMusic carries both the looping background clip and the one-shot effects, so both
            // are checked on one source.
            var audio = TestHost.Get<AudioSource>("GameMusic");
            Assert.True(audio.clip.name == "MainBg" && audio.loop && audio.isPlaying);
            // Every constant in EffectName must name a loaded clip, since a missing key makes the
            // dictionary indexer throw.
            foreach (var f in typeof(EffectName).GetFields()) Assert.NotNull(AudioLoad._audioDict[(string)f.GetValue(null)]);
            t.Run("tap " + S + "loginButton clickPhoneLogin");
            Assert.Equal("SoundBg", audio.lastOneShot.name);
            // A value of -1 in both keys is the stored off choice, and it must survive a scene
            // reload.
            PlayerPrefs.SetInt("MusicToogle", -1);
            PlayerPrefs.SetInt("EffectToogle", -1);
            t.Run("scene FirstScene", "wait 0.1", "tap " + S + "loginButton clickPhoneLogin");
            // The reload brings a new GameMusic, so the source is fetched again.
            audio = TestHost.Get<AudioSource>("GameMusic");
            Assert.True(audio.clip.name == "MainBg" && !audio.isPlaying && audio.lastOneShot == null);
        }

        [Fact]
        public void PromptBouncesInAndHidesAfterThreeSeconds()
        {
            // 00000000 is the wrong password for 13800000000, so a prompt opens in the login
            // window.
            using var t = SignIn(Open(), "13800000000", "00000000");
            Assert.Equal("密码错误", Prompt(L));
            Transform img = TestHost.Find(L + "PromptDialog(Clone)/PromptImg").transform;
            // The scale is read 0.2 s after the tap, while the bounce is still growing.
            float early = img.localScale.x;
            t.Run("wait 1");
            Assert.True(early > 0 && early < 0.9f && img.localScale.x > 0.95f);
            // Counting the 0.2 s in SignIn, the prompt is still shown at 2.9 s and gone by 3.2 s.
            t.Run("wait 1.7");
            Assert.NotNull(Prompt(L));
            t.Run("wait 0.3");
            Assert.Null(Prompt(L));
        }

        [Fact]
        public void LogoSwingsAtRadiusBelowItsPivot()
        {
            using var t = new TestHost().Run("wait 0.3");
            Vector3 p = TestHost.Find(S + "Logo").transform.localPosition;
            // The logo's distance from its pivot must be 0.15, to three decimals.
            Assert.Equal(0.15f, System.Math.Sqrt(p.x * p.x + p.y * p.y), 3);
            Assert.True(p.y < 0 && p.x != 0);
        }

        [Fact]
        public void TitlePlanetAndNavigatorEffects()
        {
            using var t = new TestHost();
            // The title's mesh vertices carry the gradient: the first vertex is black and the
            // second white.
            var v = TestHost.Get<Text>(S + "Title").vertices;
            Assert.Equal(2 * 14 + 2, v[8].position.x);
            Assert.Equal(new Color32(0, 0, 0, 255), v[0].color);
            Assert.Equal(new Color32(255, 255, 255, 255), v[1].color);
            // After the centre moves and the text changes, the mesh is rebuilt within 0.1 s with
            // the same end colours.
            TestHost.Get<UICustomTextGradient>(S + "Title").center = 0;   // the centre slider at one end
            TestHost.Get<Text>(S + "Title").text = "数学";
            t.Run("wait 0.1");
            v = TestHost.Get<Text>(S + "Title").vertices;
            Assert.Equal(new Color32(0, 0, 0, 255), v[0].color);
            Assert.Equal(new Color32(255, 255, 255, 255), v[1].color);
            Assert.Equal(new[] { 1f, 0.75f, 0f }, TestHost.Get<MeshFilter>("Planet").mesh.uv.Select(u => u.x));
            // The Navigator's NavigateTo with argument 1 loads HomeScene.
            t.Run("tap Navigator NavigateTo 1");
            Assert.Equal("HomeScene", Engine.ActiveScene);
        }
    }
}
