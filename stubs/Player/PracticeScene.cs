// The host's set-up of the scene PracticeScene (see Scenes.cs).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The practice path: PracticeScrollRect (PraticeScrollView, whose buttons are tapped
        /// on it) lays copies of the hidden CloudItem into HorizontalLayout, the scroll content.</summary>
        static void PracticeScene()
        {
            GameMusic();
            GameObject panal = Obj("PracticePanal");
            GameObject scroll = Obj("PracticeScrollRect", Obj("UserInfo", Obj("BackGround", panal)));
            GameObject layout = Obj("HorizontalLayout", scroll), item = Obj("CloudItem", scroll, false);
            Add<Button>(item);
            Add<PracticeListController>(item, c =>
            {
                c.titleText = Label("TitleText", item);
                c.start1 = Tgl("Star1", item);
                c.start2 = Tgl("Star2", item);
                c.start3 = Tgl("Star3", item);
                c.noDoneImg = Img("NoDoneImg", item);
                c.vipImg = Img("VipImg", item);
            });
            Add<PraticeScrollView>(scroll, v =>
            {
                v.rectTransForm = (RectTransform)layout.transform;
                v.cloudItem = item;
                v.PracticePanal = panal;
            });
        }
    }
}
