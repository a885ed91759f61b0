// Stand-in for the app's back end: the paths the scripts call, each answer computed from the state
// in memory and the request. Replies carry the field names and types of the app's models in src/.
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Server;

public class Backend
{
    readonly Data d;
    readonly Func<bool> acceptApple;
    static string Today => DateTime.Now.ToString("yyyy-MM-dd");
    static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    public Backend(Data data, Func<bool> acceptAppleReceipts)
    {
        d = data;
        acceptApple = acceptAppleReceipts;
        foreach (var oc in d.Users.SelectMany(u => u.Coupons).Where(c => c.Created == 0)) oc.Created = Now;
    }

    public void Map(WebApplication app)
    {
        void Api(string path, Func<Req, object> h) => app.MapPost("/rs/" + path, ctx => Handle(ctx, h));
        void Pay(string path, Func<Req, object> h) => app.MapPost("/pay/" + path, ctx => Handle(ctx, h));
        Api("user/getCode", GetCode);
        Api("user/ckin", Register);
        Api("user/login", Login);
        Api("user/update/pwd", UpdatePassword);
        Api("user/info", q => LoginResult(d.FindUser(q.I("id")), "成功"));
        Api("uefu/info", UpdateUser);
        Api("chapter/chapterList", ChapterList);
        Api("exam/cp/q/exam", ExamList);
        Api("exam/addSummary", AddSummary);
        Api("exam/getExample", GetExample);
        Api("exam/upImg", UploadPicture);
        Api("user/updateExpStar", UpdateExpStar);
        Api("txOrder/pre/or", Prices);
        Api("txOrder/or/exc", Redeem);
        Api("discount/getDiscountList", q => Ok(new { termDisCountList = OnSale(1), chapterDisCountList = OnSale(0) }));
        Api("discount/getDiscountsById", MyCoupons);
        Api("discount/userPurchaseDiscount", BuyCoupon);
        Api("urk/gt", RankList);
        Api("fbc/sv", Feedback);
        Api("qst/ai/q", QueryKnowledge);
        Api("user/userLearningState", LearningState);
        Api("user/getCoinByShare", CoinByShare);
        Api("share/getShareCoin", q => Ok(new
        {
            shareAppGetCoin = d.ShareCoin.ShareAppGetCoin, shareExampleGetCoin = d.ShareCoin.ShareExampleGetCoin,
        }));
        Pay("order/app/wx", WxOrder);
        Pay("applePay/validateTerm", q => ApplePay(q, false));
        Pay("applePay/validateChapter", q => ApplePay(q, true));
    }

    async Task Handle(HttpContext ctx, Func<Req, object> handler)
    {
        Req q;
        try { q = await Req.Read(ctx.Request); }
        catch (Exception) { await Reply.Write(ctx, Err("请求格式错误"), 400); return; }
        object result;
        lock (d) result = handler(q);
        await Reply.Write(ctx, result);
    }

    // ---- reply shapes -------------------------------------------------------------------------

    static object Ok(object data, string message = "成功") => new { code = 0, message, data };
    static object Done(string message) => new { code = 0, message };
    static object Err(string message) => new { code = 1, message };
    /// <summary>An error for replies whose array the scripts read without checking code.</summary>
    static object ErrList(string message) => new { code = 1, message, data = Array.Empty<object>(), vip = 0 };

    object LoginResult(User u, string message) => u == null ? Err("用户不存在")
        : new { code = 0, message, data = UserJson(u), totalCount = 1, type = u.UserType, lvs = d.Lvs };

