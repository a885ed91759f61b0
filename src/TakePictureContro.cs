/*
 * Drives a photo-answer panel. It asks for webcam permission, finds back and front camera indices,
 * streams the back camera into rawImgCamTexture, and lets the user switch cameras, freeze a frame,
 * retake or upload it. current records which index is live, and GetCurrent_WebCamTexture picks the
 * matching texture from it, so the take, retake and cancel paths depend on a camera having opened.
 * Taking a photo pauses the feed and copies the frame into a new Texture2D shown by
 * PictureContent. ClickSubmit posts that texture as PNG and, on reply, shows the returned image on
 * the parent and closes this panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  拍照片题目
/// </summary>
public class TakePictureContro : MonoBehaviour
{
    public RawImage rawImgCamTexture;
    public GameObject ImagePicture;
    public Image PictureContent;
    public GameObject BtnTake;
    public GameObject BtnCanel;
    public GameObject BtnAgain;
    public GameObject BtnSubmit;
    public GameObject BtnSwitch;



    /// <summary>
    /// One texture per facing. A new one is created each time that camera opens.
    /// </summary>
    WebCamTexture mWebcamTexBack;
    WebCamTexture mWebcamTexFront;

    /// <summary>
    /// Requested capture size: the screen size, or a square of the screen height when isSquare is
    /// set.
    /// </summary>
    private int width;
    private int height;

    /// <summary>
    /// Indices into WebCamTexture.devices, where -1 means none was found or opened.
    /// </summary>
    private int back = -1;
    private int front = -1;
    private int current = -1;

    private bool isSquare;

    void Start()
    {

        Text TextTake = BtnTake.transform.Find("Text").GetComponent<Text>();
        Text TextSubmit = BtnSubmit.transform.Find("Text").GetComponent<Text>();

        height = Screen.height;
        width = Screen.width;

        if (isSquare)
        {
            // Square mode sets the width to the height, e.g. a 1920x1080 screen gives 1080x1080
            // views.
            width = height;
            rawImgCamTexture.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            ImagePicture.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            PictureContent.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

            TextTake.text = "拍照";
            TextSubmit.text = "提交照片";
        }
        else
        {
            TextTake.text = "拍答案";
            TextSubmit.text = "提交答案";
        }


        StartCoroutine(InitAndOpenCamera());


    }

    IEnumerator InitAndOpenCamera()
    {
        // Waits for the permission prompt and the device scan to finish before opening the back
        // camera.
        yield return StartCoroutine(ApplyCamera());
        OpenBackCam();
    }

    IEnumerator ApplyCamera()
    {
        if (!Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            // Yields until the user answers the permission prompt.
            yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        }

        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            int camCount = WebCamTexture.devices.Length;
            if (camCount <= 0)
            {
                Debug.Log("你的设备没有摄像头！！！");
                enabled = false;
                // Leaves back at -1, so OpenBackCam afterwards only logs and returns.
                yield break;
            }

            if (camCount == 1)
            {
                // A lone camera is treated as the back one whatever way it faces. front stays -1,
                // so switching reopens the same camera.
                back = 0;
                mWebcamTexBack = new WebCamTexture(WebCamTexture.devices[0].name, width, height, 12);
            }
            else
            {
                // The last front-facing device becomes front, and the first device that isn't
                // front-facing becomes back.
                for (int i = 0; i < camCount; i++)
                {
                    if (WebCamTexture.devices[i].isFrontFacing)
                    {
                        front = i;
                    }
                    else if (back == -1)
                    {
                        back = i;
                    }
                }

                // front没找到
                if (front == -1)
                {
                    // If no device reports front-facing, the device after back is used as front,
                    // e.g. back 0 gives front 1.
                    front = back + 1;
                }
            }
        }

        enabled = false;
    }

    void OpenBackCam()
    {
        if (back == -1)
        {
            Debug.Log("你的设备没有摄像头！！！");
            return;
        }
        current = back;

        if (mWebcamTexFront != null && mWebcamTexFront.isPlaying)
        {
            mWebcamTexFront.Stop();
        }

        // A fresh texture is made on each open at 20 requested fps, replacing the one built during
        // the scan.
        mWebcamTexBack = new WebCamTexture(WebCamTexture.devices[current].name, width, height, 20);
        mWebcamTexBack.Play();

        rawImgCamTexture.texture = mWebcamTexBack;
        rawImgCamTexture.transform.rotation = Quaternion.Euler(0, 0, 0);
    }

    void OpenFrontCam()
    {
        if (front == -1)
        {
            OpenBackCam();
            return;
        }

        current = front;

        if (mWebcamTexBack != null && mWebcamTexBack.isPlaying)
        {
            mWebcamTexBack.Stop();
        }

        mWebcamTexFront = new WebCamTexture(WebCamTexture.devices[front].name, width, height, 20);
        mWebcamTexFront.Play();

        rawImgCamTexture.texture = mWebcamTexFront;
        // The front feed is turned 180° about Y so the preview is mirrored. The back feed is shown
        // unrotated.
        rawImgCamTexture.transform.rotation = Quaternion.Euler(0, 180, 0);
    }

    public void GetPhoto()
    {
        // Until a camera has opened there is no feed to take a photo from.
        if (current == -1) return;
        StartCoroutine(GetTexture());
        BtnTake.GetComponent<Button>().interactable = false;
        BtnCanel.SetActive(false);
        BtnAgain.SetActive(true);
        BtnSubmit.SetActive(true);
        BtnSwitch.SetActive(false);
    }

    public IEnumerator GetTexture()
    {
        ImagePicture.SetActive(true);
        WebCamTexture _webCamTexture = GetCurrent_WebCamTexture();
        // Pausing holds the frame so that the copy matches what is on screen. ClickAgain resumes
        // the feed.
        _webCamTexture.Pause();
        // Waits until the frame has finished rendering before reading its pixels.
        yield return new WaitForEndOfFrame();
        Texture2D mTexture = new Texture2D(_webCamTexture.width, _webCamTexture.height, TextureFormat.ARGB32, false);//初始化一个Texture2D的纹理，后面会把截图与这个纹理图片关联
        mTexture.SetPixels(_webCamTexture.GetPixels(0, 0, _webCamTexture.width, _webCamTexture.height));//关联
        mTexture.Apply();

        // The front preview is mirrored, so the saved picture is flipped to match. Column i takes
        // source column width - i - 1, e.g. for width 640, column 0 takes column 639.
        if (current == front)
        {
            //获得mTexture的宽度和高度
            int width = mTexture.width;
            int height = mTexture.height;
            //定义一个和相机纹理一样大小的Texture2D  
            Texture2D nTexture = new Texture2D(width, height);

            //遍历每一根垂直线  
            for (int i = 0; i < width; i++)
            {
                //将mTexture上的一条垂线放到nTexture左右相反的位置  
                nTexture.SetPixels(i, 0, 1, height, mTexture.GetPixels(width - i - 1, 0, 1, height));
            }

            //应用修改  
            nTexture.Apply();
            // The unflipped copy is freed, leaving only the flipped texture in use.
            Destroy(mTexture);
            mTexture = nTexture;
        }

        // The rect covers the whole frame and the pivot sits at the bottom-left corner.
        PictureContent.sprite = Sprite.Create(mTexture, new Rect(0, 0, _webCamTexture.width, _webCamTexture.height), Vector2.zero);

    }

    public void SwitchCamera()
    {
        // From the back camera this goes to the front one, and from any other state back again.
        // With front -1, both paths end on the back camera.
        if (current == back)
        {
            OpenFrontCam();
        }
        else
        {
            OpenBackCam();
        }

    }

    public WebCamTexture GetCurrent_WebCamTexture()
    {
        WebCamTexture webCamTexture;
        // Any current other than back, including -1, returns the front texture.
        if (current == back)
        {
            webCamTexture = mWebcamTexBack;
        }
        else
        {
            webCamTexture = mWebcamTexFront;
        }
        return webCamTexture;
    }

    public void ClickCanel()
    {
        // The guard skips Stop when no camera was opened. The panel is only hidden, not destroyed.
        if (current != -1) GetCurrent_WebCamTexture().Stop();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Uploads the taken picture; the picture that comes back is shown on the user picture panel,
    /// this panel's parent.
    /// </summary>
    public void ClickSubmit()
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", ConfigXY.UserID);
        // The exam id is read from the PlayerPrefs key ExampleId.
        form.AddField("examId", PlayerPrefs.GetInt("ExampleId"));
        // The encoded texture is the one GetTexture created with new Texture2D, so its pixels can
        // be read for EncodeToPNG.
        form.AddBinaryData("file", PictureContent.sprite.texture.EncodeToPNG(), "picture.png", "image/png");
        StartCoroutine(new Request().TransmitPicture("exam/upImg", form, OnPictureReady));
    }

    private void OnPictureReady(Texture2D tex)
    {
        // The parent must carry PractiseUserImgSelectCol. The returned texture fills the whole
        // sprite.
        transform.parent.GetComponent<PractiseUserImgSelectCol>().userSelectImg.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
        // The taking buttons come back for the next time the panel opens.
        ClickAgain();
        // ClickAgain restarts the feed, and ClickCanel then stops it and hides the panel.
        ClickCanel();
    }

    /// <summary>
    /// Lets the taken photo go (each take makes a new texture and sprite), resumes the paused feed
    /// and restores the buttons to the taking state.
    /// </summary>
    public void ClickAgain()
    {
        Destroy(PictureContent.sprite.texture);
        Destroy(PictureContent.sprite);
        WebCamTexture webCamTexture = GetCurrent_WebCamTexture();
        // Resumes the feed that GetTexture paused.
        webCamTexture.Play();
        ImagePicture.SetActive(false);
        BtnCanel.SetActive(true);
        BtnAgain.SetActive(false);
        BtnSubmit.SetActive(false);
        BtnSwitch.SetActive(true);
        BtnTake.GetComponent<Button>().interactable = true;
    }

}
