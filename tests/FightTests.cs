// The story fight (scene 03_Fight, GameManager): line-up, fetters, one-key line-up, battle, result,
// the stage-1 tutorial, speed and the stage description.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FightTests : GameTest
{
    /// <summary>
    /// The scroll content holding one Card_Show clone per owned card.
    /// </summary>
    const string List = "Canvas/Formation/Content_cards/Viewport/Content";
    /// <summary>
    /// The parent of the Card_Monster clones that stand on line-up slots.
    /// </summary>
    const string LineUp = "Canvas/Formation/CardLineUp";

    static GameManager Gm => Host.Find("GameManager").GetComponent<GameManager>();
    /// <summary>
    /// Slots are numbered from 1, and 15 exist, as the one-key test shows.
    /// </summary>
    static string Slot(int n) => "Canvas/Formation/Content_lineup/" + n + "/Image";
    /// <summary>
    /// One id per slot, with 0 for an empty one. Index n − 1 is slot n: placing card 1 on slot 5
    /// sets Tactical[4].
    /// </summary>
    static int[] Tactical => Gm.GetPosList(PlayerBase.Instance.card_tactical).ToArray();

    /// <summary>The card of that id in the card list, as a host path.</summary>
    static string Card(int id) => Nth(List, "Card_Show(Clone)", t => t.GetComponent<CardDrag>().CardBase.id == id);

    /// <summary>The line-up card of that id, as a host path.</summary>
    static string Placed(int id) => Nth(LineUp, "Card_Monster(Clone)", t => t.GetComponent<CardDragInLineUp>().cardBase.id == id);

    /// <summary>
    /// Builds "parent/name[i]", where i is the position of the matching child among its siblings of
    /// the same name. This is how the host tells repeated names apart.
    /// </summary>
    static string Nth(string parent, string name, Func<Transform, bool> which)
    {
        var kids = Host.Find(parent).transform.Cast<Transform>().Where(t => t.name == name).ToList();
        return parent + "/" + name + "[" + kids.FindIndex(t => which(t)) + "]";
    }

    /// <summary>A save with these cards and the first <paramref name="won"/> stages won, entering the fight at that stage as the main screen does.</summary>
    static PlayerBase Enter(int stage, int won, params int[] cards)
    {
        var player = NewSave();
        // Card id n is row n − 1 of the card table. The first won rows of the stage table are
        // marked as won.
        foreach (var id in cards) player.cardBases.Add(ReadDate.Instance.CardBases.simple_card[id - 1]);
        for (int i = 0; i < won; i++) player.dungeonBases.Add(ReadDate.Instance.DungeonBases.simple_dungeon[i]);
        // The stage to fight is row stage − 1, set before the scene runs.
        ReadDate.Instance.dungeonBase = ReadDate.Instance.DungeonBases.simple_dungeon[stage - 1];
        Host.Run("03_Fight");
        // Three ticks let the scene build the card list and line-up before the test acts.
        Host.Tick(3);
        return player;
    }

    static void Place(params (int card, int slot)[] cards)
    {
        foreach (var (card, slot) in cards) Host.Drag(Card(card), Slot(slot));
        // One wait after all the drags lets the line-up settle.
        Host.Wait(1);
    }

    static void WaitFor(Func<bool> done)
    {
        // Polls for up to 600 half-seconds, 300 seconds of game time. The final assert makes a
        // timeout fail the test.
        for (int i = 0; i < 600 && !done(); i++) Host.Wait(0.5f);
        Assert.True(done());
    }

    static void Start()
    {
        Host.Click("Canvas/StarGame/Button");
        WaitFor(() => Active("Canvas/FightResult"));
    }

    [Fact]
    public void DraggingPutsACardOnASlotMovesSwapsAndTakesItDown()
    {
        // Stage 2 with stage 1 won, owning cards 1, 2 and 4.
        Enter(2, 1, 1, 2, 4);
        Assert.True(Host.Find(Card(1)).activeSelf);
        const string tips = "Canvas/Tip_temp/Card_tips(Clone)/tips";
        Host.Click(Card(2));
        // Clicking a listed card opens its tip with the name and attack.
        Assert.Equal(("猪八戒", "攻击：25"), (TextAt(tips + "/Card_Show/Name/name"), TextAt(tips + "/Leveln_Title/attack")));
        Host.Click(tips + "/Button");
        Assert.False(Host.Find(tips).activeInHierarchy);

        Place((1, 5));
        // After a drop, a Card_Monster copy under Tip_temp shows the card's name.
        Assert.Equal("孙悟空", TextAt("Canvas/Tip_temp/Card_Monster(Clone)/Card_BG/Name/name"));
        Assert.Equal(1, Tactical[4]);
        // A placed card stays in the list, only hidden, so Card(1) still finds it.
        Assert.False(Host.Find(Card(1)).activeSelf);
        Assert.Equal("150", TextAt(Placed(1) + "/Card_BG/Life"));
        Assert.Equal("40", TextAt(Placed(1) + "/Card_BG/Damage"));
        Assert.Equal(Host.Find(Slot(5)).transform.position, Host.Find(Placed(1)).transform.position);

        // Moving a placed card clears its old slot: slot 5 is 0 again and slot 2 holds 1.
        Host.Drag(Placed(1), Slot(2));
        Assert.Equal(new[] { 0, 1, 0, 0, 0 }, Tactical.Take(5));
        Assert.Equal(Host.Find(Slot(2)).transform.position, Host.Find(Placed(1)).transform.position);

        Place((2, 3));
        // Dropping card 1 onto card 2's slot swaps them. Card 2 goes to slot 2 and card 1 takes
        // slot 3, giving 0, 2, 1.
        Host.Drag(Placed(1), Slot(3));
        Assert.Equal(new[] { 0, 2, 1 }, Tactical.Take(3));
        Assert.Equal(Host.Find(Slot(2)).transform.position, Host.Find(Placed(2)).transform.position);
        Host.Click(Placed(1)); // its details, and its fetter partner's card shown where it stands
        Assert.Equal("孙悟空", TextAt(tips + "/Card_Show/Name/name"));
        var shown = Host.Find("Canvas/Tip_temp").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf);
        // Card 2 is the fetter partner, and a copy of it is shown at card 2's own position.
        Assert.Contains(Host.Find(Placed(2)).transform.position, shown.Select(t => t.position));
        Host.Click(tips + "/Button");
        Assert.False(Host.Find(tips).activeInHierarchy);

        Host.Drag(Placed(2), "EventSystem"); // let go over nothing: back to its slot, and every placed card takes clicks again
        Assert.Equal(Host.Find(Slot(2)).transform.position, Host.Find(Placed(2)).transform.position);
        Assert.All(Gm.cardInLineUp, c => Assert.True(c.GetComponent<CanvasGroup>().blocksRaycasts));

        // Dropping on the list's viewport takes the card down. Its slot goes to 0, its list card
        // shows again, and one placed card is left.
        Host.Drag(Placed(1), "Canvas/Formation/Content_cards/Viewport");
        Assert.Equal(new[] { 0, 2, 0 }, Tactical.Take(3));
        Assert.True(Host.Find(Card(1)).activeSelf);
        Assert.Single(Gm.cardInLineUp);
    }

    [Fact]
    public void AWholeFetterShowsItsHintAndRaisesDamageUntilOneCardLeaves()
    {
        // Cards 5, 6 and 7 make a fetter. Card 17 belongs to another fetter.
        Enter(2, 1, 5, 6, 7, 17);
        Place((5, 1), (6, 2));
        // With two of the three placed, card 5 shows its damage without the bonus.
        Assert.Equal("35", TextAt(Placed(5) + "/Card_BG/Damage"));

        Place((7, 3));
        const string hint = "Canvas/StarGame/Buff(Clone)/JiBanHint(Clone)";
        Assert.True(Active(hint));
        // Completing the fetter shows +10 in the hint and names the fetter. Card 5's damage rises
        // from 35 to 45.
        Assert.Equal("+10", TextAt(hint + "/Buff/value"));
        Assert.Equal("天庭神将", TextAt("Canvas/DachengHint(Clone)/Text"));
        Assert.Equal("45", TextAt(Placed(5) + "/Card_BG/Damage"));
        Assert.Equal("35", TextAt(Placed(7) + "/Card_BG/Damage"));

        Host.Drag(Placed(7), "Canvas/Formation/Content_cards/Viewport");
        Assert.False(Active(hint));
        // Taking card 7 down breaks the fetter, so the hint goes and card 5 returns to 35.
        Assert.Equal("35", TextAt(Placed(5) + "/Card_BG/Damage"));

        Place((17, 7)); // the sixth fetter counts its own cards
        Assert.Equal("16", TextAt(Placed(17) + "/Card_BG/Damage"));
    }

    [Fact]
    public void TheLifeDrainFetterHealsOnlyByItsChance()
    {
        Enter(2, 1, 1, 2, 3, 4);
        Place((1, 1), (2, 4), (3, 7), (4, 10));
        // With these four cards placed, the first card's drain value is 5.
        Assert.Equal(5, Gm.cardInLineUp[0].GetComponent<CardDragInLineUp>().cardBase.Tone_xixue_f0);
        // The seed fixes the drain roll. After the first exchange, card 1 has lost 15 with nothing
        // healed back.
        UnityEngine.Random.InitState(1);
        Host.Click("Canvas/StarGame/Button");
        Host.Wait(0.6f);
        Assert.Equal(150 - 15, Host.Find("Canvas/Player").GetComponent<Player>().monsters[0].Hp);
    }

    [Fact]
    public void OneKeyLineUpFillsTheFifteenSlots()
    {
        // Stage 3 with two stages won and cards 1 to 15 owned, one for each slot.
        Enter(3, 2, Enumerable.Range(1, 15).ToArray());
        Host.Click("Canvas/StarGame/YiJianShangZhen");
        Host.Wait(1);
        // Every card is placed once, in some order, and no list card stays visible.
        Assert.Equal(Enumerable.Range(1, 15), Tactical.OrderBy(id => id));
        Assert.Equal(15, Gm.cardInLineUp.Count);
        Assert.DoesNotContain(Host.Find(List).transform.Cast<Transform>(), t => t.gameObject.activeSelf);
    }

    [Fact]
    public void TheBattleHitsFacingCardsAndEndsInVictoryWithTheAwards()
    {
        var player = Enter(2, 1, 14, 7, 5, 13, 9);
        // Five cards in slots 1, 4, 7, 10 and 13.
        Place((14, 1), (7, 4), (5, 7), (13, 10), (9, 13));
        Host.Click("Canvas/StarGame/Button");
        Assert.False(Active("Canvas/Formation"));
        var mine = Host.Find("Canvas/Player").GetComponent<Player>().monsters;
        var theirs = Host.Find("Canvas/Enemy").GetComponent<Player>().monsters;
        // The monster list has 15 entries, as many as slots, though only five cards stand.
        Assert.Equal(15, mine.Count);
        Assert.Equal(220, mine[0].Hp);

        Host.Wait(0.6f);
        // After 0.6 s, one exchange has happened. Card 14 took 15, and the facing enemy took card
        // 14's 35 from its 80.
        Assert.Equal(220 - 15, mine[0].Hp);
        Assert.Equal(80 - 35, theirs[0].Hp);

        WaitFor(() => Active("Canvas/FightResult"));
        Assert.Equal(0, Host.Find("Canvas/Enemy").GetComponent<Player>().Hp);
        // Defeated enemies with hp 0 have their card objects hidden.
        Assert.All(theirs.Where(m => m.Hp == 0), m => Assert.False(m.cardgo.activeSelf));
        var stage = ReadDate.Instance.DungeonBases.simple_dungeon[1];
        Assert.Contains(stage, player.dungeonBases);
        // The won stage is added to the player's stages with three stars.
        Assert.Equal(3, stage.starlevel);
        Assert.True(Active("Canvas/FightResult/ShengLi"));
        Assert.Equal("直接领取", TextAt("Canvas/FightResult/Button_1/Text"));
        // The award icons are read a second after the panel opens.
        Host.Wait(1);
        Assert.Equal(new[] { "x2000", "x1", "x1" }, Host.Find("Canvas/FightResult/awards").transform.Cast<Transform>()
            .Select(t => t.Find("Text").GetComponent<Text>().text));
        Assert.Equal(2000, player.GetMoney());
        // The first win already pays 2000 money and one of prop 30.
        Assert.Equal(1, player.GetPropCount(30));
    }

    [Fact]
    public void StartWithAnEmptyLineUpIsRefusedAndALostBattleOffersARetryOrExit()
    {
        var player = Enter(2, 1, 4);
        Host.Click("Canvas/StarGame/Button");
        // An empty line-up is refused with a tip, the formation stays open, and no card is laid
        // out.
        Assert.Equal("请放入卡牌", TextAt("Tips(Clone)/Mes/Text"));
        Assert.True(Active("Canvas/Formation"));
        Assert.Equal(0, Host.Find("Canvas/Pos/MyCard").transform.childCount);

        Place((4, 1));
        Host.Click("Canvas/StarGame/Button");
        WaitFor(() => Active("Canvas/FightResult"));
        Assert.Equal(0, Host.Find("Canvas/Player").GetComponent<Player>().Hp);
        Assert.True(Active("Canvas/FightResult/ShiBai"));
        // A loss offers no award button. Button_3 restarts the line-up instead.
        Assert.False(Active("Canvas/FightResult/Button_1"));
        Assert.Equal("重新布阵", TextAt("Canvas/FightResult/Button_3/Text"));
        // The lost stage is not added, so only stage 1 stays won.
        Assert.Single(player.dungeonBases);

        Host.Click("Canvas/FightResult/Button_3");
        Host.Wait(2);
        Assert.Equal("03_Fight", Engine.ActiveScene);
        Assert.Equal(2, ReadDate.Instance.dungeonBase.id);
        // Retrying reloads the same stage with card 4 back on slot 1.
        Assert.Equal(Host.Find(Slot(1)).transform.position, Host.Find(Placed(4)).transform.position);

        Host.Click("Canvas/Option(Clone)/Image/exit");
        Assert.Equal("100Loading", Engine.ActiveScene);
        Assert.Equal("02_Main", ReadDate.Instance.sceneName);
    }

    [Fact]
    public void TakingTheAwardGivesItOnceMoreAndLeavesAndALaterWinGivesAwardsByOdds()
    {
        var player = Enter(2, 1, 14, 7, 5, 13, 9);
        Place((14, 1), (7, 4), (5, 7), (13, 10), (9, 13));
        Start();
        Host.Click("Canvas/FightResult/Button_1");
        // Taking the award pays again: 2000 from the win plus 2000 from the click. It then leaves
        // through loading to the main screen, with tab 2 chosen.
        Assert.Equal(4000, player.GetMoney());
        Assert.Equal(2, player.GetPropCount(1));
        Assert.Equal("100Loading", Engine.ActiveScene);
        Assert.Equal("02_Main", ReadDate.Instance.sceneName);
        Assert.Equal(2, ReadDate.Instance.currentTabCount);

        UnityEngine.Random.InitState(1);
        // The seed fixes the odds for the repeat win of stage 2.
        Engine.LoadNow("03_Fight");
        Host.Tick(3);
        Start();
        Host.Wait(1);
        // Winning a won stage again adds no second entry, and fewer than all three awards appear.
        Assert.Equal(2, player.dungeonBases.Count);
        int shown = Host.Find("Canvas/FightResult/awards").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
        Assert.True(shown < 3);
    }

    [Fact]
    public void StageOneOpensWithCloudsAndDialogueThenMasksAndWinningEndsTheTutorial()
    {
        // Stage 1 with nothing won: the cloud cover shows, and the card list and start button are
        // hidden.
        var player = Enter(1, 0, 2, 7, 1, 5, 3);
        Assert.True(Active("Canvas/Yun"));
        Assert.False(Active("Canvas/Formation/Content_cards"));
        Assert.False(Active("Canvas/StarGame"));

        // The dialogue opens after 1.3 s. The third click closes it and clears the clouds.
        Host.Wait(1.3f);
        const string panel = "Dialogue_Mgr(Clone)/Panel";
        Assert.Equal("悟空，前方妖气冲天，怕是有妖怪拦路。", TextAt(panel + "/Left/Text"));
        Host.Click(panel);
        Assert.Equal("吃了唐僧肉便能长生不老，谁也别想过去！", TextAt(panel + "/Right/Text"));
        Host.Click(panel);
        Host.Click(panel);
        Assert.False(Active(panel));
        Assert.False(Active("Canvas/Yun"));
        // Mask1 guides the placing, with the options menu hidden.
        Assert.True(Active("Canvas/CardTemp/Mask1"));
        Assert.False(Active("Canvas/Option(Clone)"));

        Place((2, 1), (7, 4), (1, 7), (5, 10));
        // The start button only appears once the fifth card stands. Mask1 then gives way to Mask2.
        Assert.False(Active("Canvas/StarGame"));
        Place((3, 13));
        Assert.False(Active("Canvas/CardTemp/Mask1"));
        Assert.True(Active("Canvas/CardTemp/Mask2"));

        Host.Click("Canvas/StarGame/Button");
        Assert.False(Active("Canvas/CardTemp/Mask2"));
        // Winning opens a closing dialogue before the result. Two clicks bring up the result.
        WaitFor(() => Active(panel));
        Assert.Equal("可恶的猴子，我还会回来的……", TextAt(panel + "/Right/Text"));
        Assert.False(Active("Canvas/FightResult"));
        Host.Click(panel);
        Host.Click(panel);
        Assert.True(Active("Canvas/FightResult/ShengLi"));
        // The tutorial win empties the owned cards and every slot and marks the second tutorial
        // step finished. It leaves 1000 money and 20 jewels.
        Assert.Empty(player.cardBases);
        Assert.All(Tactical, id => Assert.Equal(0, id));
        Assert.Equal(PlayerNewHandsType.isFinishNewHand_2, player.playerNewHandsType);
        Assert.True(player.isFirstLoading);
        Assert.Equal(1000, player.GetMoney());
        Assert.Equal(20, player.GetJewel());
    }

    [Fact]
    public void TheTimeButtonCyclesTheSpeedAndDesShowsTheStageAwards()
    {
        Enter(2, 1, 4);
        Assert.Equal("X1", TextAt("Canvas/Time/Text"));
        Host.Click("Canvas/Time");
        Assert.Equal("X2", TextAt("Canvas/Time/Text"));
        // Each click steps the speed, and the label and Time.timeScale change together. The third
        // click brings X1 back.
        Assert.Equal(2, Time.timeScale);
        Host.Click("Canvas/Time");
        Host.Click("Canvas/Time");
        Assert.Equal("X1", TextAt("Canvas/Time/Text"));
        Assert.Equal(1, Time.timeScale);

        Host.Click("Canvas/Option(Clone)/Image/des");
        Assert.True(Active("Canvas/ShuoMing"));
        Assert.Equal("第2难", TextAt("Canvas/ShuoMing/name"));
        // The description lists the same three award counts that the stage 2 win gives.
        Assert.Equal(new[] { "x2000", "x1", "x1" }, Host.Find("Canvas/ShuoMing/Awards/Scroll View/Viewport/Content").transform
            .Cast<Transform>().Select(t => t.Find("Text").GetComponent<Text>().text));
    }
}
