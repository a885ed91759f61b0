/*
 * Response to an experience and star update: the returned record has the same fields as
 * UserFinanceManager, wrapped in the standard code and message envelope.
 */
using System;

[Serializable]
public class UpdateUserExpStarModel

{
	public int id;
	public int user_Id;
	public int totalExp;
	public int totalCoin;
	public int totalStar;
	public int totaldays;
	public string buyCount;
	public int consumeCoin;
	public string sigleConsumeCoin;
	public int currentCoin;
	public string visitTime;
}

[Serializable]
public class UpdateUserExpStarResultModel

{
	public int code;
	public string message;
	public UpdateUserExpStarModel data;
	public int totalCount;
	public int type;
	public string lvs;
}
