/*
 * Serializable result carrying a code, message, user data, count, type and lvs.
 */
using System;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

[Serializable]
public class LoginResult
{
    public int code;

    public string message;

    public UserData data;

    public int totalCount;

    public int type;

    public int[] lvs;
}
