/*
 * UserStudyDataModel holds one answer's local state, including a Texture2D, and is not
 * serializable; UserExt keeps the profile counters as ints.
 */
using UnityEngine;
using System;

public class UserStudyDataModel  {
    public int type;
    public Texture2D updateImg;
    public string answer;
    public bool isAnswerRight;
    public bool isUserDo;
}

[Serializable]
public class UserExt
{
    public int learned;
    public int exp;
    public int gc;
    public int sc;
}
