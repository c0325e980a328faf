// The main screen 02_Main: the top bar and settings, the stages with their hint and sweeps, the
// guide mask, the challenge panels, the draws and the daily reset. Scenes the screen opens are only seen
// as far as 100Loading with ReadDate.sceneName set.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test begins with NewSave and writes the player state it needs into the PlayerBase and
/// ReadDate singletons before Open runs the scene. A test that must see panels redrawn after
/// changing the save reloads 02_Main with Engine.LoadNow and ticks twice, as Open does.
/// </summary>
public class MainTests : GameTest
{
    /// <summary>
    /// Path prefix inside the stage hint popup, which is a clone under Canvas that exists only
    /// after a stage is clicked.
    /// </summary>
    const string Hint = "Canvas/dungeon_Hint(Clone)/bg/";
    const string FuBen = "Canvas/FuBen/";
    const string Top = "Canvas/TopMenu(Clone)/";

    /// <summary>
    /// Each stage button sits at map{id}/{id} in the ZhuXian content, so Stage(2) gives
    /// "Canvas/ZhuXian/Content/map2/2".
    /// </summary>
    static string Stage(int id) => "Canvas/ZhuXian/Content/map" + id + "/" + id;
    /// <summary>
    /// A stage takes clicks only while its CanvasGroup blocks raycasts, which is how the tests tell
    /// the playable next stage from won and locked ones.
    /// </summary>
    static bool Raycasts(string path) => Host.Find(path).GetComponent<CanvasGroup>().blocksRaycasts;

    /// <summary>
    /// Runs the main scene, then ticks two frames so the top bar, stages and panels are drawn
    /// before any assertion.
    /// </summary>
    static void Open()
    {
        Host.Run("02_Main");
        Host.Tick(2);
    }

    /// <summary>
    /// Takes the stage's entry from the ReadDate table (ids start at 1, hence id - 1), sets its
    /// stars and adds it to the save's won stages. Tests keep the return value to read its award_id
    /// or its sweep flag.
    /// </summary>
    static DungeonBase Won(int id, int stars)
    {
        var dungeon = ReadDate.Instance.DungeonBases.simple_dungeon[id - 1];
        dungeon.starlevel = stars;
        PlayerBase.Instance.dungeonBases.Add(dungeon);
        return dungeon;
    }

    [Fact]
    public void TopBarShowsMoneyJewelAndStagesWonAndOpensTheSettings()
    {
        NewSave();
        // The two props added here are the values the Money and Jewel texts must show, and Level
        // must show 1 for the single won stage.
        PlayerBase.Instance.AddProp(36, 300);
        PlayerBase.Instance.AddProp(58, 7);
        Won(1, 3);
        Open();
        Assert.Equal("300", TextAt(Top + "Money/Text"));
        Assert.Equal("7", TextAt(Top + "Jewel/Text"));
        Assert.Equal("1", TextAt(Top + "Level"));

        // The top bar's button opens the settings panel in the Tips clone, outside Canvas.
        Host.Click(Top + "Button");
        Assert.True(Active("Tips(Clone)/SheZhi"));
        // After one click on each toggle, both flags are false. The third click flips music back,
        // and its label changes with it.
        Host.Click("Tips(Clone)/SheZhi/music");
        Host.Click("Tips(Clone)/SheZhi/sound");
        Assert.False(PlayerBase.Instance.music_1);
        Assert.False(PlayerBase.Instance.music_2);
        Assert.Equal("音效：关", TextAt("Tips(Clone)/SheZhi/sound/Text"));
        Host.Click("Tips(Clone)/SheZhi/music");
        Assert.Equal("音乐：开", TextAt("Tips(Clone)/SheZhi/music/Text"));
    }

