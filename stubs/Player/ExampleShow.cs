// The host's set-up of the scene ExampleShow (see Scenes.cs).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The example lesson under Canvas: ExampleShowPanel (SummaryImgCol; exercise, star bar, keypad,
        /// draft pad, summary, result, user picture panel with the camera), the video view RawImage and the step
        /// prompt PromptInfomation; the video itself plays on VideoManager. A button sits below the object whose script
        /// handles it (tapped, the click goes up to it).</summary>
        static void ExampleShow()
        {
            GameMusic();
            GameObject canvas = Obj("Canvas"), panel = Obj("ExampleShowPanel", canvas);
            Func<string, GameObject, Image> star = (n, p) => { Image i = Img(n, p, "PractiseImg/practise_star_02"); Add<Animator>(i.gameObject); return i; };
            Func<string, GameObject, bool, GameObject> btn = (n, p, a) => Btn(n, p, null, a).gameObject;
            Text topic = Label("TopicText", panel);

            GameObject bar = Obj("StarBar", panel);
            var stars = Add<PractiseStarCol>(bar, s =>
            {
                s.StarSlider = Add<Slider>(Obj("StarSlider", bar), x => x.maxValue = 3);
                s.Star1 = star("Star1", bar); s.Star2 = star("Star2", bar); s.Star3 = star("Star3", bar);
            });

            GameObject draft = Obj("DraftImage", panel, false), drawer = Obj("AnswerDrawManager", draft);
            GameObject keypad = Img("CalculateImg", panel, null, false).gameObject;
            var calc = Add<CalculateImgCol>(keypad, c => { c.CalculateImg = keypad; c.DraftImage = draft; c.TextUserInput = Label("TextUserInput", keypad); });
            foreach (string n in "Num0 Num1 Num2 Num3 Num4 Num5 Num6 Num7 Num8 Num9 NumPoint BackBtn HandWrite Commit".Split(' ')) btn(n, keypad, true);
            Add<DraftImageCol>(draft, d => { d.DraftBg = draft; d.AnswerDrawManager = drawer; d.AnswerArea = Img("AnswerArea", draft).gameObject; });
            btn("BtnCommit", draft, true); btn("BtnCancle", draft, true);
            Add<DratfDrawLinesMouse>(drawer, d =>
            {
                d.mask = Obj("Mask", drawer);
                d.BtnPrevious = Btn("BtnPrevious", drawer, "Draft/Button_05"); d.Btnback = Btn("Btnback", drawer, "Draft/Button_05");
                d.BtnClear = Btn("BtnClear", drawer, "Draft/Button_02"); d.BtnColse = Btn("BtnColse", drawer, "Draft/Button_02");
                d.DraftPanel = draft; d.DraftManager = drawer;
            });

            GameObject summary = Obj("SummaryImg", panel, false), prompt4 = Obj("PromptInfomationView2", summary, false);
            Add<EasingDemoCol>(prompt4);
            var sum = Add<SummaryImgCol>(panel, s =>
            {
                s.ExmapleShowPanel = panel; s.SummaryImgObj = summary;
                s.TextQuesion = Label("TextQuesion", summary); s.TextLearn = Label("TextLearn", summary); s.TextRevelation = Label("TextRevelation", summary);
                s.PromptInfomationView2 = prompt4; s.TextInfomation = Label("TextInfomation", prompt4);
                s.BtnDoExercise = Btn("BtnDoExercise", prompt4).GetComponent<Button>();
                s.ToggleIsSelect = Tgl("ToggleIsSelect", prompt4, false, null, panel, "onValueChanged");
                s.ChangeTrans = Img("ChangeTrans", panel, null, false);
            });
            btn("BtnCommit", summary, true); btn("BtnCancle", summary, true);

            GameObject result = Obj("PractiseResultBg", panel, false), analysis = Obj("AnalisysImage", result, false);
            Func<string, Text> button = n => Label("Text", btn(n, result, true));
            var res = Add<PractiseResultController>(result, r =>
            {
                r.PractiseResultBg = result; r.AnalisysImage = analysis;
                r.Star1Image = star("Star1Image", result); r.Star2Image = star("Star2Image", result); r.Star3Image = star("Star3Image", result);
                r.PractiseDone = Img("PractiseDone", result); r.LightImage = Img("LightImage", result);
                r.PractiseImg = Obj("PractiseImg", result, false); r.PractiseCountText = Label("PractiseCountText", r.PractiseImg);
                r.GoldImg = Obj("GoldImg", result, false); r.GoldCountText = Label("GoldCountText", r.GoldImg);
                r.AnalysisText = button("BtnAnalysis"); r.RePractiseText = button("BtnRePractise"); r.Text3 = button("BtnNext");
            });
            Add<AnalysisImageCol>(analysis, a => { a.AnalisisImage = analysis; a.NumText = Label("NumText", analysis); });
            btn("BtnLeft", analysis, true); btn("BtnRight", analysis, true); btn("BtnReturn", analysis, true);

            GameObject userImg = Obj("PractiseUserImgSelect", panel, false), camera = Obj("TakePicture", userImg, false);
            var user = Add<PractiseUserImgSelectCol>(userImg, u => u.userSelectImg = Btn("UserSelectImg", userImg));
            btn("BtnClose", userImg, true);
            Add<TakePictureContro>(camera, t =>
            {
                t.rawImgCamTexture = Add<RawImage>(Obj("RawImgCamTexture", camera));
                t.ImagePicture = Obj("ImagePicture", camera, false); t.PictureContent = Img("PictureContent", t.ImagePicture);
                t.BtnTake = btn("BtnTake", camera, true); Label("Text", t.BtnTake);
                t.BtnCanel = btn("BtnCanel", camera, true); t.BtnAgain = btn("BtnAgain", camera, false);
                t.BtnSubmit = btn("BtnSubmit", camera, false); Label("Text", t.BtnSubmit);
                t.BtnSwitch = btn("BtnSwitch", camera, true);
            });

            var video = Add<MediaPlayerCtrl>(Obj("VideoManager"));
            GameObject view = Btn("RawImage", canvas).gameObject, controls = Obj("ControlImg", view);
            Add<RawVideoImageCol>(view, v => { v.RawImage = view; v.ControlImg = controls; });
            btn("BtnCancle", controls, true);
            var control = Add<ControlImageView>(Btn("PlayBtn", controls).gameObject, c => { c.m_srcVideo = video; c.ControlImg = controls; c.playBtn = c.GetComponent<Image>(); });

            GameObject prompt = Obj("PromptInfomation", canvas, false);
            var info = Add<PromptInfomationCol>(prompt, p => { p.PromptInfomation = prompt; p.InfoText = Label("InfoText", prompt); p.ToggleIsSelect = Tgl("ToggleIsSelect", prompt); });
            btn("BtnHidden", prompt, true);

            Add<ExampleShowManager>(Obj("ExampleShowManager", canvas), m =>
            {
                m.VideoCtrl = video; m.ControlView = control; m.PromptInfomation = info; m.SummaryImg = sum; m.CalculateImg = calc;
                m.PractiseStar = stars; m.PractiseResult = res; m.UserImgSelect = user; m.TopicText = topic;
            });
        }
    }
}
