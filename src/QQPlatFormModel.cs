/*
 * Profile fields from QQ and WeChat logins, named to match the JSON keys those platforms return.
 */
using System;

[Serializable]
public class QQPlatFormModel {

	public string figureurl_qq_1;
	public string nickname;
}
	
	[Serializable]
	public class WechatPlatFormModel {
		public string openid ;
		public string headimgurl;
		public string nickname;
	}
