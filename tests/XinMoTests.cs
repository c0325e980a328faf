// The endless XinMo challenge (scene 04_FightFuBen): shop and stars, buying, fetters, battle, revive, exit,
// auto-buy, card details, speed and the description.
using System;
using System.IO;
using System.Linq;
using Auto;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test opens 04_FightFuBen through Open, with the run's level, stars, shop and line-up
/// written into PlayerBase and PlayerFuBenBase first. Shop cards and line-up slots are numbered
/// from 1.
/// </summary>
public class XinMoTests : GameTest
{
    /// <summary>
    /// Shop card n is the (n-1)th same-named clone in the shop content, so Shop(1) ends in [0].
    /// </summary>
    static string Shop(int n) => "Canvas/Formation/Content_cards/Viewport/Content/Card_Show_fuben(Clone)[" + (n - 1) + "]";
    /// <summary>
    /// Line-up slots are children named by number under Content_lineup, and cards are dropped on a
    /// slot's Image.
    /// </summary>
    const string Slot = "Canvas/Formation/Content_lineup/";

    static string Mes => TextAt("Tips(Clone)/Mes/Text");
    /// <summary>
    /// Stars are read from the on-screen counter, not from the save.
    /// </summary>
    static int Stars => int.Parse(TextAt("Canvas/FuBenStar(Clone)/Text"));
    static FuBenGameManager Mgr => Host.Find("GameManager").GetComponent<FuBenGameManager>();
    static string ResultButton => TextAt("Canvas/FightResult/Button/Text");

    /// <summary>
    /// Builds a level 1 card from the table entry id (counted from 1), with maxHP set to the
    /// table's hp.
    /// </summary>
    static CardBase Card(int id) => new CardBase(ReadDate.Instance.CardBases.simple_card[id - 1]) { level = 1, maxHP = ReadDate.Instance.CardBases.simple_card[id - 1].hp };

    /// <summary>The scene as the main screen opens it at that level; shop cards and line-up (by slot) given when asked.</summary>
    static void Open(int level, int[] shop = null, int[] lineUp = null, int stars = 5)
    {
        // The level is written to both PassFuBenCount and endlessBase.level, matching what the
        // XinMo start in MainTests expects of them.
        NewSave().fuBenStars = stars;
        PlayerFuBenBase.Instance.PassFuBenCount = level;
        PlayerBase.Instance.endlessBase.level = level;
        if (shop != null) PlayerBase.Instance.fuBenShowCard = shop.Select(Card).ToList();
        // In the line-up array, 0 marks an empty slot and is written as null, so the array index
        // is the slot number minus one.
        if (lineUp != null) PlayerBase.Instance.fuBenCards = lineUp.Select(id => id == 0 ? null : Card(id)).ToList();
        Host.Run("04_FightFuBen");
        // One second of waiting lets the scene fill the shop and line-up before the test reads
        // them.
        Host.Wait(1);
    }

    /// <summary>The host path of a line-up card (they share one name under CardLineUp).</summary>
    static string LineUp(int slot)
    {
        // The slot is matched by the card's CardDragInLineUp index (slot - 1), not by its place in
        // cardInLineUp, because cards move between slots. Its sibling index then gives the path.
        var go = Mgr.cardInLineUp.First(c => c.GetComponent<CardDragInLineUp>().IndexOfId == slot - 1);
        return "Canvas/Formation/CardLineUp/Card_Monster(Clone)[" + go.transform.GetSiblingIndex() + "]";
    }

