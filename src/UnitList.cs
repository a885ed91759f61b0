/*
 * Serializable unit record with id, name, creation time, textbook fields, star count and user
 * star.
 */
using UnityEngine;
using System;

[Serializable]
public class UnitList
{
    public int id;

    public string name;

    public string createTime;

    public string textBook;

    public string subMaj;

    public string pId;

    public int starCount;

    public UserStar userStar;
}
