/*
 * Serializable classes mirroring server JSON replies. JsonUtility fills the public fields whose
 * names match the JSON keys, as IOSIAP does with BaseReusltModel, where code 0 means success.
 * CouponsListResult nests two CouponsInfo lists under data, and CourseInfoResult nests CourseData,
 * which holds a CourseSub.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class BaseReusltModel
{
    public int code;

    public string message;
}

[Serializable]
public class CouponsListResult
{
    public int code;
    public string message;
    public CouponsListData data;

    public int totalCount;
    public int type;
    /// <summary>
    /// 【0-1, 2-3】
    /// </summary>
    public string lvs;
    public int vip;
}

[Serializable]
public class CouponsListData
{
    public List<CouponsInfo> termDisCountList;
    public List<CouponsInfo> chapterDisCountList;

}

[Serializable]
public class CouponsInfo
{
    public int id;
    public int createDate;
    public double val;
    public int gold;
    /// <summary>
    /// 0-关  1-开关 2-无限制
    /// </summary>
    public int type;
    public int start;
    public int end;
}

#region 课程信息
[Serializable]
public class CourseSub
{
    public string id;
    public int subjectid;
    public int majorid;
    public string subjectName;
    public string majorName;
    public int status;
    public string subject4Oneid;
    public string teacherList;
    public string vol;
}

[Serializable]
public class CourseData
{
    public int id;
    
    public int orderAmount;
    public double discount;
    public int vol;
    public CourseSub sub;
}

[Serializable]
public class CourseInfoResult
{
    public int code;
    public string message;
    public CourseData data;
}
#endregion
#region 优惠券
[Serializable]
public class DisItem
{
    public int id;
    /// <summary>
    /// DisItem matches CouponsInfo except that createDate and start are strings here, so each class
    /// fits replies typed that way.
    /// </summary>
    public string createDate;
    public double val;
    public int gold;
    public int type;
    public string start;
    public int end;
}
#endregion
