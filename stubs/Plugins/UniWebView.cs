// Stand-in for the UniWebView plug-in (a native web view over the game): keeps the HTML it was given
// and whether it is shown, so a run can print what the page holds. Nothing is rendered.
using System;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public struct UniWebViewEdgeInsets
{
    public int top, left, bottom, right;
    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) { top = aTop; left = aLeft; bottom = aBottom; right = aRight; }
}

public class UniWebView : MonoBehaviour
{
    public bool toolBarShow;
    public bool autoShowWhenLoadComplete;
    public bool backButtonEnable = true;
    public UniWebViewEdgeInsets insets;
    public bool transparent;
    /// <summary>The page the web view holds.</summary>
    public string html { get; private set; }
    /// <summary>Whether the web view is shown over the game.</summary>
    public bool shown { get; private set; }

    public void SetTransparentBackground(bool transparent = true) { this.transparent = transparent; }
    public void LoadHTMLString(string htmlString, string baseUrl) { html = htmlString; }
    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        shown = true;
        if (finishAction != null) finishAction();
    }
    public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        shown = false;
        if (finishAction != null) finishAction();
    }
}
