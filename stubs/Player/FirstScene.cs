// The host's set-up of the scene FirstScene (see Scenes.cs).
using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The sign-in scene: Canvas/StartPanel (PhoneLogin) with the start buttons, logo and title;
        /// StartPanel/shadowBg holds the five windows, so LoginBg is three levels below Canvas, where
        /// OpenSetGrade puts the grade window. Objects are named after the fields they are given to.</summary>
        static void FirstScene()
        {
            GameMusic();
            GameObject start = Obj("StartPanel", Obj("Canvas")), shadow = Img("shadowBg", start, active: false).gameObject;
            GameObject[] wins = new[] { "LoginBg", "RegisterBg", "SettingPassWordBg", "ForgetPassWordBg", "SettingPassWordForgetBg" }
                .Select(n => Img(n, shadow, active: false).gameObject).Prepend(shadow).ToArray();
            Give(Add<PhoneLogin>(start), wins.Concat(new[] { "loginButton", "studyButton" }.Select(n => Btn(n, start).gameObject))
                .Concat(new[] { "closeLogin", "closeRegister", "closeSettingPass", "closeForgetPass" }.Select((n, i) => Btn(n, wins[i + 1]).gameObject)).ToArray());
            Add<ShareSDK>(wins[1]);
            Window<RecordNumber>(wins, 1, "loginButton");
            Window<RegisterController>(wins, 2, "nextButton", "codeButton");
            Window<SettingPassController>(wins, 3, "startButton");
            Window<ForgetPassController>(wins, 4, "nextButton", "codeButton");
            Window<SettingForgetController>(wins, 5, "startButton");
            Add<LogoAnim>(Img("Logo", start).gameObject);
            Text title = Label("Title", start, "中学数学");
            Add<TextSpacing>(title.gameObject);
            Add<UICustomTextGradient>(title.gameObject);
            GameObject planet = Obj("Planet");
            Add<MeshFilter>(planet).mesh.uv = new[] { new Vector2(0, 0), new Vector2(0.25f, 1), new Vector2(1, 0.5f) };
            Add<SphereMirror>(planet);
            Add<Navigator>(Obj("Navigator"));
        }

        /// <summary>A sign-in window: its script, EasingDemoCol, the row of input boxes, the keypad and its buttons
        /// (a codeButton with its timeText).</summary>
        static void Window<T>(GameObject[] wins, int index, params string[] buttons) where T : MonoBehaviour
        {
            GameObject win = wins[index];
            Add<EasingDemoCol>(win);
            var parts = wins.Append(Obj("horizontalLayoutPhone", win)).ToList();
            foreach (string n in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" }) parts.Add(Btn("number" + n, win).gameObject);
            parts.Add(Btn("delete", win).gameObject);
            foreach (string n in buttons) parts.Add(Btn(n, win, n == "codeButton" ? null : "NextButtonImg/denglu_01").gameObject);
            if (buttons.Contains("codeButton")) parts.Add(Label("timeText", win.transform.Find("codeButton").gameObject, "获取验证码").gameObject);
            Give(Add<T>(win), parts.ToArray());
        }

        /// <summary>Gives a script the objects named as its fields: the GameObject, or its component of the field's type.</summary>
        static void Give(Component script, GameObject[] objects)
        {
            foreach (GameObject o in objects)
            {
                var f = script.GetType().GetField(o.name);
                if (f != null) f.SetValue(script, f.FieldType == typeof(GameObject) ? o : (object)o.GetComponent(f.FieldType));
            }
        }
    }
}
