/*
 * Drives a knowledge-search panel. The search button posts the typed query and the user id to the
 * server. A successful reply swaps the search page for the content page and shows the returned
 * HTML in a UniWebView. Empty input and failed or rejected replies show a prompt dialog under the
 * search page instead. Both back buttons return to the search page and hide the web view, and
 * onClickBack1 also closes the whole panel. The web view is created on first use and then kept in
 * _webView, so each later search reuses the same view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SearchKonwledge : MonoBehaviour
{
    /// <summary>
    /// Null until showPromptDialog first needs it; after that the same instance is reactivated.
    /// </summary>
    private GameObject PromptDialog;
    public Text inputContent;
    public Image searchButton;
    public GameObject searchPages;
    public GameObject contentPages;
    public GameObject konwledgePanel;

    /// <summary>
    /// Assigned by LoadFromText. CreateWebView returns it when it is set, and CanelWebView hides
    /// it.
    /// </summary>
    private UniWebView _webView;
    // Use this for initialization
    void Start()
    {
        // The panel always opens on the search page with the content page hidden.
        searchPages.SetActive(true);
        contentPages.SetActive(false);
        
    }
    // Update is called once per frame
    void Update()
    {
     
    }
    /// <summary>
    /// 点击搜索按钮
    /// </summary>
    public void clickSearchButton()
    {
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        String inputString = inputContent.text;
        // An empty query never reaches the server; the prompt dialog explains instead.
        if (inputString != null && inputString != string.Empty)
        {
            PostRquest(inputString);

        }
        else
        {
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("查询知识点不能为空！");
        } 
    }

    /// <summary>
    /// 点击继续搜索
    /// </summary>
    public void clickMoreButton()
    {
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        searchPages.SetActive(true);
        contentPages.SetActive(false);
        // The view is hidden, not destroyed, so the next result loads into the same view.
        CanelWebView();
    }
    /// <summary>
    /// 返回键点击
    /// </summary>
    public void onClickBack1()
    {
        GameObject.Find("GameMusic").GetComponent<Assets.Scripts.Common.AudioFrame.Core.AudioFrame>().PlayEffect(Assets.Scripts.Common.AudioFrame.EffectName.SoundBg);
        searchPages.SetActive(true);
        contentPages.SetActive(false);
        CanelWebView();
        konwledgePanel.SetActive(false);
    }

    private void PostRquest(string query)
    {
        Request request = new Request();
        LitJson.JsonData json = new LitJson.JsonData();
        json["userId"] = UserInfoManager.Instance.GetUserId();
        json["query"] = query;
        json["sceneId"] = 6071;
       

        string data1 = json.ToJson();
        // The request runs as a coroutine on this component, and OnMainContentReady receives the
        // raw reply text.
        StartCoroutine(request.IPostData("qst/ai/q", data1, OnMainContentReady));
    }
    private void OnMainContentReady(string jsonResult)
    {
        print("----------------------------------" + jsonResult);
        // A null reply counts as a failed request. A parsed reply with a non-zero code shows the
        // server's own message.
        if (jsonResult != null)
        {
            QueryKnowledgeResult data = JsonUtility.FromJson<QueryKnowledgeResult>(jsonResult);
            if (data.code == 0)
            {
                 searchPages.SetActive(false);
               contentPages.SetActive(true);

             // The page switch happens before loading, so the web view appears over the content
             // page.
             LoadFromText(data.data.explain);
            }
            else
            {
                showPromptDialog();
                PromptDialog.GetComponent<PromptDialogCol>().SetDialogText(data.message);
            }
                
        }
        else
        {
            showPromptDialog();
            PromptDialog.GetComponent<PromptDialogCol>().SetDialogText("获取数据失败，请稍后重试！");
        }
    }

    private void showPromptDialog()
    {
        // The prefab is loaded and instantiated only once. Later calls only set it active again.
        if (PromptDialog == null)
        {
            PromptDialog = Instantiate(Resources.Load("Prefab/PromptDialog")) as GameObject;
            // Passing false keeps the prefab's local layout. Position and scale are then reset so
            // the dialog sits centred at its native size.
            PromptDialog.transform.SetParent(searchPages.transform, false);
            PromptDialog.transform.localPosition = Vector3.zero;
            PromptDialog.transform.localScale = Vector3.one;
        }
        PromptDialog.SetActive(true);

    }

    public void LoadFromText(string htmlText)
    {
       var webView = CreateWebView();
        _webView = webView;

        webView.LoadHTMLString(htmlText, null);
        // autoShowWhenLoadComplete is off in CreateWebView, so this call is what makes the view
        // visible.
        webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
    }
    //点击恢复知识详情页面
    public void CanelWebView()
    {
        if (_webView != null)
        {
            // Does nothing before the first successful search, because no view exists yet.
            _webView.Hide(true, UniWebViewTransitionEdge.None, 0.4f, null);
        }
    }

    private UniWebView CreateWebView()
    {
        if (_webView != null)
        {
            return _webView;
        }
        var webViewGameObject = new GameObject("WebView");

        var webView = webViewGameObject.AddComponent<UniWebView>();
        webView.toolBarShow = true;
        webView.autoShowWhenLoadComplete = false;
        webView.toolBarShow = false;
        webView.SetTransparentBackground(true);
        webView.backButtonEnable = false;
        // The insets keep the page inside fixed margins, so the surrounding panel stays visible.
        webView.insets = new UniWebViewEdgeInsets(130, 70, 110, 70);
        return webView;
    }
}
