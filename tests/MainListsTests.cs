// The main screen's lists: sign-in, tasks, cards and fetters, weapons, offline earnings.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainListsTests : GameTest
{

    static void Open()
    {
        Host.Run("02_Main");
        // Two ticks let the main screen fill its lists.
        Host.Tick(2);
    }

    /// <summary>A weapon as a loaded save holds it: its own object, not the table's row.</summary>
    static WeaponBase SavedWeapon(int id)
    {
        // A JSON round trip gives an object apart from the table's row. isActive marks it as
        // owned.
        var weapon = JsonUtility.FromJson<WeaponBase>(JsonUtility.ToJson(ReadDate.Instance.WeaponBases.simple_weapon[id - 1]));
        weapon.isActive = true;
        return weapon;
    }

    [Fact]
    public void SignInGivesTheNextDaysAwardOnceADay()
    {
        NewSave();
        // sgin_id 1 means day 1 is already taken. Day 2 is the next one.
        PlayerBase.Instance.sgin_id = 1;
        Open();
        const string Sgin = "Canvas/QianDao/Content/";
        Assert.True(Active(Sgin + "1/Image"));
        Assert.False(Active(Sgin + "2/Image"));

        // Any day but the next is ignored: no change and no award tip.
        Host.Click(Sgin + "4");
        Assert.Equal(1, PlayerBase.Instance.sgin_id);
        Assert.False(Active("Tips(Clone)/TipInfo"));

        Host.Click(Sgin + "2");
        Assert.Equal(2, PlayerBase.Instance.sgin_id);
        // Signing in records today, gives 5 jewels, and shows them in the tip.
        Assert.Equal(ToolsMgr.GetDay(), PlayerBase.Instance.sginDay_finish);
        Assert.True(Active(Sgin + "2/Image"));
        Assert.Equal(5, PlayerBase.Instance.GetJewel());
        Assert.True(Active("Tips(Clone)/TipInfo"));
        Assert.Equal("x5", TextAt("Tips(Clone)/TipInfo/Awards/award(Clone)/Text"));
        Host.Click("Tips(Clone)/TipInfo/button1");
        Assert.False(Active("Tips(Clone)/TipInfo"));

        Host.Click(Sgin + "3");
        // A second sign-in on the same day is refused with a message and changes nothing.
        Assert.Equal("您已经签到，无需再次签到", TextAt("Tips(Clone)/Mes/Text"));
        Assert.Equal(2, PlayerBase.Instance.sgin_id);
        Assert.Equal(5, PlayerBase.Instance.GetJewel());
    }

    [Fact]
    public void TasksAreFilledOnceFromTheInitialRowsAndShowTheirState()
    {
        NewSave();
        Open();
        const string Task = "Canvas/RenWu/Content/";
        Assert.True(PlayerBase.Instance.isTaskInit);
        // Tasks 1, 4 and 5 are the initial rows, and isTaskInit stops a refill.
        Assert.Equal(new[] { 1, 4, 5 }, PlayerBase.Instance.taskBases.Select(t => t.id));
        Assert.Equal("通关第1难", TextAt(Task + "1/des"));
        Assert.True(Active(Task + "1/type/type2"));
        Assert.True(Active(Task + "4/type/type1"));
        Assert.Equal("前往", TextAt(Task + "1/Button/Text"));
        Assert.Equal("500", TextAt(Task + "1/Award/num"));
        Assert.Equal("金币", Host.Find(Task + "1/Award").GetComponent<Image>().sprite.name);

        PlayerBase.Instance.taskBases[0].taskType = TaskType.NoAccept;
        PlayerBase.Instance.taskBases[1].taskType = TaskType.NoGet;
        PlayerBase.Instance.taskBases[2].taskType = TaskType.Get;
        Engine.LoadNow("02_Main");
        Host.Tick(2);
        // After a reload the list still has three tasks, and each button follows its taskType.
        Assert.Equal(3, PlayerBase.Instance.taskBases.Count);
        Assert.Equal("未接取", TextAt(Task + "1/Button/Text"));
        Assert.Equal("领取", TextAt(Task + "4/Button/Text"));
        Assert.True(Active(Task + "4/Button/LingQuHint"));
        Assert.Equal("已领取", TextAt(Task + "5/Button/Text"));
    }

    [Fact]
    public void CardsShowTheirStatsLevelAndMarksFettersTheirTextAndAPropButtonItsTip()
    {
        NewSave();
        var card = new CardBase(ReadDate.Instance.CardBases.simple_card[0]) { level = 3 };
        card.buffBases = new System.Collections.Generic.List<BuffBase> { new BuffBase { from_type = FromType.Weapon, type = BuffType.UpAttack, value = 10 } };
        PlayerBase.Instance.cardBases.Add(card);
        // Prop 30 count 3 shows as 3/40 on card 1. Prop 36 is the money.
        PlayerBase.Instance.AddProp(30, 3);
        PlayerBase.Instance.AddProp(1, 4);
        PlayerBase.Instance.AddProp(36, 30000);
        Open();
        const string Fetter = "Canvas/YingXiong/Content/1/";
        Assert.Equal("56", TextAt(Fetter + "Cards/1/Card_BG/Damage")); // 40 + 4·3 + 10% of 40
        Assert.Equal("195", TextAt(Fetter + "Cards/1/Card_BG/Life"));   // 150 + 15·3
        Assert.Equal("孙悟空<size=24>(3)</size>", TextAt(Fetter + "Cards/1/DengJi/name"));
        Assert.Equal("3/40", TextAt(Fetter + "Cards/1/DengJi/Text"));
        Assert.True(Active(Fetter + "Cards/1/Hint"));
        Assert.True(Active(Fetter + "Cards/1/CanUp"));
        Assert.False(Active(Fetter + "Cards/1/Active"));
        // Card 2 is not owned: it is marked, and its button is disabled.
        Assert.True(Active(Fetter + "Cards/2/Active"));
        Assert.True(Active(Fetter + "Cards/2/DengJi/Active"));
        Assert.False(Host.Find(Fetter + "Cards/2").GetComponent<MyButton>().enabled);
        Assert.Equal("取经师徒:", TextAt(Fetter + "Image/Name"));
        Assert.Equal("全体上阵卡牌吸血+2", TextAt(Fetter + "Image/Des"));

        Host.Click(Fetter + "Cards/1");
        // With card 1 chosen, the second prop button shows that card's debris tip.
        Host.Click("Canvas/YingXiong/Props/2");
        Assert.Equal("孙悟空碎片", TextAt("Canvas/PropTips(Clone)/Image/Icon/Name"));
        Assert.Equal("集齐碎片可解锁或升级孙悟空", TextAt("Canvas/PropTips(Clone)/Image/Des"));
        Assert.Equal("card1", Host.Find("Canvas/PropTips(Clone)/Image/Icon").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void WeaponsShowTheirOwnerAndOwnedDebrisAndUpgradeMarks()
    {
        NewSave();
        PlayerBase.Instance.weaponBases.Add(SavedWeapon(1));
        PlayerBase.Instance.AddProp(31, 1);
        PlayerBase.Instance.AddProp(41, 2);
        PlayerBase.Instance.AddProp(36, 10000);
        PlayerBase.Instance.AddProp(42, 1);
        Open();
        const string Weapon = "Canvas/WuQi/Content/";
        Assert.Equal("金箍棒", TextAt(Weapon + "1/Name"));
        Assert.Equal("孙悟空专属武器", TextAt(Weapon + "1/Image/Text"));
        // Weapon 1 is owned: it is unmarked and shows the upgrade hint.
        Assert.False(Active(Weapon + "1/Active"));
        Assert.True(Active(Weapon + "1/Hint"));
        Assert.True(Active(Weapon + "2/Active"));
        Assert.True(Active(Weapon + "2/Name"));
        Assert.False(Active(Weapon + "2/IsHaveDebris"));
        Assert.False(Active(Weapon + "2/Hint"));
        // Weapon 3's name is hidden and its debris mark shows. Its button is disabled.
        Assert.False(Active(Weapon + "3/Name"));
        Assert.True(Active(Weapon + "3/IsHaveDebris"));
        Assert.False(Host.Find(Weapon + "3").GetComponent<MyButton>().enabled);
    }

    [Fact]
    public void PlacedCardsAndWeaponsEarnForTheTimeAwayAndUnplacedOnesCanBePlaced()
    {
        NewSave();
        // This is the table's own row, unlike SavedWeapon, so level 2 is set on the shared table.
        var card = ReadDate.Instance.CardBases.simple_card[0];
        card.level = 2;
        var weapon = SavedWeapon(1);
        weapon.timer = 7150;
        PlayerBase.Instance.cardBases.AddRange(new[] { card, ReadDate.Instance.CardBases.simple_card[4] });
        PlayerBase.Instance.weaponBases.Add(weapon);
        PlayerBase.Instance.offline_cards.Add(card);
        PlayerBase.Instance.offline_weapons.Add(weapon);
        PlayerBase.Instance.AddProp(36, 100); // money and jewels, as the tutorial's awards give them
        PlayerBase.Instance.AddProp(58, 5);
        long now = DateTimeOffset.Now.ToUnixTimeSeconds();
        // Leaving 100 s ago makes the elapsed time 100 s.
        PlayerBase.Instance.timer = now - 100;
        Open();
        Assert.InRange(PlayerBase.Instance.lixian_money, 200, 202); // 100 s (and a tick of the clock) × level 2
        Assert.Equal(PlayerBase.Instance.lixian_money.ToString(), TextAt("Canvas/LiXian/Cards/card1/Panel/Money/Text"));
        Assert.Equal(50, PlayerBase.Instance.lixian_jewel);             // 7150 s earned before: up to the 7200 s cap
        Assert.Equal("50", TextAt("Canvas/LiXian/Weapons/weapon1/Panel/Jewel/Text"));
        // Opening the screen resets the player's timer to now.
        Assert.InRange(PlayerBase.Instance.timer, now, now + 1);
        // The card hint shows because card 5 is owned but not placed. No weapon is left unplaced.
        Assert.True(Active("Canvas/LiXian/Cards/grid(Clone)/Hint"));
        Assert.False(Active("Canvas/LiXian/Weapons/grid(Clone)/Hint"));

        // The expected money is the balance plus the card's shown earnings.
        int money = PlayerBase.Instance.GetMoney() + int.Parse(TextAt("Canvas/LiXian/Cards/card1/Panel/Money/Text"));
        Host.Click("Canvas/LiXian/Cards/card1/Time");
        Host.Click("Canvas/LiXian/Cards/card1/Time"); // at once again: nothing more
        Host.Click("Canvas/LiXian/Weapons/weapon1/Time");
        // Jewels go from 5 to 55 with the weapon's 50.
        Assert.Equal((money.ToString(), "55"), (TextAt("Canvas/TopMenu(Clone)/Money/Text"), TextAt("Canvas/TopMenu(Clone)/Jewel/Text")));
        Assert.Equal(("0", "0"), (TextAt("Canvas/LiXian/Cards/card1/Panel/Money/Text"), TextAt("Canvas/LiXian/Weapons/weapon1/Panel/Jewel/Text")));
        Assert.Equal((0, 0, 0f), (card.timer, weapon.timer, Host.Find("Canvas/LiXian/Weapons/weapon1/Time").GetComponent<Image>().fillAmount));
        Func<int> coins = () => Host.Find("Canvas").transform.Cast<Transform>().Count(t => t.name == "JinBi_effect(Clone)");
        // The collection spawns 30 coin effects under Canvas.
        Assert.Equal(30, coins());
        Host.Wait(1);
        Assert.Equal(0, coins()); // they flew to the top bar and are gone

        Host.Click("Canvas/LiXian/OffLine/card5");
        // Placing card 5 adds it after card 1. Its money panel shows, and the hint goes.
        Assert.Equal(new[] { 1, 5 }, PlayerBase.Instance.offline_cards.Select(c => c.id));
        Assert.True(Active("Canvas/LiXian/Cards/card5/Panel/Money"));
        Assert.False(Active("Canvas/LiXian/Cards/grid(Clone)/Hint"));
    }
}
