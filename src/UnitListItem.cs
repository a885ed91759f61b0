/*
 * Unit list and per-chapter star shapes; UnitListArray puts an array under a data field, which
 * JsonUtility needs because it cannot read a bare top-level array.
 */
using System;

[Serializable]
public class UserStar
{
	public int id;
	public string userId;
	public int userStarCount;
	public string chapterId;
}
[Serializable]
public class UnitListArray
{
	public UnitList[] data;
}
[Serializable]
public class UnitListItem
{
	public int code;
	public string message;
	public UnitList[] data;
	public int totalCount;
	public int type;
	public string lvs;
}