    object UserJson(User u) => new
    {
        id = u.Id, nickname = u.Nickname, email = (string)null, mobile = u.Mobile, password = (string)null,
        customerkey = "U" + u.Id.ToString("D6"), userType = u.UserType, createdate = (int)u.Created,
        subId = u.SubId, vip = d.IsVip(u) ? "true" : "false",
        ext = new { learned = u.Days.Count, exp = u.Exp, gc = u.Gold, sc = u.TotalStar },
        userFinanceManager = Finance(u), vol = u.Vol, userip = "127.0.0.1", avatar = u.Avatar, integift = "0",
        realname = u.RealName, grade = u.Grade, gender = 0, key = "K" + u.Id.ToString("D6"),
        thirdParty = u.UserType switch { 1 => "qq", 2 => "wechat", _ => null }, from = "app", school = (string)null,
        birthday = 0, score = u.Exp, rank = Ranking().IndexOf(u) + 1,
    };

    /// <summary>UserFinanceManager / UpdateUserExpStarModel.</summary>
    static object Finance(User u) => new
    {
        id = u.Id, user_Id = u.Id, totalExp = u.Exp, totalCoin = u.TotalCoin, totalStar = u.TotalStar,
        totaldays = u.Days.Count, buyCount = (u.Chapters.Count + u.VipCourses.Count).ToString(), consumeCoin = u.Spent,
        sigleConsumeCoin = "0", currentCoin = u.Gold, visitTime = u.Days.LastOrDefault() ?? "",
    };

    /// <summary>ExamsItem with the user's stars; state.tsOk the evaluation status (StateModel): 0 evaluated (a record kept), 1 not yet.</summary>
    object ExamItem(User u, Exam e)
    {
        int star = u != null && u.Stars.TryGetValue(e.Id, out var s) ? s : 0;
        Summary sum = null;
        u?.Summaries.TryGetValue(e.Id, out sum);
        return new
        {
            id = e.Id, text = e.Title, playUrl = e.Example?.PlayUrl, summary = e.Example?.Sum, speak = (string)null,
            analysis = (string)null, star, vip = e.Vip, exp = e.Exp, coin = e.Coin,
            chapterName = e.Chapter.Name + " " + e.Title, state = new { tsOk = u != null && u.Stars.ContainsKey(e.Id) ? 0 : 1, nd = e.Nd },
            sum = sum == null ? null : new { yourFind = sum.YourFind, yourStudy = sum.YourStudy, yourInspiration = sum.YourInspiration },
        };
    }

    /// <summary>Locked as the practice list locks it: a VIP exam of difficulty 3 in a chapter the user has not opened.</summary>
    bool Locked(User u, Exam e) => e.Vip == 1 && e.Nd == 3 && !d.Unlocked(u, e.Chapter);

    List<User> Ranking() => d.Users.OrderByDescending(u => u.TotalStar).ThenByDescending(u => u.Exp).ThenBy(u => u.Id).ToList();

    // ---- accounts -----------------------------------------------------------------------------

    static bool IsMobile(string m) => m != null && Regex.IsMatch(m, @"^1\d{10}$");

    /// <summary>Checks a code only when the request carries one; a good code is used up.</summary>
    string CheckCode(Req q, string mobile)
    {
        var code = q.S("code") ?? q.S("verCode");
        if (code == null) return null;
        if (!d.SmsCodes.TryGetValue(mobile, out var kept) || kept != code.Trim()) return "验证码错误";
        d.SmsCodes.Remove(mobile);
        return null;
    }

    object GetCode(Req q)
    {
        var mobile = q.S("mobile")?.Trim();
        if (!IsMobile(mobile)) return Err("请输入正确的手机号");
        // No text message is sent: the code is only stored in SmsCodes and returned as the reply's
        // data, so any caller can read it. A real verification service would deliver the code by
        // SMS and keep it out of the reply.
        var code = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
        d.SmsCodes[mobile] = code;
        return Ok(code, "验证码发送成功");
    }

    object Register(Req q)
    {
        var mobile = q.S("mobile")?.Trim();
        var password = q.S("password");
        if (!IsMobile(mobile)) return Err("请输入正确的手机号");
        if (d.Users.Any(u => u.Mobile == mobile)) return Err("该手机号已注册");
        if (string.IsNullOrEmpty(password)) return Err("密码不能为空");
        if (password != q.S("confirmPassword")) return Err("两次输入的密码不一致");
        if (CheckCode(q, mobile) is string bad) return Err(bad);
        var u = NewUser(0);
        u.Mobile = mobile;
        u.Password = password;
        u.RealName = q.S("realName");
        return Done("注册成功");
    }

