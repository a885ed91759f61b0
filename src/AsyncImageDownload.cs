/*
 * Lazily creates one downloader object that survives scene loads. SetUserHeader gives an image a
 * sprite already cached for its url at once. Otherwise it starts a coroutine that downloads the
 * texture, wraps it in a sprite, caches it by url and assigns it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 异步下载头像 Downloads each picture once, keeps it by url and sets it as an image's sprite.
/// </summary>
public class AsyncImageDownload : MonoBehaviour
{
	private static AsyncImageDownload instance = null;

	private Dictionary<string, Sprite> spriteDict = new Dictionary<string, Sprite>();

	/// <summary>
	/// The first read builds the GameObject and adds this component. Only an instance made here is
	/// returned.
	/// </summary>
	public static AsyncImageDownload Instance {
		get {
			if (instance == null) {
				GameObject obj = new GameObject("AsyncImageDownload");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<AsyncImageDownload>();
			}
			return instance;
		}
	}

	public void SetUserHeader(string url, Image image)
	{
		if (string.IsNullOrEmpty(url)) {
			return;
		}
		if (spriteDict.ContainsKey(url)) {
			image.sprite = spriteDict[url];
			return;
		}
		StartCoroutine(DownloadImage(url, image));
	}

	IEnumerator DownloadImage(string url, Image image)
	{
		WWW www = new WWW(url);
		yield return www;
		// On a failed request the image keeps its current sprite and nothing is cached, so a later
		// call for the same url tries again.
		if (www.error != null) {
			Debug.Log(www.error);
			yield break;
		}
		Texture2D texture = www.texture;
		// The rect covers the whole texture and the pivot is its centre.
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		spriteDict[url] = sprite;
		image.sprite = sprite;
	}
}
