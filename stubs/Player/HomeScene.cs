// The host's set-up of the scene HomeScene (see Scenes.cs).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>HomePanal: UserInfo (the header prefab goes in), UnitScrollView (UnitScrollViewController: its
        /// HorizontalLayout and the hidden chapter item; the home buttons call its btnRankClick, btnSettingClick,
        /// BtnShareApp, BtnOpenHelp, BtnOpenCoupons; a chapter's button onUnitClicked) and the extras;
        /// UpdateConfigCol and IOSIAP on their own objects.</summary>
        static void HomeScene()
        {
            GameMusic();
            GameObject home = Obj("HomePanal");
            Obj("UserInfo", home);
            GameObject list = Obj("UnitScrollView", home);
            Add<Button>(list);
            Obj("HorizontalLayout", list);
            GameObject item = Btn("UnitItem", list, null, false).gameObject;
            Add<UnitListControll>(item, u =>
            {
                u.unitText = Label("UnitText", item);
                u.lessonText = Label("LessonText", item);
                u.totalStarText = Label("TotalStarText", item);
                u.didStarText = Label("DidStarText", item);
            });
            Add<UnitScrollViewController>(list, c => { c.unitItem = item; c.HomePanal = home; });
            HomeSceneExtras(home);
            Add<UpdateConfigCol>(Obj("UpdateConfig"));
            Add<IOSIAP>(Obj("IOSIAP"));
        }

        /// <summary>The knowledge search and summary review panels, set up under HomePanal (HomeSceneExtras.cs).</summary>
        static partial void HomeSceneExtras(GameObject homePanal);
    }
}