    User NewUser(int type)
    {
        var u = new User { Id = d.Users.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, UserType = type, Created = Now };
        d.Users.Add(u);
        return u;
    }

    /// <summary>userType 0: mobile + password (the app sends the typed digits, not a hash); 1 QQ / 2 WeChat: opeId.</summary>
    object Login(Req q)
    {
        int type = q.I("userType") ?? 0;
        if (type == 0)
        {
            var u = d.Users.FirstOrDefault(x => x.UserType == 0 && x.Mobile == q.S("mobile")?.Trim());
            if (u == null) return Err("该手机号未注册");
            if (u.Password != q.S("password")) return Err("密码错误");
            return LoginResult(u, "登录成功");
        }
        if (type != 1 && type != 2) return Err("不支持的登录方式");
        var opeId = q.S("opeId");
        if (string.IsNullOrEmpty(opeId)) return Err("第三方登录信息不完整");
        var t = d.Users.FirstOrDefault(x => x.UserType == type && x.OpeId == opeId);
        if (t == null)
        {
            t = NewUser(type);
            t.OpeId = opeId;
            t.Nickname = q.S("nickname");
            t.Avatar = q.S("avatar");
        }
        return LoginResult(t, "登录成功");
    }

    object UpdatePassword(Req q)
    {
        var mobile = q.S("mobile")?.Trim();
        var u = d.Users.FirstOrDefault(x => x.UserType == 0 && x.Mobile == mobile);
        if (u == null) return Err("该手机号未注册");
        if (string.IsNullOrEmpty(q.S("password"))) return Err("密码不能为空");
        if (CheckCode(q, mobile) is string bad) return Err(bad);
        u.Password = q.S("password");
        return Done("密码修改成功");
    }

    object UpdateUser(Req q)
    {
        var u = d.FindUser(q.I("cusId"));
        if (u == null) return Err("用户不存在");
        if (q.Has("nickname") && string.IsNullOrWhiteSpace(q.S("nickname"))) return Err("昵称不能为空");
        if (q.Has("nickname") && q.S("nickname").Length > 16) return Err("昵称不能超过16个字");
        Course course = null;
        if (q.Has("grade") && (course = d.Courses.FirstOrDefault(c => c.Grade == q.S("grade"))) == null) return Err("年级无效");
        int? subId = q.Has("subId") ? q.I("subId") : null;
        if (q.Has("subId") && (subId == null || d.Courses.All(c => c.SubId != subId))) return Err("年级无效");
        int? vol = string.IsNullOrEmpty(q.S("vol")) ? null : q.I("vol");
        if (!string.IsNullOrEmpty(q.S("vol")) && vol is not (0 or 1)) return Err("学期无效");

        if (q.Has("nickname")) u.Nickname = q.S("nickname");
        if (q.Has("avatar")) u.Avatar = q.S("avatar");
        if (course != null) { u.Grade = course.Grade; u.SubId = course.SubId; }
        if (subId != null) u.SubId = subId.Value;
        if (vol != null) u.Vol = vol.Value;
        return Done("修改成功");
    }

    // ---- chapters and exams -------------------------------------------------------------------

    object ChapterList(Req q)
    {
        int? grade = q.I("subMaj.subjectid");
        if (grade == null) return ErrList("请选择年级");
        int vol = q.I("subMaj.vol") ?? 0;
        var u = d.FindUser(q.I("userStar.userId"));
        var course = d.CourseOf(grade.Value, vol);
        var list = d.Chapters.Where(c => c.Grade == grade && (c.Term == vol || course?.Vol < 0)).Select(c => new
        {
            id = c.Id, name = c.Name, createTime = "2024-09-01 08:00:00", textBook = q.S("textBook.id") ?? "3",
            subMaj = $"{q.S("subMaj.majorid") ?? "16"}-{grade}-{c.Term}", pId = "0",
            starCount = 3 * d.Exams(c).Count(),
            userStar = new
            {
                id = c.Id, userId = u?.Id.ToString(), chapterId = c.Id.ToString(),
                userStarCount = u == null ? 0 : d.Exams(c).Sum(e => u.Stars.GetValueOrDefault(e.Id)),
            },
        }).ToList();
        return new { code = 0, message = "成功", data = list, totalCount = list.Count, type = 0 };
    }

