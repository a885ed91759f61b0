/*
 * Links Unity to native iOS purchase code through "__Internal" DllImport functions and private
 * string handlers. BuyProductClick records the chosen product id in PlayerPrefs and calls the
 * native purchase. ProvideContent later reads that id back to choose the server validation
 * endpoint and amount for the receipt, and OnMainContentReady reports the outcome to BuyVipCol.
 * ProvideContent therefore needs a prior BuyProductClick, and an id that matches neither known
 * product posts nothing.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;


public class IOSIAP : MonoBehaviour
{
    private static IOSIAP sInstance = new IOSIAP();

    public static IOSIAP Instance
    {
        get
        {
            return sInstance;
        }
    }

    public BaseReusltModel model;

    [DllImport("__Internal", EntryPoint = "TestMsg")]
    private static extern void TestMsg();

    [DllImport("__Internal", EntryPoint = "TestSendString")]
    private static extern void TestSendString(string s);

    [DllImport("__Internal", EntryPoint = "TestGetString")]
    private static extern void TestGetString();

    [DllImport("__Internal", EntryPoint = "InitIAPManager")]
    private static extern void InitIAPManager();

    [DllImport("__Internal", EntryPoint = "IsProductAvailable")]
    private static extern bool IsProductAvailable();

    [DllImport("__Internal", EntryPoint = "RequstProductInfo")]
    private static extern void RequstProductInfo(string s);

    [DllImport("__Internal", EntryPoint = "BuyProduct")]
    private static extern void BuyProduct(string s);



    /// <summary>
    /// Cleared on each purchase request that passes the availability check, then filled with one
    /// entry per ShowProductList call.
    /// </summary>
    public List<string> productInfo = new List<string>();
    private static string product = string.Empty;


    private void OnMainContentReady(string jsonResult)
    {
        Debug.Log("----------------------------------");
        Debug.Log("[IOS jsonResult]" + jsonResult);
        // A null result returns without notifying BuyVipCol; otherwise BuyVipCol receives "0" for
        // code 0 and the server message for any other code.
        if (jsonResult == null)
        {
            return;
        }
        model = JsonUtility.FromJson<BaseReusltModel>(jsonResult);
        if (model.code != 0)
        {
            Debug.Log("[IOS codeError]" + model.message);
            BuyVipCol.Instance.IOSPayCallBack(model.message);
            return;
        }
        else
        {
            Debug.Log("[IOS codeRight]" + model.message);
            BuyVipCol.Instance.IOSPayCallBack("0");
            return;
        }

    }

    //ios调用这个方法，将内容输出到unity日志
    private void IOSToU(string s)
    {
        Debug.Log("[MsgFrom ios]" + s);
    }

    //将苹果后台获取的商品列表添加到列表中
    private void ShowProductList(string s)
    {
        productInfo.Add(s);
    }


    //通过收据去校验商品
    private void ProvideContent(string s)
    {
        Debug.Log("[MsgFrom ios]proivideContent : " + s);
        Request request = new Request();

        JsonData vipMemberInfo = new JsonData();
        // productId is taken from the course id in UserInfoManager, not from the store product id,
        // which only selects the branch below.
        vipMemberInfo["userId"] = UserInfoManager.Instance.GetUserId();
        vipMemberInfo["productId"] = UserInfoManager.Instance.GetCourseId();
        vipMemberInfo["flag"] = 0;

        //苹果返回的收据
        vipMemberInfo["receipt"] = s;

        //产品ID
        string productIDStr = PlayerPrefs.GetString("productID");

        Debug.Log("[MsgFrom ios]product : " + productIDStr);

        //学期购买
        if (productIDStr.Equals("QuestionEveryday.com02"))
        {
            // The term product posts amount "299" to validateTerm; the chapter product below posts
            // "50" plus the chapterId saved under "unitId".
            Debug.Log("+++++++++++");
            vipMemberInfo["orderAmount"] = "299";
            vipMemberInfo["amount"] = "299";
            string Json_data = vipMemberInfo.ToJson();
            Debug.Log(Json_data);
            StartCoroutine(request.PostPayData("applePay/validateTerm", Json_data, new Request.OnVrContentReady(this.OnMainContentReady)));

        }
        else if (productIDStr.Equals("QuestionEveryday.com01"))
        {
            Debug.Log("-------------");
            vipMemberInfo["orderAmount"] = "50";
            vipMemberInfo["amount"] = "50";
            vipMemberInfo["chapterId"] = PlayerPrefs.GetInt("unitId");
            string Json_data = vipMemberInfo.ToJson();
            Debug.Log(Json_data);
            StartCoroutine(request.PostPayData("applePay/validateChapter", Json_data, new Request.OnVrContentReady(this.OnMainContentReady)));
        }
    }


    private void Awake()
    {
    }

    //购买商品
    public void BuyProductClick(string productId)
    {
        product = productId;
        PlayerPrefs.SetString("productID", productId);
        // BuyProduct runs after this check either way; the availability result only decides
        // whether product info is requested first.
        if (!IsProductAvailable()) //产品可用性 
        {
            Debug.Log("无法购买此商品！请联系客服！");
        }
        else
        {
            productInfo = new List<string>();
            // The two product ids are sent as one tab-separated string.
            RequstProductInfo("QuestionEveryday.com01\tQuestionEveryday.com02");//得到商品信息
        }
        BuyProduct(productId);
    }

}
