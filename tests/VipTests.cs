// VIP purchase, coupons at payment, redeem codes, iOS purchase,
// signed in as a seeded user.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test signs in through TestHost and walks the home or practice panels with tap commands.
    /// Where it matters, it checks the result three ways: the local user through IsVip, the header
    /// badge and the server's own user/info reply.
    /// </summary>
    public class VipTests
    {
        /// <summary>
        /// Scroll here ends at the HorizontalLayout itself, so item paths append CloudItem(Clone)
        /// directly. ChapterVip and the chapter picker sit under the practice BackGround, the
        /// others under HomePanal.
        /// </summary>
        const string Header = "HomePanal/UserInfo/UserInfoBg(Clone)", Vip = "HomePanal/BuyVIPBg(Clone)/VIPImg",
            Picker = "HomePanal/CouponsUsingDialog(Clone)/CouponsContent", Store = "HomePanal/CouponsStoreDialog(Clone)/CouponsContent",
            BackGround = "PracticePanal/BackGround", ChapterVip = BackGround + "/BuyChapterVIPBg(Clone)/VIPImg",
            Scroll = BackGround + "/UserInfo/PracticeScrollRect/HorizontalLayout";

        /// <summary>Signs in as the app does (RecordNumber) and loads the scene; for practicescene with chapter 1 stored as the chapter list does.</summary>
        static TestHost Open(string mobile, string scene = "HomeScene")
        {
            var t = new TestHost().SignIn(mobile);
            // Chapter 1 is stored for every scene, so the practicescene tests need no extra setup.
            PlayerPrefs.SetInt("unitId", 1);
            PlayerPrefs.SetString("unitName", "第一章\n有理数");
            return t.Run("scene " + scene, "wait 1");
        }

        /// <summary>
        /// Asks the server for the user whose id SignIn put in ConfigXY.UserID and compares its vip
        /// string with "true". This checks the server's record apart from local PlayerPrefs.
        /// </summary>
        static bool ServerVip(TestHost t) { return JsonUtility.FromJson<LoginResult>(t.Post("user/info", "{\"id\":" + ConfigXY.UserID + "}")).data.vip == "true"; }
        /// <summary>
        /// True when the header's vipUser badge is active in the hierarchy.
        /// </summary>
        static bool HeaderVip(string header) { return TestHost.Get<UserInfoColtroller>(header).vipUser.gameObject.activeInHierarchy; }

        /// <summary>The texts of the prompt dialogs shown under a panel.</summary>
        static string Prompt(string parent)
        {
            // Only direct children named PromptDialog(Clone) that are active themselves are read.
            // Their texts are joined with "|", so no prompt gives "" and two prompts would show
            // both.
            return string.Join("|", TestHost.Find(parent).transform.Cast<Transform>().Where(c => c.name == "PromptDialog(Clone)" && c.gameObject.activeSelf)
                .Select(c => c.GetComponent<PromptDialogCol>().DialogText.text));
        }

        static void Keys(TestHost t, string panel, string digits)
        {
            // '<' becomes key -1, which the tests use as delete. Every other character is sent as
            // its digit.
            foreach (char c in digits) t.Run("tap " + panel + "/CdKeyPanel BtnKey " + (c == '<' ? "-1" : c.ToString()));
        }

        /// <summary>
        /// Reads the Button component's enabled flag, which stays off in these tests until twelve
        /// digits are typed.
        /// </summary>
        static bool SubmitEnabled(string panel) { return TestHost.Get<Button>(panel + "/CdKeyPanel/BtnCdKey").enabled; }
        static string Typed(string panel)
        {
            // Concatenates the PhoneNum text of each slot in child order, so the result is exactly
            // what the slots display.
            return string.Concat(TestHost.Find(panel + "/CdKeyPanel/HorizontalLayoutCdKey").transform.Cast<Transform>().Select(s => s.Find("PhoneNum").GetComponent<Text>().text));
        }


        [Fact]
        public void HeaderVipButtonShowsTheCourseAndItsPricesAndPayOpensThePickerWithTheAmount()
        {
            using var t = Open("13800000000");
            t.Run("tap " + Header + " BtnVIPClick", "wait 1");
            Assert.Equal(new[] { "初一上学期VIP", "现价￥299元", "原价￥399元" },
                new[] { "TermNameText", "TermPriceCurrText", "TermPriceText" }.Select(n => TestHost.Text(Vip + "/BuyVIPPanel/TermInfo/" + n)));
            t.Run("tap " + Vip + "/BuyVIPPanel/BtnPay BtnPay", "wait 1");
            // The picker's pay label carries the current price of 299 from the term panel.
            Assert.Equal("￥299 支付", TestHost.Text(Picker + "/BtnPayment/PaymentText"));
            t.Run("tap " + Picker + "/BtnCancle OnCancleClick", "tap " + Vip + "/BuyVIPPanel/BtnCancle BtnCancleClick", "wait 1");
            // After the two cancels, both dialogs are gone from the hierarchy, not just hidden.
            Assert.Null(TestHost.Find("HomePanal/CouponsUsingDialog(Clone)"));
            Assert.Null(TestHost.Find("HomePanal/BuyVIPBg(Clone)"));
            TestHost.NoExceptions();
        }

        [Fact]
        public void CourseNameFollowsTheTerm()
        {
            using var t = Open("13800000004");
            t.Run("tap " + Header + " BtnVIPClick", "wait 1");
            // This user's saved term gives the second-term course name instead of the first.
            Assert.Equal("初一下学期VIP", TestHost.Text(Vip + "/BuyVIPPanel/TermInfo/TermNameText"));
        }

        [Fact]
        public void WeChatPayAnswersUnpaidAndOnlyATestsOwnCallPays()
        {
            using var t = Open("13800000000");
            t.Run("tap " + Header + " BtnVIPClick", "wait 1", "tap " + Vip + " BtnPay", "wait 1");
            // This user has no coupons, so the picker shows its empty marker and no items.
            Assert.True(TestHost.Active(Picker + "/EmptyCoupons"));
            Assert.Equal(0, TestHost.Find(Picker + "/HorizontalLayout").transform.childCount);
            // Before PayAnswer is set, the payment fails and leaves the local user, the header and
            // the server all non-VIP.
            t.Run("tap " + Picker + "/BtnPayment BtnPayment", "wait 1");
            Assert.Equal("支付失败！", Prompt("HomePanal"));
            Assert.False(UserInfoManager.Instance.IsVip());
            Assert.False(HeaderVip(Header));
            Assert.False(ServerVip(t));
            // The wait comes before the retry because Prompt joins every active prompt, and the
            // next assert expects only the new message.
            t.Run("wait 3");
            // Setting PayAnswer to "0" is what lets the next payment succeed.
            AndroidJavaObject.PayAnswer = "0";
            t.Run("tap " + Picker + "/BtnPayment BtnPayment", "wait 1");
            Assert.Equal("支付成功！", Prompt("HomePanal"));
            Assert.True(UserInfoManager.Instance.IsVip());
            Assert.True(HeaderVip(Header));
            // The VIP image stays active right after success. 1.1 seconds later the panel is
            // removed and the picker is hidden.
            Assert.True(TestHost.Active(Vip));
            t.Run("wait 1.1");
            Assert.Null(TestHost.Find("HomePanal/BuyVIPBg(Clone)"));
            Assert.False(TestHost.Active(Picker));
            TestHost.NoExceptions();
        }

        [Fact]
        public void OrderRefusedByTheServerShowsItsMessageAndPaysNothing()
        {
            using var t = Open("13800000002");
            t.Run("tap " + Header + " BtnVIPClick", "wait 1", "tap " + Vip + " BtnPay", "wait 1", "tap " + Picker + "/BtnPayment BtnPayment", "wait 1");
            // The server refuses the order for this user, and its message becomes the prompt text.
            Assert.Equal("您已是该课程的VIP", Prompt("HomePanal"));
        }

        [Fact] // the coupons of the purchase's kind, amount × rate
        public void PickerListsCouponsOfThePurchasesKindAndChargesAmountTimesRate()
        {
            using var t = Open("13800000000", "practicescene");
            // Gives user_id 1 the discount with dis_id 1 through the server API before the chapter
            // panel opens.
            t.Post("discount/userPurchaseDiscount", "{\"user_id\":1,\"dis_id\":1}");
            // Item 5 is the locked VIP exam of chapter 1, so tapping it opens the chapter VIP
            // panel instead of the exam pop-up.
            t.Run("tap " + Scroll + "/CloudItem(Clone)#5 onLessonClicked", "wait 1");
            Assert.Equal(new[] { "第一章\n有理数", "现价￥50元", "原价￥68元" },
                new[] { "ChapterNameText", "ChapterPriceCurrText", "ChapterPriceText" }.Select(n => TestHost.Text(ChapterVip + "/BuyVIPPanel/ChapterInfro/" + n)));
            string picker = BackGround + "/CouponsUsingDialog(Clone)/CouponsContent";
            t.Run("tap " + ChapterVip + " BtnPay", "wait 1");
            Assert.Equal("￥50 支付", TestHost.Text(picker + "/BtnPayment/PaymentText"));
            Assert.False(TestHost.Active(picker + "/EmptyCoupons"));
            // The coupon reads 8, and choosing it turns ￥50 into ￥40, which fits 50 × 8 / 10.
            Assert.Equal("8", TestHost.Text(picker + "/HorizontalLayout/CouponsItem(Clone)/CouponsText"));
            t.Run("tap " + picker + "/HorizontalLayout/CouponsItem(Clone) OnClick");
            Assert.True(TestHost.Active(picker + "/HorizontalLayout/CouponsItem(Clone)/Checked"));
            Assert.Equal("￥40 支付", TestHost.Text(picker + "/BtnPayment/PaymentText"));
            // Cancelling the picker and turning on the term toggle switches the purchase from the
            // chapter to the term.
            t.Run("tap " + picker + " OnCancleClick", "toggle " + ChapterVip + "/BuyVIPPanel/TermInfo on", "wait 1");
            Assert.True(TestHost.Active(ChapterVip + "/BuyVIPPanel/TermInfo/Checked"));
            Assert.False(TestHost.Active(ChapterVip + "/BuyVIPPanel/ChapterInfro/Checked"));
            t.Run("tap " + ChapterVip + " BtnPay", "wait 1");
            Assert.Equal("￥299 支付", TestHost.Text(picker + "/BtnPayment/PaymentText"));
            // At the term price of 299 the chapter coupon is not listed, so the empty marker
            // shows.
            Assert.True(TestHost.Active(picker + "/EmptyCoupons"));
            Assert.Equal(0, TestHost.Find(picker + "/HorizontalLayout").transform.childCount);
            TestHost.NoExceptions();
        }

        [Fact]
        public void RedeemCodeFromTheHomeSceneMakesTheUserVipAndClosesThePanels()
        {
            using var t = Open("13800000000");
            // Opening the redeem keypad hides the price panel.
            t.Run("tap " + Header + " BtnVIPClick", "wait 1", "tap " + Vip + "/BuyVIPPanel/BtnCdKey BtnCdKey", "wait 1");
            Assert.False(TestHost.Active(Vip + "/BuyVIPPanel"));
            Keys(t, Vip, "100000000001");
            t.Run("tap " + Vip + "/CdKeyPanel/BtnCdKey BtnSubmit", "wait 1");
            Assert.Equal("兑换成功", Prompt("HomePanal"));
            Assert.True(UserInfoManager.Instance.IsVip());
            Assert.True(HeaderVip(Header));
            // A valid code sets VIP locally, on the header and on the server.
            Assert.True(ServerVip(t));
            t.Run("wait 1.1");
            // After 1.1 seconds the VIP panel is no longer active.
            Assert.False(TestHost.Active(Vip));
            TestHost.NoExceptions();
        }

        [Fact] // the keypad and the server's refusals
        public void KeypadTakesTwelveDigitsAndSpentOrUnknownCodesShowTheServersMessage()
        {
            using var t = Open("13800000000");
            t.Run("tap " + Header + " BtnVIPClick", "wait 1", "tap " + Vip + " BtnCdKey", "wait 1");
            Keys(t, Vip, "10000000000");
            Assert.Equal("10000000000", Typed(Vip));
            // Eleven digits leave submit disabled, and tapping it shows no prompt at all.
            Assert.False(SubmitEnabled(Vip));
            t.Run("tap " + Vip + "/CdKeyPanel/BtnCdKey BtnSubmit", "wait 1");
            Assert.Equal("", Prompt("HomePanal"));
            // The 0 completes twelve digits, and the 9 is ignored because the keypad is full, so
            // the code reads 100000000000.
            Keys(t, Vip, "09");
            Assert.Equal("100000000000", Typed(Vip));
            Assert.True(SubmitEnabled(Vip));
            t.Run("tap " + Vip + "/CdKeyPanel/BtnCdKey BtnSubmit", "wait 1");
            Assert.Equal("兑换码已被使用", Prompt("HomePanal"));
            // Delete removes the last digit, which drops back to eleven digits and disables submit
            // again.
            Keys(t, Vip, "<");
            Assert.Equal("10000000000", Typed(Vip));
            Assert.False(SubmitEnabled(Vip));
            // Two deletes leave nine digits and the 9 makes ten, 1000000009. The next 99 brings it
            // to twelve, 100000000999, which the server refuses as invalid.
            Keys(t, Vip, "<<9");
            Assert.Equal("1000000009", Typed(Vip));
            Keys(t, Vip, "99");
            t.Run("wait 3", "tap " + Vip + "/CdKeyPanel/BtnCdKey BtnSubmit", "wait 1");
            Assert.Equal("兑换码无效", Prompt("HomePanal"));
            // A refused code keeps the keypad open and leaves the user non-VIP.
            Assert.True(TestHost.Active(Vip + "/CdKeyPanel"));
            Assert.False(UserInfoManager.Instance.IsVip());
            // Cancel on the keypad returns to the price panel rather than closing the VIP dialog.
            t.Run("wait 3", "tap " + Vip + "/CdKeyPanel/BtnCancel BtnCancleClick");
            Assert.True(TestHost.Active(Vip + "/BuyVIPPanel"));
            Assert.False(TestHost.Active(Vip + "/CdKeyPanel"));
            TestHost.NoExceptions();
        }

        [Fact]
        public void RedeemCodeOnTheChapterPanelUnlocksTheChapterAndThePathFollows()
        {
            using var t = Open("13800000000", "practicescene");
            t.Run("tap " + Scroll + "/CloudItem(Clone)#5 onLessonClicked", "wait 1", "tap " + ChapterVip + "/BuyVIPPanel/BtnCdKey BtnCdKey");
            Keys(t, ChapterVip, "100000000002");
            t.Run("tap " + ChapterVip + "/CdKeyPanel/BtnCdKey BtnSubmit", "wait 1");
            Assert.Equal("兑换成功", Prompt(BackGround));
            // After the unlock the layout holds ten items, and item 10 shows the lock image in
            // place of the VIP image.
            Assert.Equal(10, TestHost.Find(Scroll).transform.childCount);
            Assert.True(TestHost.Active(Scroll + "/CloudItem(Clone)#10/NoDoneImg"));
            Assert.False(TestHost.Active(Scroll + "/CloudItem(Clone)#10/VipImg"));
            // The chapter code leaves the user's overall VIP flag off.
            Assert.False(UserInfoManager.Instance.IsVip());
            t.Run("wait 1.1");
            Assert.False(TestHost.Active(ChapterVip));
            TestHost.NoExceptions();
        }

        [Fact]
        public void CouponBoughtInTheStoreOpenedFromThePickerShowsInThePicker()
        {
            using var t = Open("13800000000");
            // The store is opened from inside the picker while the user has no coupons.
            t.Run("tap " + Header + " BtnVIPClick", "wait 1", "tap " + Vip + " BtnPay", "wait 1", "tap " + Picker + "/BtnOpenStore BtnOpenStore", "wait 1");
            Assert.True(TestHost.Active(Picker + "/EmptyCoupons"));
            // Picks the first coupon in the store's second row and exchanges it. After 3.5 seconds
            // the store has closed.
            t.Run("tap " + Store + "/HorizontalLayout2/CouponsItem(Clone) OnClick", "tap " + Store + " OnClickExchange", "wait 3.5");
            Assert.False(TestHost.Active(Store));
            Assert.False(TestHost.Active(Picker + "/EmptyCoupons"));
            // The bought coupon, which reads 9, now appears in the picker that opened the store.
            Assert.Equal("9", TestHost.Text(Picker + "/HorizontalLayout/CouponsItem(Clone)/CouponsText"));
            TestHost.NoExceptions();
        }

        [Fact] // the receipt is checked for the product bought (com02 the term, com01 the stored chapter)
        public void IosReceiptIsCheckedForTheProductBoughtAndAnUnpaidOneIsShown()
        {
            using var t = Open("13800000000");
            t.Run("tap " + Header + " BtnVIPClick", "wait 1", "tap IOSIAP BuyProductClick QuestionEveryday.com02");
            // Buying the term product first writes the can't-buy message to Engine.Log.
            Assert.Contains("无法购买此商品！请联系客服！", Engine.Log);
            t.Run("tap IOSIAP ProvideContent receipt-1", "wait 1");
            // With AcceptAppleReceipts off the server rejects the receipt, and neither the local
            // user nor the server record becomes VIP.
            Assert.Equal("支付验证失败，未完成支付", Prompt("HomePanal"));
            Assert.False(UserInfoManager.Instance.IsVip());
            Assert.False(ServerVip(t));
            // Turning on AcceptAppleReceipts lets the next receipt pass.
            t.Host.Server.AcceptAppleReceipts = true;
            t.Run("tap IOSIAP BuyProductClick QuestionEveryday.com01", "tap IOSIAP ProvideContent receipt-2", "wait 1");
            Assert.Equal("支付成功！", Prompt("HomePanal"));
            // The chapter purchase shows up as "vip":1 on exam 1 for this user, while the overall
            // VIP flag stays false.
            Assert.Contains("\"vip\":1", t.Post("exam/cp/q/exam", "{\"id\":1,\"userId\":" + ConfigXY.UserID + "}"));
            Assert.False(ServerVip(t));
        }
    }
}