    object ExamList(Req q)
    {
        var ch = d.FindChapter(q.I("id"));
        if (ch == null) return ErrList("章节不存在");
        var u = d.FindUser(q.I("userId"));
        var groups = ch.Groups.Select(g => new { name = g.Name, exams = g.Exams.Select(e => ExamItem(u, e)).ToList() }).ToList();
        return new { code = 0, message = "成功", data = groups, totalCount = groups.Count, type = 0, vip = d.Unlocked(u, ch) ? 1 : 0 };
    }

    object AddSummary(Req q)
    {
        var u = d.FindUser(q.I("userId"));
        var e = d.FindExam(q.I("examId"));
        if (u == null) return Err("用户不存在");
        if (e == null) return Err("练习不存在");
        var s = new Summary { YourFind = q.S("yourFind"), YourStudy = q.S("yourStudy"), YourInspiration = q.S("yourInspiration") };
        if (new[] { s.YourFind, s.YourStudy, s.YourInspiration }.All(string.IsNullOrWhiteSpace)) return Err("请填写总结内容");
        u.Summaries[e.Id] = s;
        return Done("提交成功");
    }

    object GetExample(Req q)
    {
        var u = d.FindUser(q.I("userId"));
        var e = d.FindExam(q.I("id") ?? q.I("examId"));
        if (e?.Example == null) return Err("例题不存在");
        if (Locked(u, e)) return Err("该练习需要开通VIP");
        var x = e.Example;
        var data = new
        {
            id = e.Id.ToString(), text = x.Text, type = x.Type, answer = x.Answer, opt = x.Opt, playUrl = x.PlayUrl, sum = x.Sum,
            tests = x.Tests.Select(t => new
            {
                id = t.Id, createTime = "2024-09-01 08:00:00", type = t.Type, topic = t.Topic, answer = t.Answer,
                analysis = t.Analysis, keyPoint = t.KeyPoint, detailAnswer = t.DetailAnswer, comment = t.Comment,
                option = t.Option, level = t.Level, chapter = e.Chapter.Name,
            }).ToList(),
        };
        return new { code = 0, message = "成功", data, totalCount = x.Tests.Count };
    }

    /// <summary>Keeps the best stars; a pass (2 stars or more) earns the exam's own exp and gold.</summary>
    object UpdateExpStar(Req q)
    {
        var u = d.FindUser(q.I("userId"));
        var e = d.FindExam(q.I("examId"));
        int? stars = q.I("starCount");
        if (u == null) return Err("用户不存在");
        if (e == null) return Err("练习不存在");
        if (stars is not (>= 0 and <= 3)) return Err("星级无效");
        if (Locked(u, e)) return Err("该练习需要开通VIP");
        u.Stars[e.Id] = Math.Max(stars.Value, u.Stars.GetValueOrDefault(e.Id));
        if (!u.Days.Contains(Today)) u.Days.Add(Today);
        if (stars >= 2) { u.Exp += e.Exp; u.TotalCoin += e.Coin; }
        return new { code = 0, message = stars >= 2 ? "闯关成功" : "继续加油", data = Finance(u) };
    }

