/*
 * Two components storing a user's profile and its numeric extras; each setUserObject copies every
 * argument into the fields, with exp the only public one.
 */
using UnityEngine;
public class UserInfoModel : MonoBehaviour {
    private string nickname;
    private string realname;
    private string mobile;
    private string avatar;
    private string grade;
    private UserInfoObject ext;
    private int[] lvs;

    public void setUserObject(string nickName, string realName, string Mobile, string Avatar, string Grade, UserInfoObject Ext, int[] Lvs)
    {
        nickname = nickName;
        realname = realName;
        mobile = Mobile;
        avatar = Avatar;
        grade = Grade;
        ext = Ext;
        lvs = Lvs;
    }
}

/// <summary>
/// As a MonoBehaviour this must be created with AddComponent, not new, and UserInfoModel stores a
/// reference to it rather than a copy.
/// </summary>
public class UserInfoObject : MonoBehaviour
{
    public long exp;
    private int learned;
    private long gc;
    private long sc;

    public void setUserObject(long Exp, int Learned, long Gc, long Sc)
    {
        exp = Exp;
        learned = Learned;
        gc = Gc;
        sc = Sc;
    }
}