    [Fact]
    public void StagesShowStarsTheNextIsOpenLaterOnesLockedAndTheHintOpensTheFight()
    {
        NewSave();
        Won(1, 3);
        Open();
        Assert.True(Active(Stage(1) + "/s3"));
        Assert.False(Raycasts(Stage(1)));
        Assert.True(Active(Stage(2) + "/Hint"));
        Assert.False(Active(Stage(2) + "/lock"));
        Assert.True(Raycasts(Stage(2)));
        Assert.False(Active(Stage(2) + "/s1"));
        Assert.True(Active(Stage(3) + "/lock"));
        Assert.False(Raycasts(Stage(3)));
        // Clicking the locked stage is refused by the host with a HostError, and no hint popup
        // appears.
        Assert.Throws<Host.HostError>(() => Host.Click(Stage(3)));
        Assert.False(Active("Canvas/dungeon_Hint(Clone)"));

        Host.Click(Stage(2));
        Assert.True(Active("Canvas/dungeon_Hint(Clone)"));
        // Outside a guide step, the popup opens without the guide mask.
        Assert.False(Active("Tips(Clone)/GuideMask"));
        Assert.Equal("宝象国", TextAt(Hint + "Name"));
        Assert.Equal("黄袍怪占据碗子山，掳走公主。", TextAt(Hint + "Des"));
        // The sweep button stays hidden for a stage that has not been won yet.
        Assert.False(Active(Hint + "saodang"));
        // Award icons are read in child order, so the expected sprite names follow the order of
        // the stage's awards.
        var awards = Host.Find(Hint + "Awards").transform;
        Assert.Equal(new[] { "jinbi", "pantao", "card1" },
            Enumerable.Range(0, awards.childCount).Select(i => awards.GetChild(i).Find("icon").GetComponent<Image>().sprite.name));

        // Challenging goes through the loading scene: sceneName holds the fight scene to load
        // next, and dungeonBase holds the chosen stage.
        Host.Click(Hint + "chuangguan");
        Assert.Equal("100Loading", Engine.ActiveScene);
        Assert.Equal("03_Fight", ReadDate.Instance.sceneName);
        Assert.Equal(2, ReadDate.Instance.dungeonBase.id);
    }

    [Fact]
    public void ASweepGivesTheStageAwardsByOddsOnceADay()
    {
        NewSave();
        Won(1, 3);
        var stage = Won(2, 2);
        // Setting day to today keeps the daily reset from running as the scene opens, so the saved
        // sweep flag is left as it is.
        PlayerBase.Instance.day = ToolsMgr.GetDay();
        Open();
        Assert.True(Active(Stage(2) + "/s2"));
        Assert.False(Active(Stage(2) + "/s3"));
        Assert.Equal("可扫荡", TextAt(Stage(2) + "/SaoDangDes"));

        Host.Click(Stage(2));
        // The test replays the sweep's dice. It seeds Unity's Random, draws one roll in 1..100 per
        // award, then reseeds with the same value so the click sees the same sequence.
        var awards = ToolsMgr.GetAwardBases(stage.award_id);
        UnityEngine.Random.InitState(3);
        var rolls = awards.Select(_ => UnityEngine.Random.Range(1, 101)).ToList();
        UnityEngine.Random.InitState(3); // rolls 30, 70, 87: the first award (odds 80) only
        Host.Click(Hint + "saodang");
        // An award counts only when its odds are strictly above its roll. Any award whose roll
        // reaches its odds leaves that prop count at zero.
        for (int i = 0; i < awards.Count; i++)
            Assert.Equal(awards[i].odds > rolls[i] ? awards[i].value : 0, PlayerBase.Instance.GetPropCount(awards[i].prop_id));
        // The top bar is refreshed by the sweep itself, without reopening the scene.
        Assert.Equal("2000", TextAt(Top + "Money/Text"));
        Assert.Equal("已扫荡", TextAt(Hint + "saodang/Text"));
        Assert.Equal("已扫荡", TextAt(Stage(2) + "/SaoDangDes"));

        // A second click on the spent sweep must leave money at 2000. The flag stays spent until
        // the daily reset checked in the last test.
        Host.Click(Hint + "saodang");
        Assert.Equal(2000, PlayerBase.Instance.GetMoney());
        // The popup's background Image closes it.
        Host.Click(Hint + "Image");
        Assert.False(Active("Canvas/dungeon_Hint(Clone)"));
    }

