// Stand-in for the ShareSDK plug-in (WeChat/QQ sign-in and sharing services, not rebuilt):
// Authorize and ShareContent answer Success, GetUserInfo answers a profile made from the device id,
// each through the handler the script set.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { QQ = 24, WeChat = 22, WeChatMoments = 23 }
    public enum ResponseState { Begin = 0, Success = 1, Fail = 2, Cancel = 3 }
    public enum ContentType { Auto = 0, Text = 1, Image = 2, Webpage = 4 }

    public class ShareContent
    {
        /// <summary>What the script set, by ShareSDK's own key names.</summary>
        public readonly Hashtable fields = new Hashtable();
        public void SetText(string text) { fields["text"] = text; }
        public void SetImageUrl(string url) { fields["imageUrl"] = url; }
        public void SetTitle(string title) { fields["title"] = title; }
        public void SetTitleUrl(string url) { fields["titleUrl"] = url; }
        public void SetSite(string site) { fields["site"] = site; }
        public void SetSiteUrl(string url) { fields["siteUrl"] = url; }
        public void SetUrl(string url) { fields["url"] = url; }
        public void SetThumbImageUrl(string url) { fields["thumbImageUrl"] = url; }
        public void SetShareType(int type) { fields["type"] = type; }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);
        public EventHandler authHandler;
        public EventHandler showUserHandler;
        public EventHandler shareHandler;
        int reqID;

        /// <summary>
        /// Like GetUserInfo and ShareContent, this calls the handler before it returns, so the
        /// handler sees a reqID the caller has not yet received. ShareSDK instead returns at once
        /// and reports the outcome later from the native side, where Fail or Cancel can also
        /// arrive.
        /// </summary>
        public int Authorize(PlatformType platform)
        {
            reqID++;
            if (authHandler != null) authHandler(reqID, ResponseState.Success, platform, new Hashtable());
            return reqID;
        }

        public int GetUserInfo(PlatformType platform)
        {
            reqID++;
            string id = SystemInfo.deviceUniqueIdentifier;
            var profile = new Hashtable();
            if (platform == PlatformType.QQ)
            {
                profile["openid"] = "qq" + id;
                profile["nickname"] = "QQ用户" + id.Substring(0, 4);
                profile["figureurl_qq_1"] = "";
            }
            else
            {
                profile["openid"] = "wx" + id;
                profile["nickname"] = "微信用户" + id.Substring(0, 4);
                profile["headimgurl"] = "";
            }
            if (showUserHandler != null) showUserHandler(reqID, ResponseState.Success, platform, profile);
            return reqID;
        }

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            reqID++;
            if (shareHandler != null) shareHandler(reqID, ResponseState.Success, platform, content.fields);
            return reqID;
        }
    }

    /// <summary>ShareSDK's JSON helper: hands on to Newtonsoft.Json.</summary>
    public static class MiniJSON
    {
        public static string jsonEncode(object json) { return Newtonsoft.Json.JsonConvert.SerializeObject(json); }
    }
}
