/*
 * Leaderboard response: an array of ranked users inside the usual envelope fields.
 */
using System;

[Serializable]
public class RankListModel
{
	public string nickname;
	public string lv;
	public string avatar;
	public int rank;
	public int stuDay;
	public int star;
	public int exp;
	public string mobile;

	/// <summary>
	/// Prefers a non-empty nickname, then the mobile with characters 3 to 6 masked, so 12345678901
	/// becomes 123****8901, then a fixed anonymous label; Remove(3,4) needs a mobile of at least 7
	/// characters.
	/// </summary>
	public string GetUserName(){
		if (nickname!=null && !nickname.Equals(string.Empty)) {
			return nickname;
		}else if (mobile != null && !mobile.Equals(string.Empty)) {
			return  mobile.Remove(3,4).Insert(3,"****");
		}else {
			return "匿名用户";
		}
	}
}
[Serializable]
public class RankListResultModel {
	
	public int code;
	public string message;
	public RankListModel[] data;
	public int totalCount;
	public int type;
	public string lvs;
}