    object UploadPicture(Req q)
    {
        var u = d.FindUser(q.I("userId"));
        var e = d.FindExam(q.I("examId"));
        // The script reads the answer as a picture, so a refusal also carries a failing status.
        static object Refuse(string m) => new Failed(Err(m));
        if (u == null) return Refuse("用户不存在");
        if (e == null) return Refuse("练习不存在");
        if (q.File == null || q.File.Length == 0) return Refuse("请选择图片");
        using var ms = new MemoryStream();
        q.File.CopyTo(ms);
        var bytes = ms.ToArray();
        if (!bytes.AsSpan().StartsWith(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' })) return Refuse("图片格式错误，请上传PNG图片");
        d.Pictures[(u.Id, e.Id)] = bytes;
        return new Png(bytes);
    }

    // ---- buying: prices, redeem codes, coupons, orders ----------------------------------------

    object Prices(Req q)
    {
        var u = d.FindUser(q.I("userId"));
        var course = d.FindCourse(q.I("courseId"));
        if (u == null) return Err("用户不存在");
        if (course == null) return Err("课程不存在");
        if (q.Has("kId") && d.FindChapter(q.I("kId")) == null) return Err("章节不存在");
        object Dis(int type) => Owned(u, type).Select(p => new
        {
            id = p.own.Id, createDate = Date(p.own.Created), val = p.c.Val, gold = p.c.Gold, type = p.c.Type,
            start = Date(p.own.Created), end = (int)(p.own.Created + p.c.Days * 86400L),
        }).ToList();
        var data = new
        {
            unit = new { amount = d.Prices.Unit.Amount, order = d.Prices.Unit.Order, dis = Dis(0) },
            pack = new { amount = d.Prices.Pack.Amount, order = d.Prices.Pack.Order, dis = Dis(1) },
        };
        return new { code = 0, message = "成功", data, totalCount = 0, type = q.I("type") ?? 1, vip = u.VipCourses.Contains(course.Id) ? 1 : 0 };
    }

    static string Date(long unix) => DateTimeOffset.FromUnixTimeSeconds(unix).ToLocalTime().ToString("yyyy-MM-dd");

    /// <summary>Opens a chapter or, without one, the whole course (VIP); refuses what is already open.</summary>
    string Grant(User u, int? courseId, int? chapterId, bool givenChapter)
    {
        if (givenChapter)
        {
            var ch = d.FindChapter(chapterId);
            if (ch == null) return "章节不存在";
            if (d.Unlocked(u, ch)) return "该章节已解锁";
            u.Chapters.Add(ch.Id);
            return null;
        }
        var course = d.FindCourse(courseId);
        if (course == null) return "课程不存在";
        if (u.VipCourses.Contains(course.Id)) return "您已是该课程的VIP";
        u.VipCourses.Add(course.Id);
        return null;
    }

    object Redeem(Req q)
    {
        var u = d.FindUser(q.I("userId"));
        if (u == null) return Err("用户不存在");
        var code = d.Codes.FirstOrDefault(c => c.Code == q.S("code")?.Trim());
        if (code == null) return Err("兑换码无效");
        if (code.Used) return Err("兑换码已被使用");
        if (Grant(u, q.I("courseId"), q.I("chapterId"), q.Has("chapterId")) is string bad) return Err(bad);
        code.Used = true;
        return Done("兑换成功");
    }

    IEnumerable<(OwnedCoupon own, Coupon c)> Owned(User u, int type) =>
        u.Coupons.Select(o => (o, d.Coupons.FirstOrDefault(c => c.Id == o.CouponId))).Where(p => p.Item2?.Type == type);

    object OnSale(int type) => d.Coupons.Where(c => c.Type == type)
        .Select(c => new { id = c.Id, createDate = 0, val = c.Val, gold = c.Gold, type = c.Type, start = 0, end = 0 }).ToList();

    object MyCoupons(Req q)
    {
        var u = d.FindUser(q.I("userId"));
        if (u == null) return Err("用户不存在");
        object List(int type) => Owned(u, type).Select(p => new
        {
            id = p.own.Id, createDate = (int)p.own.Created, val = p.c.Val, gold = p.c.Gold, type = p.c.Type,
            start = (int)p.own.Created, end = (int)(p.own.Created + p.c.Days * 86400L),
        }).ToList();
        return new { code = 0, message = "成功", data = new { termDisCountList = List(1), chapterDisCountList = List(0) }, vip = d.IsVip(u) ? 1 : 0 };
    }

    object BuyCoupon(Req q)
    {
        var u = d.FindUser(q.I("user_id") ?? q.I("userId"));
        var c = d.Coupons.FirstOrDefault(x => x.Id == q.I("dis_id"));
        if (u == null) return Err("用户不存在");
        if (c == null) return Err("优惠券不存在");
        if (u.Gold < c.Gold) return Err("金币不足");
        u.Spent += c.Gold;
        var id = d.Users.SelectMany(x => x.Coupons).Select(x => x.Id).DefaultIfEmpty(0).Max() + 1;
        u.Coupons.Add(new OwnedCoupon { Id = id, CouponId = c.Id, Created = Now });
        return Done("兑换成功");
    }

    /// <summary>A new unpaid WeChat prepay order: the unit price with kId (a chapter), else the term pack; less the coupon's rate.</summary>
    object WxOrder(Req q)
    {
        object Fail(string m) => new { message = m, success = "false", entity = (object)null };
        var u = d.FindUser(q.I("userId"));
        var course = d.FindCourse(q.I("courseId"));
        if (u == null) return Fail("用户不存在");
        if (course == null) return Fail("课程不存在");
        bool chapter = q.Has("kId");
        Chapter ch = chapter ? d.FindChapter(q.I("kId")) : null;
        if (chapter && ch == null) return Fail("章节不存在");
        if (chapter ? d.Unlocked(u, ch) : u.VipCourses.Contains(course.Id)) return Fail(chapter ? "该章节已解锁" : "您已是该课程的VIP");
        double amount = chapter ? d.Prices.Unit.Amount : d.Prices.Pack.Amount;
        int? disId = q.Has("disId") ? q.I("disId") : null;
        if (q.Has("disId"))
        {
            var p = Owned(u, chapter ? 0 : 1).FirstOrDefault(p => p.own.Id == disId);
            if (p.c == null) return Fail("优惠券不可用");
            amount *= p.c.Val;
        }
        var nonce = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
        var order = new Order
        {
            PrepayId = "wx" + DateTime.Now.ToString("yyyyMMddHHmmss") + Convert.ToHexString(RandomNumberGenerator.GetBytes(6)).ToLowerInvariant(),
            UserId = u.Id, CourseId = course.Id, ChapterId = ch?.Id, DisId = disId, Fen = (int)Math.Round(amount * 100),
        };
        d.Orders.Add(order);
        // The signature covers only these five fields and uses a fixed appid, merchant number and
        // key. WeChat Pay signs every non-empty parameter of the reply with the merchant's API
        // key, so this sign does not verify under WeChat's rules.
        const string appid = "wxstandin0000001", mch = "1900000109";
        var sign = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(
            $"appid={appid}&mch_id={mch}&nonce_str={nonce}&prepay_id={order.PrepayId}&total_fee={order.Fen}&key=standin")));
        var entity = new
        {
            return_code = "SUCCESS", return_msg = "OK", appid, mch_id = mch, nonce_str = nonce, sign, result_code = "SUCCESS",
            time_start = DateTime.Now.ToString("yyyyMMddHHmmss"), ocr = order.Fen, device_info = "WEB", trade_type = "APP",
            prepay_id = order.PrepayId,
        };
        return new { message = "下单成功", success = "true", entity };
    }

