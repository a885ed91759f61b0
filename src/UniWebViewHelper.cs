using UnityEngine;

public class UniWebViewHelper {
  #if UNITY_IOS && !UNITY_EDITOR
  [System.Runtime.InteropServices.DllImport("__Internal")]
  private extern static float UniWebView_GetScreenHeight();

  [System.Runtime.InteropServices.DllImport("__Internal")]
  private extern static float UniWebView_GetScreenWidth();

  [System.Runtime.InteropServices.DllImport("__Internal")]
  private extern static float UniWebView_GetScreenScale();

  #endif

  /// <summary>
  /// Gets the height of the screen.
  /// </summary>
  /// <value>The height of the screen.</value>
  public static int screenHeight {
    get {
      #if UNITY_IOS && !UNITY_EDITOR
      return (int)UniWebView_GetScreenHeight();
      #else
      return Screen.height;
      #endif
    }
  }

  /// <summary>
  /// Gets the width of the screen.
  /// </summary>
  /// <value>The width of the screen.</value>
  public static int screenWidth {
    get {
      #if UNITY_IOS && !UNITY_EDITOR
      return (int)UniWebView_GetScreenWidth();
      #else
      return Screen.width;
      #endif
    }
  }

  /// <summary>
  /// Gets the screen scale.
  /// </summary>
  /// <value>The screen scale.</value>
  public static int screenScale {
    get {
      #if UNITY_IOS && !UNITY_EDITOR
      return (int)UniWebView_GetScreenScale();
      #else
      return 1;
      #endif
    }
  }

  public static string streamingAssetURLForPath(string path) {
    #if UNITY_EDITOR || (!UNITY_IOS && !UNITY_ANDROID)
    return "file://" + System.IO.Path.Combine(Application.streamingAssetsPath, path);
    #elif UNITY_IOS
    return "file://" + System.IO.Path.Combine(Application.streamingAssetsPath, path);
    #elif UNITY_ANDROID
    return "file:///android_asset/" + path;
    #endif
  } 
}
