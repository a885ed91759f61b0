/*
 * Response holding the coin rewards for sharing the app and for sharing an example.
 */
using System;

[Serializable]
public class GetShareCoinResult

{
	public int code;
	public string message;
	public ShareCoin data;
}

[Serializable]
public class ShareCoin

{
	public int shareAppGetCoin;
	public int shareExampleGetCoin;
}
