/*
 * Coroutines that POST JSON or form data, or GET a URL, through Unity's WWW and hand the result to
 * a callback. They only run when iterated, for example by StartCoroutine. The POST methods prefix
 * the path with ConfigXY.ApiUrl or ConfigXY.PayUrl. They then yield until the download ends and
 * invoke one of the delegates declared at the end of the class.
 */
using System.Collections;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
public class Request{

	public Request(){}

	// REST apis requests for JSON data returning
	public IEnumerator IPostData(string urlStr, string jsonDataPost, OnVrContentReady onReady){

		// The path is appended with no separator added, so "login" becomes ConfigXY.ApiUrl +
		// "login".
		urlStr = ConfigXY.ApiUrl + urlStr;

		Dictionary<string, string> header = new Dictionary<string, string>();
		header["Content-Type"] = "application/json";

		byte[] postBytes = Encoding.UTF8.GetBytes(jsonDataPost);
		WWW www = new WWW(urlStr, postBytes, header);
		yield return www;

		// On success the callback runs one frame later; on failure it runs at once.
		if (www.error == null) {
			yield return null;
		}
		// onReady is called even when the request failed, with null, which callers take as a
		// failure.
		onReady(www.error == null ? www.text : null);
	}


	public IEnumerator PostPayData(string urlStr, string jsonDataPost, OnVrContentReady onReady){

		urlStr = ConfigXY.PayUrl + urlStr;

		Dictionary<string, string> header = new Dictionary<string, string>();
		header["Content-Type"] = "application/json";

		byte[] postBytes = Encoding.UTF8.GetBytes(jsonDataPost);
		WWW www = new WWW(urlStr, postBytes, header);
		yield return www;

		if (www.error == null) {
			yield return null;
		}
		onReady(www.text);
	}

	public IEnumerator PostPayData(string urlStr, WWWForm form, OnVrContentReady onReady){

		urlStr = ConfigXY.PayUrl + urlStr;

		WWW www = new WWW(urlStr, form);
		yield return www;

		if (www.error == null) {
			yield return null;
		}
		onReady(www.text);
	}

	public IEnumerator IPostData(string urlStr, WWWForm form, OnVrContentReady onReady){
		
		urlStr = ConfigXY.ApiUrl + urlStr;
		WWW www = new WWW(urlStr, form);
		
		yield return www;
		if (www.error == null){
			yield return null;
		}
			
		onReady(www.error == null ? www.text : null);
	}

	public IEnumerator TransmitPicture(string urlStr, WWWForm form, OnImageContentReady onReady){

		urlStr = ConfigXY.ApiUrl + urlStr;
		WWW www = new WWW(urlStr, form);

		yield return www;
		// After an error is logged, onReady still runs with whatever texture www holds.
		if (www.error != null){
			Debug.Log(www.error);
			yield return null;
		}

		onReady(www.texture);
	}

	// Not RESTapis just GET
	public IEnumerator IGetData(string url, OnVrContentReady onReady){
		// url is used as given, with no ConfigXY prefix.
		WWW www = new WWW (url);
		yield return www;
		if (www.error != null) {
			Debug.Log(www.error);
			yield return null;
		}
		onReady(www.text);

	}

	public delegate void OnVrContentReady(string jsonResult);

	public delegate void OnImageContentReady(Texture2D text);
}