    [Fact]
    public void ShopOpensWithFiveCardsAndFiveStarsRefreshCostsAStarUntilNoneLeft()
    {
        Open(1);
        Assert.Equal(5, Mgr.cards.Count(c => c.activeSelf));
        Assert.Equal(5, Stars);
        var first = PlayerFuBenBase.Instance.ShowCards.ToList();

        // Each refresh costs one star and deals new shop objects, so the first card differs by
        // reference.
        Host.Click("Canvas/Formation/Button_ref");
        Host.Wait(1);
        Assert.Equal(4, Stars);
        Assert.Equal(5, PlayerFuBenBase.Instance.ShowCards.Count);
        Assert.NotSame(first[0], PlayerFuBenBase.Instance.ShowCards[0]);

        // Four more refreshes spend the remaining four stars. The sixth, at 0 stars, shows the
        // not-enough message and leaves the very same shop objects.
        for (int i = 0; i < 4; i++) Host.Click("Canvas/Formation/Button_ref");
        var last = PlayerFuBenBase.Instance.ShowCards[0];
        Host.Click("Canvas/Formation/Button_ref");
        Assert.Equal("星星不足", Mes);
        Assert.Equal(0, Stars);
        Assert.Same(last, PlayerFuBenBase.Instance.ShowCards[0]);
    }

    [Fact]
    public void BuyingPlacesUpgradesSwapsAndTakingDownGivesTheStarBack()
    {
        Open(1, new[] { 1, 1, 2, 3, 4 });
        // Dropping a shop card on an empty slot costs one star and records its card id in pos_list
        // at slot - 1.
        Host.Drag(Shop(1), Slot + "1/Image");
        Assert.Equal(4, Stars);
        Assert.Equal(1, PlayerFuBenBase.Instance.pos_list[0]);
        // A second copy of card 1 merges into slot 1 as an upgrade. It spends a star but adds no
        // line-up card.
        Host.Drag(Shop(2), Slot + "1/Image");
        Assert.Equal(3, Stars);
        Assert.Single(Mgr.cardInLineUp);
        Assert.Equal("300", TextAt(LineUp(1) + "/Card_BG/Life"));
        Assert.Equal("80", TextAt(LineUp(1) + "/Card_BG/Damage"));

        Host.Drag(Shop(3), Slot + "2/Image");
        // Dragging a placed card onto an occupied slot swaps the two: pos_list goes from 1, 2 to
        // 2, 1, and the upgraded card moves to slot 2's position.
        Host.Drag(LineUp(1), Slot + "2/Image");
        Assert.Equal(new[] { 2, 1 }, PlayerFuBenBase.Instance.pos_list.Take(2));
        Assert.Equal(Host.Find(Slot + "2").transform.position, Host.Find(LineUp(2)).transform.position);
        Assert.Equal("300", TextAt(LineUp(2) + "/Card_BG/Life"));

        // Three buys left 2 stars. Dropping a line-up card back on the shop area gives one star
        // back, making 3, and empties slot 2 in both pos_list and cards.
        Host.Drag(LineUp(2), "Canvas/Formation/Content_cards");
        Assert.Equal(3, Stars);
        Assert.Equal(0, PlayerFuBenBase.Instance.pos_list[1]);
        Assert.Null(PlayerFuBenBase.Instance.cards[1]);
    }

    [Fact]
    public void CompleteFetterShowsItsHintWithValueAndTheHintSendsItsText()
    {
        // Cards 5, 6 and 7 in slots 1, 4 and 7 complete a fetter, and with two of them placed,
        // Buffs already holds one child.
        Open(1, new[] { 5, 6, 7, 17, 9 });
        Host.Drag(Shop(1), Slot + "1/Image");
        Host.Drag(Shop(2), Slot + "4/Image");
        Assert.Single(Host.Find("Canvas/Formation/Buffs").transform.Cast<Transform>());
        Host.Drag(Shop(3), Slot + "7/Image");

        const string hint = "Canvas/Formation/Buffs/Buff(Clone)/JiBanHint(Clone)";
        Assert.Equal("+10", TextAt(hint + "/Buff/value"));
        Assert.Equal("37", TextAt(LineUp(1) + "/Card_BG/Damage"));
        // Clicking the hint shows the fetter's text. Its des field is a language-string id,
        // formatted with the value 10, and simple_fetter[1] is the fetter these cards make.
        Host.Click(hint);
        var fetter = ReadDate.Instance.FetterBases.simple_fetter[1];
        Assert.Equal(string.Format(SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(fetter.des)), 10), Mes);

