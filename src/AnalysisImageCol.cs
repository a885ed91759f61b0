/*
 * Shows a list of HTML pages one at a time in an overlay web view, with an "n/total" page counter.
 * SetAnalysisView takes the pages, resets to the first one and loads it. The left and right
 * buttons move CurrentCount within 0 to TotlePage-1, load that page's text and refresh the
 * counter. CreateWebView builds the view once and hands back the cached one after that, so every
 * load shares _webView. The return button hides that view, destroys its GameObject and hides the
 * panel.
 */
using UnityEngine;
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;
using System.Collections.Generic;
using UnityEngine.UI;

public class AnalysisImageCol : MonoBehaviour {

    public GameObject AnalisisImage;
    public Text NumText;
    private int TotlePage ;
    private int CurrentCount;
    /// <summary>
    /// Only the first instance to reach Awake becomes Instance; later ones leave it unchanged.
    /// </summary>
    public static AnalysisImageCol Instance;
    //webview对象
    private UniWebView _webView;

    // 需要显示的网页
    private List<string> WebPageContent = new List<string>();
    
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    // Use this for initialization
    void Start () {
    }

    //通过字符内容加载
    public void LoadFromText(string htmlText)
    {
        // Reuses the existing view, so paging only swaps its HTML. After BtnReturnClick destroys
        // it, Unity's null check treats it as gone and a new view is built.
        var webview = CreateWebView();
        _webView = webview;
        webview.LoadHTMLString(htmlText, null);
        webview.Show(false, UniWebViewTransitionEdge.None, 0.4f);
    }

    private UniWebView CreateWebView() {
        // Unity's overloaded comparison makes a destroyed view count as null here.
        if (_webView != null)
        {
            return _webView;
        }
        GameObject go = new GameObject("WebView");
        var webview = go.AddComponent<UniWebView>();
        // 顶部的web工具栏
        webview.toolBarShow = true;
        // With auto-show off, the view appears only through the explicit Show call in
        // LoadFromText.
        webview.autoShowWhenLoadComplete = false;

        // 隐藏web顶部的工具栏
        webview.toolBarShow = false;
        webview.SetTransparentBackground(true);

        // 返回功能禁用
        webview.backButtonEnable = false;

        // 设置webview的边距
        webview.insets = new UniWebViewEdgeInsets(200, 70, 50, 70);
        return webview;
    }

    // Update is called once per frame
    void Update () {
	
	}

    public 	void BtnReturnClick() {
        // Assumes a page was loaded first; otherwise there is no view to hide.
        _webView.Hide(true, UniWebViewTransitionEdge.None,0.4f);
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        Destroy(_webView.gameObject);
        AnalisisImage.SetActive(false);
    }

    public 	void BtnLeftClick() {
        Debug.Log("上一页");

        // Stops at the first page, so the index never goes below 0.
        if (CurrentCount <= 0) return;
        CurrentCount = CurrentCount - 1;
        LoadFromText(WebPageContent[CurrentCount]);
        // The counter is 1-based, so index 0 of 3 pages shows "1/3".
        NumText.text = string.Format("{0}/{1}", CurrentCount + 1, TotlePage);
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
    }

    public 	void BtnRightClick() {
        Debug.Log("下一页");
        // With 3 pages and CurrentCount at 2, 2+1 >= 3 returns, so the last page stays shown.
        if (CurrentCount+1 >= TotlePage) return;
        CurrentCount = CurrentCount + 1;
        LoadFromText(WebPageContent[CurrentCount]);
        NumText.text = string.Format("{0}/{1}", CurrentCount + 1, TotlePage);
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
    }

    public void SetAnalysisView(List<string> webPageContent)
    {
        // The list must hold at least one page, because the first page is read right away.
        this.TotlePage = webPageContent.Count;
        this.CurrentCount = 0;
        this.WebPageContent = webPageContent;
        LoadFromText(WebPageContent[CurrentCount]);
        NumText.text = string.Format("{0}/{1}", CurrentCount + 1, TotlePage);
    }
}