    [Theory]
    [InlineData(PlayerNewHandsType.isFinishNewHand_3, "chuangguan", "点击进入关卡")]
    [InlineData(PlayerNewHandsType.isFinishNewHand_6, "saodang", "点击扫荡")]
    public void InAGuideStepTheMaskPointsAtTheStageButtonUntilItIsClicked(PlayerNewHandsType step, string button, string text)
    {
        // Both rows use a won stage 2 so that the sweep button exists. The step value decides
        // which button the mask points at and what text it shows.
        NewSave();
        Won(1, 3);
        Won(2, 3);
        PlayerBase.Instance.playerNewHandsType = step;
        Open();
        Host.Click(Stage(2));
        Assert.True(Active("Tips(Clone)/GuideMask"));
        Assert.Equal(text, TextAt("Tips(Clone)/GuideMask/Text"));
        // The mask's effect2 is moved onto the target button, so their world positions are equal.
        Assert.Equal(Host.Find(Hint + button).transform.position, Host.Find("Tips(Clone)/GuideMask/effect2").transform.position);
        // While the mask is up, a click outside the pointed button, here the close background, is
        // refused with HostError.
        Assert.Throws<Host.HostError>(() => Host.Click(Hint + "Image"));

        Host.Click(Hint + button);
        // The mask is checked only after one more tick following the click.
        Host.Tick();
        Assert.False(Active("Tips(Clone)/GuideMask"));
    }

    [Fact]
    public void TheChallengeButtonsCycleTheFivePanelsBothWays()
    {
        NewSave();
        Open();
        // Panels in the order Right walks through them, starting at XinMo with index 0.
        string[] panels = { "Panel_XinMo", "Panel_ZhenJia", "Panel_FeiDao", "Panel_WuDiDong", "Panel_ZhongShen" };
        for (int i = 1; i <= 5; i++)
        {
            Host.Click(FuBen + "Right");
            // After i clicks on Right, only panels[i % 5] is active. The fifth click wraps from
            // ZhongShen back to XinMo.
            foreach (var panel in panels) Assert.Equal(panel == panels[i % 5], Active(FuBen + panel));
        }
        // now_fuben_info_id follows the shown panel: it is 0 after the wrap, and one Left from 0
        // wraps to 4, ZhongShen.
        Assert.Equal(0, PlayerBase.Instance.now_fuben_info_id);
        Host.Click(FuBen + "Left");
        Assert.True(Active(FuBen + "Panel_ZhongShen"));
        Assert.Equal(4, PlayerBase.Instance.now_fuben_info_id);
    }

    [Fact]
    public void XinMoStartsANewRunForACount()
    {
        NewSave();
        Open();
        Assert.True(Active(FuBen + "Panel_XinMo/StarGame"));
        Assert.False(Active(FuBen + "Panel_XinMo/GoStarGame"));
        Assert.Equal("历史最高记录：0关", TextAt(FuBen + "Panel_XinMo/Text"));

        // The continue test below expects fuBenCount 3 from the same fresh save, so starting a new
        // run is what lowers it to 2.
        Host.Click(FuBen + "Panel_XinMo/StarGame");
        Assert.Equal(2, PlayerBase.Instance.fuBenCount);
        Assert.Equal(1, PlayerBase.Instance.endlessBase.level);
        Assert.Equal(1, PlayerFuBenBase.Instance.PassFuBenCount);
        Assert.Equal(WindowType.FightFuBenType, ReadDate.Instance.windowType);
        Assert.Equal("100Loading", Engine.ActiveScene);
        Assert.Equal("04_FightFuBen", ReadDate.Instance.sceneName);
    }