        Host.Drag(Shop(4), Slot + "10/Image"); // the sixth fetter counts its own cards
        Assert.Equal("18", TextAt(LineUp(10) + "/Card_BG/Damage"));
    }

    [Fact]
    public void VictoryRaisesTheLevelGivesStarsAndNextKeepsTheLineUp()
    {
        // Cards 1, 2, 5, 6 and 14 go in slots 1, 4, 7, 10 and 13. These five cards are the count
        // the next level must keep.
        Open(1, lineUp: new[] { 1, 0, 0, 2, 0, 0, 5, 0, 0, 6, 0, 0, 14 });
        // A fixed seed keeps the fight's random choices the same on each run.
        UnityEngine.Random.InitState(1);
        Host.Click("Canvas/Formation/Button_star");
        // The enemy's third monster is checked at 1 hp and 1 damage on level 1.
        var xinMo = Host.Find("Canvas/Enemy").GetComponent<Player>().monsters[2];
        Assert.Equal((1, 1), (xinMo.Hp, xinMo.Damage));
        // Ten seconds is enough for this line-up to win, after which the result button offers the
        // next level.
        Host.Wait(10);
        Assert.Equal("下一关", ResultButton);
        Assert.Equal((2, 2), (PlayerBase.Instance.endlessBase.level, PlayerBase.Instance.endlessBase.pastMaxLevel));
        // Stars: the 5 left before the fight, plus 1 and 5 on winning, make 11. The 500 money
        // matches the single award shown.
        Assert.Equal(5 + 1 + 5, Stars);
        Assert.Equal(500, PlayerBase.Instance.GetMoney());
        Assert.Equal("x500", TextAt("Canvas/FightResult/awards/award(Clone)/Text"));

        // Next reloads 04_FightFuBen at level 2 with the same five cards and the stars still at
        // 11.
        Host.Click("Canvas/FightResult/Button");
        Host.Wait(2);
        Assert.Equal("04_FightFuBen", Engine.ActiveScene);
        Assert.Equal("第2关", TextAt("Canvas/Formation/Buffs/Text"));
        Assert.Equal(5, Mgr.cardInLineUp.Count);
        Assert.Equal(11, Stars);
    }

    /// <summary>
    /// Starts the fight without placing cards, and expects a loss within three seconds, shown by
    /// the revive button.
    /// </summary>
    static void Lose()
    {
        Host.Click("Canvas/Formation/Button_star");
        Host.Wait(3);
        Assert.Equal("复活", ResultButton);
    }

    [Fact]
    public void DefeatRevivesThroughARewardAdNotWithoutNetwork()
    {
        Open(1);
        Lose();
        // With no network, the revive ad is refused with the no-connection message, and the scene
        // stays.
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Click("Canvas/FightResult/Button");
        Assert.Equal("当前设备无网络连接，请检查网络", Mes);
        Assert.Equal("04_FightFuBen", Engine.ActiveScene);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The scene is run afresh to lose again, this time with a network. The ad goes through
        // 100Loading and returns to the fight two seconds later with the result panel hidden.
        Host.Run("04_FightFuBen");
        Host.Wait(1);
        Lose();
        Host.Click("Canvas/FightResult/Button");
        Assert.Equal("100Loading", Engine.ActiveScene);
        Host.Wait(2);
        Assert.Equal("04_FightFuBen", Engine.ActiveScene);
        Assert.False(Host.Find("Canvas/FightResult").activeSelf);
    }

    [Fact]
    public void ExitAfterDefeatResetsTheRunAfterVictoryKeepsItAndEveryFifthLevelShowsAnAd()
    {
        Open(3);
        Lose();
        // After a defeat, the save read next holds level 1, isFail and isNotFirst set, and stars
        // back to 5. isFail is what makes the main screen offer only the restart, as MainTests
        // checks.
        Host.Click("Canvas/Option(Clone)/Image/exit");
        Assert.Equal("02_Main", ReadDate.Instance.sceneName);
        var saved = NewSave();
        Assert.Equal((1, true, true, 5), (saved.endlessBase.level, saved.endlessBase.isFail, saved.endlessBase.isNotFirst, saved.fuBenStars));

        // Console output is captured while level 5 opens, because the full-screen ad is checked by
        // the line it writes there. The finally restores stdout even if Open throws.
        var log = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        try { Open(5, lineUp: new[] { 1, 0, 0, 2, 0, 0, 5, 0, 0, 6, 0, 0, 14 }); }
        finally { Console.SetOut(stdout); }
        Assert.Contains("广告：全屏视频已播放", log.ToString());
        Host.Click("Canvas/Formation/Button_star");
        Host.Wait(10);
        // Stars are read before exiting so the save can be compared with the screen. After a win,
        // the run moves on to level 6 and is not marked failed.
        int stars = Stars;
        Host.Click("Canvas/Option(Clone)/Image/exit");
        Assert.Equal("100Loading", Engine.ActiveScene);
        saved = NewSave();
        Assert.Equal((6, false, true, stars), (saved.endlessBase.level, saved.endlessBase.isFail, saved.endlessBase.isNotFirst, saved.fuBenStars));
    }

    [Fact]
    public void HoldingStartAMinuteShowsAutoBuyWhichBuysUntilStoppedOrOutOfStars()
    {
        Open(1, stars: 8);
        var shop = PlayerFuBenBase.Instance.ShowCards[0];
        // A 30-second hold on start is not enough, but a 61-second hold shows BuyAuto. BuyAutoCard
        // stays hidden at level 1.
        Host.Hold("Canvas/Formation/Button_star", 30);
        Assert.False(Host.Find("Canvas/Formation/BuyAuto").activeSelf);
        Host.Hold("Canvas/Formation/Button_star", 61);
        Assert.True(Host.Find("Canvas/Formation/BuyAuto").activeSelf);
        Assert.False(Host.Find("Canvas/Formation/BuyAutoCard").activeSelf);

        // Once on, auto buy takes the 8 stars down to 6 within 1.1 seconds.
        Host.Click("Canvas/Formation/BuyAuto");
        Assert.Equal("取消自动购买", TextAt("Canvas/Formation/BuyAuto/Text"));
        Host.Wait(1.1f);
        Assert.Equal(6, Stars);
        // Start is refused with a message while auto buy runs, and the formation stays open.
        Host.Click("Canvas/Formation/Button_star");
        Assert.Equal("请停止自动购买", Mes);
        Assert.True(Host.Find("Canvas/Formation").activeSelf);
        // It stops by itself at 0 stars, turns IsBuy off and resets its label. By then the shop
        // has been replaced.
        Host.Wait(5);
        Assert.Equal(0, Stars);
        Assert.NotSame(shop, PlayerFuBenBase.Instance.ShowCards[0]);
        Assert.False(Mgr.GetComponent<AutoBuy>().IsBuy);
        Assert.Equal("启用自动购买", TextAt("Canvas/Formation/BuyAuto/Text"));

        // At level 11, BuyAutoCard runs the default 5 stars down to 0 within four seconds and
        // leaves no shop card active.
        Open(11);
        Assert.True(Host.Find("Canvas/Formation/BuyAuto").activeSelf);
        Host.Click("Canvas/Formation/BuyAutoCard");
        Assert.Equal("取消自动购买", TextAt("Canvas/Formation/BuyAutoCard/Text"));
        Host.Wait(4);
        Assert.Equal(0, Stars);
        Assert.False(Mgr.GetComponent<AutoBuyCard>().IsBuy);
        Assert.Equal("启用自动购买", TextAt("Canvas/Formation/BuyAutoCard/Text"));
        Assert.Equal(0, Mgr.cards.Count(c => c.activeSelf));
    }

    [Fact]
    public void ClickingAShopOrLineUpCardShowsItsTipsWithTheFetterAndButtonClosesThem()
    {
        // Card 2 is placed in slot 1, so the tips of shop card 1 can show a fetter partner already
        // on the board.
        Open(1, new[] { 1, 2, 3, 4, 5 });
        Host.Drag(Shop(2), Slot + "1/Image");
        Host.Click(Shop(1));
        const string tips = "Canvas/Tip_temp/Card_tips(Clone)/tips";
        Assert.True(Host.Find(tips).activeInHierarchy);
        Assert.Equal("当前等级：1", TextAt(tips + "/Leveln_Title/level"));
        Assert.Equal("攻击：40", TextAt(tips + "/Leveln_Title/attack"));
        Assert.Equal("血量：150", TextAt(tips + "/Leveln_Title/life"));
        Assert.Equal("下一等级：2", TextAt(tips + "/NextLeveln_Title/level"));
        Assert.Equal("攻击：44", TextAt(tips + "/NextLeveln_Title/attack"));
        Assert.Equal("孙悟空", TextAt(tips + "/Card_Show/Name/name"));
        Assert.Equal("齐天大圣，金箍棒下妖魔难逃。", TextAt(tips + "/des/des"));
        Assert.Equal("取经师徒:", TextAt(tips + "/Fetter/Fetter_name/name"));
        // The list keeps the Text components themselves, so after later clicks it shows the names
        // of whichever fetter the tips display.
        var names = Host.Find(tips + "/Fetter/Others").transform.Cast<Transform>().Select(t => t.GetComponent<Text>()).ToList();
        Assert.Equal(new[] { "孙悟空", "猪八戒", "沙僧", "唐僧" }, names.Select(t => t.text));
        // Names of members already in the line-up are black and the others grey. Only the second,
        // card 2, is placed.
        Assert.Equal(new[] { Color.grey, Color.black, Color.grey, Color.grey }, names.Select(t => t.color));

        Host.Click(tips + "/Button");
        Assert.False(Host.Find(tips).activeInHierarchy);
        // The line-up card's tips show +0 for its fetter while only one member is placed.
        Host.Click(LineUp(1));
        Assert.Equal("猪八戒", TextAt(tips + "/Card_Show/Name/name"));
        Assert.Equal("+0", TextAt(tips + "/Fetter/Fetter_name/Des"));

        Host.Click(tips + "/Button");
        Host.Click(Shop(5)); // a fetter of three: the fourth name of the last one is gone
        Assert.Equal(new[] { "二郎神", "哪吒", "托塔天王" }, names.Where(t => t.gameObject.activeSelf).Select(t => t.text));
    }

    [Fact]
    public void SpeedSwitchesBetweenX1AndX2AndANewRunShowsTheDescription()
    {
        // The flag is set before Open so the rules panel appears as the run starts.
        SimpleSingle<DataBase>.Instance.isShowTips_XinMo = true;
        Open(1);
        Assert.True(Host.Find("Canvas/ShuoMing").activeSelf);
        Assert.Equal("挑战心魔", TextAt("Canvas/ShuoMing/name"));
        Assert.Equal("x500", TextAt("Canvas/ShuoMing/Awards/Scroll View/Viewport/Content/Des_award(Clone)/Text"));
        // Each click on the speed button toggles between X2 and X1 and sets Time.timeScale to
        // match.
        Host.Click("Canvas/Time/bg");
        Assert.Equal(("X2", 2f), (TextAt("Canvas/Time/Text"), Time.timeScale));
        Host.Click("Canvas/Time/bg");
        Assert.Equal(("X1", 1f), (TextAt("Canvas/Time/Text"), Time.timeScale));
    }
}
