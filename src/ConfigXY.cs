/*
 * Holds static settings read across the app: the back-end base addresses, the signed-in user's id
 * sent by CdKeyCol, PlayerPrefs key names and payment identifiers.
 */
using UnityEngine;

public static class ConfigXY{

	/// <summary>
	/// Base URLs of the back end: the REST api and the payment service.
	/// </summary>
	public static string ApiUrl = "https://api.vrcontent.example/rs/";
	public static string PayUrl = "https://4g.vrcontent.example/";

	public static  string UserID;

	/// <summary>
	/// PlayerPrefs keys used by UserInfoManager; changing one leaves values saved under the old key
	/// unread.
	/// </summary>
	public static string USER_INFO = "userInfo";
    public static string USER_EXP = "userExp";
    public static string USER_STAR = "userStar";
    public static string USER_GOLD = "userGold";
    public static string USER_LEARNED = "userLearned";
    public static string USER_LVS = "userLvs";
    public static string USER_GRADE = "userGrade";
    public static string USER_TERM = "userTerm";

	public static string WXAppID = "YOUR_WX_APP_ID";
	public static string WXPaySecret= "YOUR_WX_PAY_SECRET";
	public static string WXShopId = string.Empty;
}
