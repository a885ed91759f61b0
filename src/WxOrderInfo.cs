/*
 * WeChat Pay order reply: WxOrderInfo uses snake_case keys such as return_code and prepay_id, and
 * WxOrderResult wraps it with message and success, both held as strings.
 */
using System;

[Serializable]
public class WxOrderInfo

{
	public string return_code;
	public string return_msg;
	public string appid ;
	public string mch_id;
	public string nonce_str;
	public string sign;
	public string result_code;
	public string time_start;
	public int ocr;
	public string device_info;
	public string trade_type;
	public string prepay_id;
}

[Serializable]
public class WxOrderResult {

	public string message;
	public string success;
	public WxOrderInfo entity;
}
