/*
 * Numeric keypad overlay that builds an answer string in TextUserInput and hands it back through
 * delegates. BtnKeyBoardClick gets a tag for each key: 0-9 append digits, 10 adds a decimal point,
 * 11 deletes the last character, 12 opens the handwriting draft board, and 13 submits. Submitting
 * passes the text to OnReturnStr and clears it. A handwriting submission instead reaches
 * OnSubmitDone through OnDraftCommit and drops the typed text. Callers must set the delegate they
 * rely on before the matching key is pressed, since a null delegate throws when invoked.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;
using System.Text.RegularExpressions;

public class CalculateImgCol : MonoBehaviour {

    // 草稿图层
    public GameObject CalculateImg;
    public GameObject DraftImage;
    // 输入框内容
    public Text TextUserInput;

    // 数字键盘对象
    private Button BtnNumber0;
    private Button BtnNumber1;
    private Button BtnNumber2;
    private Button BtnNumber3;
    private Button BtnNumber4;
    private Button BtnNumber5;
    private Button BtnNumber6;
    private Button BtnNumber7;
    private Button BtnNumber8;
    private Button BtnNumber9;
    private Button BtnNumberPoint;
    private Button BtnBack;
    private Button BtnHandWrite;
    private Button BtnCommit;

    public static CalculateImgCol Instance;

    /// <summary>
    /// Receives the typed text when the commit key is pressed.
    /// </summary>
    public ReturnString OnReturnStr;

    /// <summary>
    /// Called after the draft board is submitted, with no value.
    /// </summary>
    public SubmitDone OnSubmitDone;

    public delegate void ReturnString(string returnStr);

    public delegate void SubmitDone();

    // Use this for initialization
    void Start () {
        // Each named child must exist, or GetComponent on the null Find result throws.
        BtnNumber0 = transform.Find("Num0").GetComponent<Button>();
        BtnNumber1 = transform.Find("Num1").GetComponent<Button>();
        BtnNumber2 = transform.Find("Num2").GetComponent<Button>();
        BtnNumber3 = transform.Find("Num3").GetComponent<Button>();
        BtnNumber4 = transform.Find("Num4").GetComponent<Button>();
        BtnNumber5 = transform.Find("Num5").GetComponent<Button>();
        BtnNumber6 = transform.Find("Num6").GetComponent<Button>();
        BtnNumber7 = transform.Find("Num7").GetComponent<Button>();
        BtnNumber8 = transform.Find("Num8").GetComponent<Button>();
        BtnNumber9 = transform.Find("Num9").GetComponent<Button>();
        BtnNumberPoint = transform.Find("NumPoint").GetComponent<Button>();
        BtnBack = transform.Find("BackBtn").GetComponent<Button>();
        BtnHandWrite = transform.Find("HandWrite").GetComponent<Button>();
        BtnCommit = transform.Find("Commit").GetComponent<Button>();
    }

    void Awake()
    {
        if (Instance == null)
        {
            // Only the first instance to reach Awake becomes Instance.
            Instance = this;
        }
    }

    public void BtnCalculateBgClick() {
        // Hides the keypad without returning anything; the typed text stays for the next time it
        // opens.
        CalculateImg.SetActive(false);
    }

    public void BtnKeyBoardClick(int tag) {
        GameObject.Find("GameMusic").GetComponent<AudioFrame>().PlayEffect(EffectName.SoundBg);
        switch (tag)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                // Appends while length is 10 or less, so input tops out at 11 characters. At 10
                // characters a digit makes 11; at 11 it is ignored.
                if (TextUserInput.text.Length > 10) return;
                TextUserInput.text = TextUserInput.text + string.Format("{0}", tag);
                break;
            case 10:
                // 点击小数点
                if (TextUserInput.text.Length > 10) return;
                // The whole-string pattern matches only text that already holds exactly one point
                // among digits. "12" gets "12.", "12.5" stays as it is, and empty text becomes
                // ".".
                Regex r = new Regex("^([0-9]{0,}[.][0-9]*)$");
                Match m = r.Match(TextUserInput.text);//在字符串中匹配
                if (!m.Success)//在字符串中匹配失败
                {
                    TextUserInput.text = TextUserInput.text + ".";
                } 
                break;
            case 11:
                // 退格
                string txt = TextUserInput.text;
                // Guards Substring against a length of -1 on empty input.
                if (txt.Length == 0) break;
                TextUserInput.text = txt.Substring(0, txt.Length - 1);
                break;
            case 12
                :
                // 手写输入
                print("手写画板");
                DraftImage.SetActive(true);
                DraftImageCol.Instance.AnswerDrawManager.SetActive(true);
                // Assignment replaces any earlier handler, so only this keypad gets the draft
                // board's commit.
                DraftImageCol.Instance.CommitDelegate = new DraftImageCol.BtnCommitDelegate(OnDraftCommit);

                // 清除画板
                DraftImageCol.Instance.AnswerDrawManager.transform.GetComponent<DratfDrawLinesMouse>().OnClick_BtnClear();

                break;
            case 13:
                // 完成
                print("Commit");
                // A leading point gains a zero, so ".5" is returned as "0.5"; a trailing "5." is
                // left unchanged.
                if (TextUserInput.text.Length > 0 && TextUserInput.text.Substring(0, 1).Equals("."))
                {
                    TextUserInput.text = "0" + TextUserInput.text;
                }
                CalculateImg.SetActive(false);
                // The callback gets the text before the field is cleared on the next line.
                OnReturnStr(TextUserInput.text);
                TextUserInput.text = string.Empty;
                break;
            default:
                break;
        }
    }

    private void OnDraftCommit() {
        // Typed digits are dropped, because the handwritten answer replaces them.
        TextUserInput.text = string.Empty;
        CalculateImg.SetActive(false);
        OnSubmitDone();
    }
}
