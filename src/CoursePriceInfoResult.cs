/*
 * Serializable response for a course price query: an envelope with code and message around a unit
 * price and a pack price, each with its discounts.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class UnitPriceInfo
{
	public int amount;
    public int order;
	public List<DisItem> dis;
}
[Serializable]
public class PackPriceInfo
{
	/// <summary>
	/// Same three fields as UnitPriceInfo, so both read the same JSON shape.
	/// </summary>
	public int amount;
    public int order;
	public List<DisItem> dis;
}
[Serializable]
public class CoursePriceData
{
	public UnitPriceInfo unit;
	public PackPriceInfo pack;
}
[Serializable]
public class CoursePriceInfoResult {

	public int code;
	public string message;
	public CoursePriceData data;
	public int totalCount;
	public int type;
	public string lvs;
	public int vip;
}