    [Fact]
    public void XinMoContinuesAtTheSavedLevelOrOnlyRestartsAfterAFailure()
    {
        NewSave();
        // isNotFirst marks a run in progress, so the panel offers continue at level 7 and a
        // restart button instead of start. pastMaxLevel feeds the best record text.
        PlayerBase.Instance.endlessBase = new EndlessBase { isNotFirst = true, level = 7, pastMaxLevel = 12 };
        Open();
        Assert.False(Active(FuBen + "Panel_XinMo/StarGame"));
        Assert.True(Active(FuBen + "Panel_XinMo/GetResStarGame"));
        Assert.Equal("当前第7关", TextAt(FuBen + "Panel_XinMo/GoStarGame/nowPass"));
        Assert.Equal("历史最高记录：12关", TextAt(FuBen + "Panel_XinMo/Text"));
        // Continuing carries the saved level into PassFuBenCount and is expected to leave
        // fuBenCount at 3.
        Host.Click(FuBen + "Panel_XinMo/GoStarGame");
        Assert.Equal(7, PlayerFuBenBase.Instance.PassFuBenCount);
        Assert.Equal(3, PlayerBase.Instance.fuBenCount);
        Assert.Equal("04_FightFuBen", ReadDate.Instance.sceneName);

        // Once the run is marked failed, the scene is reloaded to redraw the panel. It then offers
        // GetGoStarGame, with neither continue nor restart.
        PlayerBase.Instance.endlessBase.isFail = true;
        Engine.LoadNow("02_Main");
        Host.Tick(2);
        Assert.True(Active(FuBen + "Panel_XinMo/GetGoStarGame"));
        Assert.False(Active(FuBen + "Panel_XinMo/GoStarGame"));
        Assert.False(Active(FuBen + "Panel_XinMo/GetResStarGame"));
    }

    [Fact]
    public void ZhenJiaNeedsACountWhichAnAdRefills()
    {
        NewSave();
        // Today's day keeps the daily reset from refilling the count that is set to zero here.
        PlayerBase.Instance.day = ToolsMgr.GetDay();
        PlayerBase.Instance.zhenJia_count = 0;
        PlayerBase.Instance.zhenJia_max_level = 4;
        Open();
        // One Right shows the ZhenJia panel. With no count, its start button is hidden and
        // GetStarCount is offered instead.
        Host.Click(FuBen + "Right");
        Assert.False(Active(FuBen + "Panel_ZhenJia/StarGame"));

        Host.Click(FuBen + "Panel_ZhenJia/GetStarCount");
        Assert.Equal(3, PlayerBase.Instance.zhenJia_count);
        Assert.False(Active(FuBen + "Panel_ZhenJia/GetStarCount"));
        Assert.Equal("还剩3次挑战机会", TextAt(FuBen + "Panel_ZhenJia/StarGame/count"));
        Assert.Equal("历史最高记录：4关", TextAt(FuBen + "Panel_ZhenJia/Text"));

        // Zeroing the count after the scene is open still blocks the start, because the click
        // checks the live count, shows the not-enough message and stays in 02_Main.
        PlayerBase.Instance.zhenJia_count = 0;
        Host.Click(FuBen + "Panel_ZhenJia/StarGame");
        Assert.Equal("副本挑战次数不足", TextAt("Tips(Clone)/Mes/Text"));
        Assert.Equal("02_Main", Engine.ActiveScene);

        // With one count left, the start spends it, reaching 0, and loads 10_ZhenJia through
        // 100Loading.
        PlayerBase.Instance.zhenJia_count = 1;
        Host.Click(FuBen + "Panel_ZhenJia/StarGame");
        Assert.Equal(0, PlayerBase.Instance.zhenJia_count);
        Assert.Equal("100Loading", Engine.ActiveScene);
        Assert.Equal("10_ZhenJia", ReadDate.Instance.sceneName);
    }

