// Stand-in for the app's back end: the state it keeps in memory, seeded from data.json.
using System.Text.Json;

namespace Server;

public class Data
{
    public int[] Lvs;
    public ShareCoins ShareCoin;
    public PriceList Prices;
    public List<Course> Courses = new();
    public List<Chapter> Chapters = new();
    public List<Coupon> Coupons = new();
    public List<RedeemCode> Codes = new();
    public List<Knowledge> Knowledge = new();
    public List<User> Users = new();

    // Kept only in memory.
    public Dictionary<string, string> SmsCodes = new();
    public List<(int userId, string text, DateTime at)> Feedback = new();
    public List<Order> Orders = new();
    public Dictionary<(int user, int exam), byte[]> Pictures = new();

    public static readonly JsonSerializerOptions ReadOptions = new()
    {
        IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip
    };

    public static Data Load(string file)
    {
        var d = JsonSerializer.Deserialize<Data>(File.ReadAllText(file), ReadOptions);
        foreach (var ch in d.Chapters)
            foreach (var g in ch.Groups)
                for (int i = 0; i < g.Exams.Count; i++)
                {
                    var e = g.Exams[i];
                    e.Chapter = ch;
                    e.Title = g.Exams.Count > 1 ? g.Name + Roman[i] : g.Name;
                }
        return d;
    }

    static readonly string[] Roman = { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };

    public IEnumerable<Exam> Exams(Chapter ch) => ch.Groups.SelectMany(g => g.Exams);
    public Exam FindExam(int? id) => Chapters.SelectMany(Exams).FirstOrDefault(e => e.Id == id);
    public Chapter FindChapter(int? id) => Chapters.FirstOrDefault(c => c.Id == id);
    public User FindUser(int? id) => Users.FirstOrDefault(u => u.Id == id);
    public Course FindCourse(int? id) => Courses.FirstOrDefault(c => c.Id == id);

    /// <summary>The course of a grade code and term (中考 has one course for both terms).</summary>
    public Course CourseOf(int subId, int vol) => Courses.FirstOrDefault(c => c.SubId == subId && (c.Vol == vol || c.Vol < 0));

    /// <summary>VIP on the user's current course.</summary>
    public bool IsVip(User u)
    {
        var c = Courses.FirstOrDefault(c => c.Grade == u.Grade && (c.Vol == u.Vol || c.Vol < 0));
        return c != null && u.VipCourses.Contains(c.Id);
    }

    /// <summary>The chapter is open to the user: bought or redeemed on its own, or VIP on its course.</summary>
    public bool Unlocked(User u, Chapter ch)
    {
        if (u == null) return false;
        var c = CourseOf(ch.Grade, ch.Term);
        return u.Chapters.Contains(ch.Id) || (c != null && u.VipCourses.Contains(c.Id));
    }

    /// <summary>Level index (0-based) reached with this much exp.</summary>
    public int Level(int exp) => Math.Min(Lvs.Count(t => exp >= t), Lvs.Length - 1);
}

public class ShareCoins { public int ShareAppGetCoin, ShareExampleGetCoin; }
public class Price { public int Amount, Order; }
public class PriceList { public Price Pack, Unit; }
public class Course { public int Id, SubId, Vol; public string Grade, Name; }

public class Chapter
{
    public int Id, Grade, Term;
    public string Name;
    public List<Group> Groups = new();
}

public class Group { public string Name; public List<Exam> Exams = new(); }

public class Exam
{
    public int Id, Exp, Coin, Vip, Nd;
    public Example Example;
    [System.Text.Json.Serialization.JsonIgnore] public Chapter Chapter;
    [System.Text.Json.Serialization.JsonIgnore] public string Title;
}

public class Example
{
    public string Text, Answer, Opt, PlayUrl, Sum;
    public int Type;
    public List<Exercise> Tests = new();
}

public class Exercise
{
    public int Id, Type, Level;
    public string Topic, Answer, Option, Analysis, DetailAnswer, Comment, KeyPoint;
}

/// <summary>A coupon on sale: type 0 for a chapter, 1 for a term; val is the price rate, gold its cost.</summary>
public class Coupon { public int Id, Type, Gold, Days; public double Val; }
public class OwnedCoupon { public int Id, CouponId; public long Created; }
public class RedeemCode { public string Code; public bool Used; }
public class Knowledge { public string Title, Explain; public string[] Keys = Array.Empty<string>(); }
public class Summary { public string YourFind, YourStudy, YourInspiration; }

public class Order
{
    public string PrepayId;
    public int UserId, CourseId, Fen;
    public int? ChapterId, DisId;
    public bool Paid;
}

public class User
{
    public int Id, UserType, SubId, Vol, Exp, TotalCoin, Spent;
    public string OpeId, Mobile, Password, Nickname, Avatar, Grade, RealName;
    public long Created;
    public List<string> Days = new();
    public Dictionary<int, int> Stars = new();
    public Dictionary<int, Summary> Summaries = new();
    public List<OwnedCoupon> Coupons = new();
    public List<int> Chapters = new();
    public List<int> VipCourses = new();

    public int Gold => TotalCoin - Spent;
    public int TotalStar => Stars.Values.Sum();
}
