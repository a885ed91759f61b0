/*
 * Serializable user account record holding identity and contact fields, the login password,
 * profile details, extension and finance objects, plus a score and a rank.
 */
using UnityEngine;
using System;

[Serializable]
public class UserData
{
    /// <summary>
    /// Account ID，唯一标示
    /// </summary>
    public int id;
    /// <summary>
    /// 昵称
    /// </summary>
    public string nickname;
    /// <summary>
    /// 电子邮箱
    /// </summary>
    public string email;
    /// <summary>
    /// 手机
    /// </summary>
    public string mobile;
    /// <summary>
    /// 登录密码
    /// </summary>
    public string password;
    /// <summary>
    /// 显示在个人资料中的唯一标识
    /// </summary>
    public string customerkey;

    public int userType;

    /// <summary>
    /// createdate and birthday are stored as ints, not as date strings.
    /// </summary>
    public int createdate;

    public int subId;

    /// <summary>
    /// vip is held as a string rather than a bool.
    /// </summary>
    public string vip;

    public UserExt ext;

    public UserFinanceManager userFinanceManager;

    public int vol;

    public string userip;

    public string avatar;

    public string integift;

    public string realname;

    public string grade;

    public int gender;

    public string key;

    public string thirdParty;

    public string from;

    public string school;

    public int birthday;

    public int score;

    public int rank;
}