    [Fact]
    public void FeiDaoOpensOnceXinMoReachedLevel100()
    {
        NewSave();
        // FeiDao needs a XinMo best of 100, so at 99 the hint text shows instead of its start
        // button.
        PlayerBase.Instance.endlessBase.pastMaxLevel = 99;
        Open();
        Assert.False(Active(FuBen + "Panel_FeiDao/StarGame"));
        Assert.True(Active(FuBen + "Panel_FeiDao/Text_hint"));

        PlayerBase.Instance.endlessBase.pastMaxLevel = 100;
        // The reload redraws the panels with the new best. Three Left clicks from XinMo (index 0)
        // go 4, 3, 2, landing on FeiDao.
        Engine.LoadNow("02_Main");
        Host.Tick(2);
        Host.Click(FuBen + "Left");
        Host.Click(FuBen + "Left");
        Host.Click(FuBen + "Left");
        Assert.True(Active(FuBen + "Panel_FeiDao/StarGame"));
        Assert.Equal("还剩3次挑战机会", TextAt(FuBen + "Panel_FeiDao/StarGame/count"));
        // A zero count refuses the start and leaves the count at 0. With 3, the start spends one,
        // leaving 2, and loads 11_NaoHai.
        PlayerBase.Instance.feiDao_count = 0;
        Host.Click(FuBen + "Panel_FeiDao/StarGame");
        Assert.Equal("副本挑战次数不足", TextAt("Tips(Clone)/Mes/Text"));
        Assert.Equal(0, PlayerBase.Instance.feiDao_count);
        Assert.Equal("02_Main", Engine.ActiveScene);

        PlayerBase.Instance.feiDao_count = 3;
        Host.Click(FuBen + "Panel_FeiDao/StarGame");
        Assert.Equal(2, PlayerBase.Instance.feiDao_count);
        Assert.Equal("100Loading", Engine.ActiveScene);
        Assert.Equal("11_NaoHai", ReadDate.Instance.sceneName);
    }

    [Fact]
    public void DrawsAddAWeaponAndFor50MoneyACardJoinedToItsWeapon()
    {
        NewSave();
        // 70 money covers one 50-money card draw with 20 left. The 20 left after weapon and card
        // shows the weapon draw takes no money.
        PlayerBase.Instance.AddProp(36, 70);
        Open();
        UnityEngine.Random.InitState(35); // weapon 1, then card 1 (its owner)
        Host.Click("Canvas/Shop/Weapon");
        // The drawn weapon is the save's only one and is active.
        var weapon = Assert.Single(PlayerBase.Instance.weaponBases);
        Assert.True(weapon.isActive);

        // The card drawn is the weapon's own card: card_id matches, and GetWeaponBase returns that
        // same weapon object.
        Host.Click("Canvas/Shop/Card");
        var card = Assert.Single(PlayerBase.Instance.cardBases);
        Assert.Equal(weapon.card_id, card.id);
        Assert.Same(weapon, card.GetWeaponBase());
        Assert.Equal("20", TextAt(Top + "Money/Text"));

        // With only 20 money left, a card draw adds no card and takes no money.
        Host.Click("Canvas/Shop/Card");
        Assert.Single(PlayerBase.Instance.cardBases);
        Assert.Equal(20, PlayerBase.Instance.GetMoney());

        PlayerBase.Instance.AddMoney(50);
        UnityEngine.Random.InitState(11); // card 1 again: the 50 are given back
        Host.Click("Canvas/Shop/Card");
        // The duplicate adds no second entry, so cardBases keeps one card.
        Assert.Single(PlayerBase.Instance.cardBases);
        Assert.Equal(70, PlayerBase.Instance.GetMoney());
    }

    [Fact]
    public void OnANewDayTheSweepsAndChallengeCountsAreReset()
    {
        NewSave();
        var stage = Won(2, 3);
        stage.isCanSaoDang = false;
        // DateTime.Now.Day % 28 + 1 is always in 1..28 and never equals DateTime.Now.Day. Day 5
        // gives 6, day 28 gives 1, and day 31 gives 4.
        PlayerBase.Instance.day = DateTime.Now.Day % 28 + 1;
        // All three challenge counts start at zero, so the reset's refill to 3 is visible.
        PlayerBase.Instance.fuBenCount = PlayerBase.Instance.zhenJia_count = PlayerBase.Instance.feiDao_count = 0;
        Open();
        // The reset happens while the scene opens. The saved stage's sweep flag comes back on, and
        // day and sginDay are both set to ToolsMgr.GetDay().
        Assert.True(stage.isCanSaoDang);
        Assert.Equal("可扫荡", TextAt(Stage(2) + "/SaoDangDes"));
        Assert.Equal(new[] { 3, 3, 3 }, new[] { PlayerBase.Instance.fuBenCount, PlayerBase.Instance.zhenJia_count, PlayerBase.Instance.feiDao_count });
        Assert.Equal(ToolsMgr.GetDay(), PlayerBase.Instance.day);
        Assert.Equal(ToolsMgr.GetDay(), PlayerBase.Instance.sginDay);
    }
}