    /// <summary>Apple receipts: unpaid unless the test set AcceptAppleReceipts.</summary>
    object ApplePay(Req q, bool chapter)
    {
        var u = d.FindUser(q.I("userId"));
        if (u == null) return Err("用户不存在");
        if (string.IsNullOrEmpty(q.S("receipt"))) return Err("缺少支付凭证");
        // Only the receipt's presence is checked and its contents are never read. Acceptance
        // depends solely on the acceptApple callback, whereas a real App Store receipt is
        // validated with Apple before anything is granted.
        if (!acceptApple()) return Err("支付验证失败，未完成支付");
        if (Grant(u, q.I("productId") ?? q.I("courseId"), q.I("chapterId"), chapter) is string bad) return Err(bad);
        return Done("支付成功");
    }

    // ---- the rest -----------------------------------------------------------------------------

    object RankList(Req q)
    {
        var me = d.FindUser(q.I("userId"));
        if (me == null) return Err("用户不存在");
        int no = Math.Max(1, q.I("pageNo") ?? 1), size = Math.Clamp(q.I("pageSize") ?? 20, 1, 100);
        var all = Ranking();
        object Entry(User u) => new
        {
            nickname = u.Nickname, lv = d.Level(u.Exp).ToString(), avatar = u.Avatar, rank = all.IndexOf(u) + 1,
            stuDay = u.Days.Count, star = u.TotalStar, exp = u.Exp, mobile = u.Mobile,
        };
        var data = new[] { Entry(me) }.Concat(all.Skip((no - 1) * size).Take(size).Select(Entry)).ToList();
        return new { code = 0, message = "成功", data, totalCount = all.Count, type = 0 };
    }

