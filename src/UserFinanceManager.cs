/*
 * Plain serializable record of a user's experience, coin, star and day totals; buyCount,
 * sigleConsumeCoin and visitTime are strings, the rest ints.
 */
using System;
[Serializable]
public class UserFinanceManager {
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