    object Feedback(Req q)
    {
        var u = d.FindUser(q.I("userId"));
        if (u == null) return Err("用户不存在");
        if (string.IsNullOrWhiteSpace(q.S("text"))) return Err("请输入您的意见或建议！");
        d.Feedback.Add((u.Id, q.S("text"), DateTime.Now));
        return Done("提交成功");
    }

    object QueryKnowledge(Req q)
    {
        var text = q.S("query")?.Trim();
        if (string.IsNullOrEmpty(text)) return Err("查询知识点不能为空！");
        var k = d.Knowledge.FirstOrDefault(k => k.Title == text)
             ?? d.Knowledge.FirstOrDefault(k => text.Contains(k.Title) || k.Title.Contains(text) || k.Keys.Any(text.Contains));
        return k == null ? Err("没有找到相关的知识点") : Ok(new { explain = k.Explain });
    }

    /// <summary>StudySummaryModel over the exams of the user's current grade and term.</summary>
    object LearningState(Req q)
    {
        var u = d.FindUser(q.I("userId"));
        if (u == null) return Err("用户不存在");
        var course = d.Courses.FirstOrDefault(c => c.Grade == u.Grade && (c.Vol == u.Vol || c.Vol < 0));
        var exams = course == null ? new List<Exam>()
            : d.Chapters.Where(c => c.Grade == course.SubId && (c.Term == u.Vol || course.Vol < 0)).SelectMany(d.Exams).ToList();
        var done = exams.Where(e => u.Stars.ContainsKey(e.Id)).ToList();
        double Rate(double a, double b) => b == 0 ? 0 : Math.Round(a / b, 2);
        var need = done.Where(e => u.Stars[e.Id] < 2).Select(e => ExamItem(u, e)).ToList();
        var data = new
        {
            id = u.Id.ToString(), userId = u.Id.ToString(),
            completionRate = Rate(done.Count, exams.Count),
            accuracy = Rate(done.Sum(e => u.Stars[e.Id]), 3 * done.Count),
            renZhenDu = Rate(done.Count(e => u.Summaries.ContainsKey(e.Id)), done.Count),
            needRestudyExamCount = need.Count, studyDays = u.Days.Count, needExamAndTests = need,
        };
        return Ok(data);
    }

    object CoinByShare(Req q)
    {
        var u = d.FindUser(q.I("userId"));
        if (u == null) return Err("用户不存在");
        int gold = q.I("goldCount") ?? 0;
        if (gold <= 0 || (gold != d.ShareCoin.ShareAppGetCoin && gold != d.ShareCoin.ShareExampleGetCoin)) return Err("金币数量无效");
        u.TotalCoin += gold;
        return new { code = 0, message = "分享成功", data = Finance(u) };
    }
}
