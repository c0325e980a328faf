// The data tables as ReadDate loads them, the save and load, texts, unlocks, awards and the XinMo shop draw.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class DataTests : GameTest
{
    /// <summary>
    /// Parses a comma-separated id list such as "3,17,40"; an empty or non-numeric part makes
    /// int.Parse throw, which fails the test.
    /// </summary>
    static IEnumerable<int> Ids(string ids) => ids.Split(',').Select(int.Parse);

    [Fact]
    public void EveryTableLoadsThroughReadDateAndItsLinksHold()
    {
        var r = ReadDate.Instance;
        var lang = SimpleSingle<LanguageMgr>.Instance;
        var cards = r.CardBases.simple_card;
        var fetters = r.FetterBases.simple_fetter;
        var dungeons = r.DungeonBases.simple_dungeon;
        var weapons = r.WeaponBases.simple_weapon;
        var counterparts = r.CounterpartBases.simple_counterpart;
        var zjwk = r.ZhenJiaBases.simple_zjwk;
        Assert.True(cards.Count >= 15 && dungeons.Count >= 3);
        Assert.Equal(6, fetters.Count);
        Assert.Equal(new[] { "心魔", "真假悟空", "飞刀", "无底洞", "众神" }, counterparts.Select(c => c.name));
        Assert.Equal(30, zjwk.Count);
        Assert.Equal(Enumerable.Range(1, 100), r.XinMoBases.Keys.OrderBy(k => k));
        Assert.Equal(7, r.SginBases.simple_sgin.Count);
        // Each table's ids must run from 1 to its count in row order with no gap, so 15 card rows
        // must carry ids 1 through 15 and a row's index is its id minus 1.
        foreach (var ids in new[] { cards.Select(c => c.id), dungeons.Select(d => d.id), weapons.Select(w => w.id), counterparts.Select(c => c.id), zjwk.Select(z => z.id) })
            Assert.Equal(Enumerable.Range(1, ids.Count()), ids);
        Assert.True(r.PropBases[36].type == PropType.currency && r.PropBases[58].type == PropType.currency);
        // Texts 1071 and 1072 together must hold a "{0}" placeholder, which string.Format fills in
        // further down.
        Assert.Contains("{0}", lang.GetString(1071) + lang.GetString(1072));
        Assert.All(new System.Collections.IEnumerable[] { r.BuffBases.simple_buff, r.LockGridBases.simple_lockgrid, r.TipBases.simple_tip, r.NaZhaNaoHaiBases.simple_nznh }, Assert.NotEmpty);
        Assert.Contains(r.TaskBases.simple_task, t => t.initial_id);

        foreach (var c in cards)
        {
            // Every card has to belong to at least one fetter, and each id in its prop_ids has to
            // name a prop row.
            Assert.Contains(fetters, f => f.Cards_id.Contains(c.id));
            Assert.All(Ids(c.prop_ids), p => Assert.True(r.PropBases.ContainsKey(p)));
            // Shop rows start at level 1 with positive attack and odds, useastrict 0, and a name
            // and description whose text ids are numbers.
            Assert.True(c.level == 1 && c.attack > 0 && c.useastrict == 0 && c.odds > 0 && lang.GetString(int.Parse(c.name)) + lang.GetString(int.Parse(c.des)) != "");
        }
        Assert.All(fetters, f => Assert.Contains("{0}", lang.GetString(int.Parse(f.name)) + lang.GetString(int.Parse(f.des))));
        foreach (var t in r.TacticalDic.Values)
            Assert.All(typeof(TacticalBase).GetFields().Where(f => f.Name != "id"), f => Assert.InRange((int)f.GetValue(t), 0, cards.Count));
        Assert.All(dungeons, d => Assert.True(r.TacticalDic[d.tactical_id].boss > 0));
        // The first dungeon's opening dialogue ids and every closing dialogue list other than "0"
        // must name dialogue rows; "0" is taken as no dialogue.
        Assert.All(dungeons[0].f_dialogue_id.Split(',').Concat(dungeons.Where(d => d.e_dialogue_id != "0").SelectMany(d => d.e_dialogue_id.Split(','))),
            id => Assert.True(r.DialogueBases.ContainsKey(int.Parse(id))));
        Assert.Contains(ToolsMgr.GetAwardBases(dungeons[0].award_id), a => a.prop_id == 36);
        // A weapon's card_id may not pass the card count, and exactly 3 of its prop ids must name
        // prop rows.
        Assert.All(weapons, w => Assert.True(w.card_id <= cards.Count && Ids(w.prop_ids).Count(r.PropBases.ContainsKey) == 3));
        Assert.All(r.AwardBases.Values, a => Assert.True(r.PropBases.ContainsKey(a.prop_id)));
        Assert.All(zjwk, z => Assert.All(Ids(z.psid), p => Assert.InRange(p, 1, 24)));
        var awardLists = dungeons.Select(d => d.award_id).Concat(zjwk.Select(z => z.award_id)).Concat(r.XinMoBases.Values.Select(x => x.award_id))
            .Concat(r.SginBases.simple_sgin.Select(s => s.award.ToString())).Concat(r.TaskBases.simple_task.Select(t => t.award));
        // Every award list from dungeons, zjwk, XinMo, sign-in and tasks must go through
        // GetAwardBases without throwing.
        Assert.All(awardLists, ids => ToolsMgr.GetAwardBases(ids));
    }

    [Fact]
    public void LoadWritesAFreshSaveUnderTheDataFolderAndSaveThenLoadGivesBackCardPropAndStage()
    {
        string file = Path.Combine(dataDir, "PlayerSave");
        // No save file exists before NewSave; afterwards it exists, holding no cards and no props.
        Assert.False(File.Exists(file));
        var player = NewSave();
        Assert.True(File.Exists(file));
        Assert.Empty(player.cardBases);
        Assert.Empty(player.props);

        // Row 1 is the card with id 2; the copy gets level 3 and timer 120 so the load can be
        // checked against values the table row lacks.
        player.cardBases.Add(new CardBase(ReadDate.Instance.CardBases.simple_card[1]) { level = 3, timer = 120 });
        player.AddProp(58, 7);
        // Only the id is set here, yet the loaded dungeon comes back with the name of table row 2.
        player.dungeonBases.Add(new DungeonBase { id = 2 });
        player.Save();
        SaveDate.Instence.LoadDate();

        var back = PlayerBase.Instance;
        // Loading builds new objects, and the loaded card is not the table row, whose level stays
        // 1 while the saved copy reads 3.
        Assert.NotSame(player, back);
        Assert.NotSame(ReadDate.Instance.CardBases.simple_card[1], back.cardBases.Single());
        Assert.Equal(2, back.cardBases[0].id);
        Assert.Equal(3, back.cardBases[0].level);
        Assert.Equal(1, ReadDate.Instance.CardBases.simple_card[1].level);
        Assert.Equal(120, back.cardBases[0].timer);
        Assert.Equal(7, back.props[58].count);
        Assert.Equal("宝象国", back.dungeonBases.Single().name);
    }

    [Fact]
    public void GetStringGivesTheChineseTextAndTheEnglishOneWhenTheLanguageIsEnu()
    {
        var lang = SimpleSingle<LanguageMgr>.Instance;
        Assert.Equal("孙悟空", lang.GetString(1001));
        Assert.Equal("历史最高记录：5关", string.Format(lang.GetString(1071), 5));
        // Switching languageType to enu makes the same id 1001 give the English text.
        PlayerBase.Instance.languageType = LanguageType.enu;
        Assert.Equal("Sun Wukong", lang.GetString(1001));
    }

    [Fact]
    public void UnLockCardNeedsItsPropsAndRefusesASecondCopyWithAMessage()
    {
        var player = NewSave();
        var row = ReadDate.Instance.CardBases.simple_card[0];
        // An empty save has none of card 1's props, so IsHaveCardDebris is false.
        Assert.False(player.IsHaveCardDebris(row));
        player.AddProp(30, 1);
        player.AddProp(1, 1);
        player.AddProp(36, 10000);
        Assert.True(player.IsHaveCardDebris(row));
        // With props 30 and 1 and 10000 of prop 36, the debris check passes but the unlock still
        // returns null; a second prop 1 makes it succeed.
        Assert.Null(player.UnLockCard(1));

        player.AddProp(1, 1);
        var card = player.UnLockCard(1);
        Assert.True(card.isActive);
        // The unlocked card is a separate object copied from the row, with the same odds, and is
        // the only card the player holds.
        Assert.NotSame(row, card);
        Assert.Equal(row.odds, card.odds);
        Assert.Same(card, player.cardBases.Single());

        // A second unlock of the same card returns null, adds nothing, writes "有重复的卡牌" into
        // TipsMgr's Mes/Text and activates Mes.
        Assert.Null(player.UnLockCard(1));
        Assert.Single(player.cardBases);
        Assert.Equal("有重复的卡牌", TipsMgr.Instance.transform.Find("Mes/Text").GetComponent<Text>().text);
        Assert.True(TipsMgr.Instance.transform.Find("Mes").gameObject.activeSelf);
    }

    [Fact]
    public void UnLockWeaponAddsItOnceAndItsDebrisIsItsSecondProp()
    {
        var player = NewSave();
        var row = ReadDate.Instance.WeaponBases.simple_weapon[0];
        Assert.False(player.IsHaveWeaPonDebris(row));
        // One of prop 41 is enough for weapon 1's debris check.
        player.AddProp(41, 1);
        Assert.True(player.IsHaveWeaPonDebris(row));

        // The first unlock returns true and a repeat returns false, so the player ends with a
        // single weapon 1.
        Assert.True(player.UnLockWeapon(1));
        Assert.False(player.UnLockWeapon(1));
        Assert.True(player.weaponBases.Single().isActive);
        Assert.Equal(1, player.weaponBases[0].id);
        Assert.NotSame(row, player.weaponBases[0]);
        // The player's weapon is a copy: it is active while the table row stays inactive, and
        // card_id and buff_ids are carried over.
        Assert.False(row.isActive);
        Assert.Equal(row.card_id, player.weaponBases[0].card_id);
        Assert.Equal(row.buff_ids, player.weaponBases[0].buff_ids);
    }

    [Fact]
    public void GetShowCardsDealsFiveLevelOneCopiesOfShopCardsByOdds()
    {
        var table = ReadDate.Instance.CardBases.simple_card;
        // With the tables as loaded, one deal fills ShowCards with 5 cards.
        PlayerFuBenBase.Instance.GetShowCards();
        Assert.Equal(5, PlayerFuBenBase.Instance.ShowCards.Count);

        foreach (var c in table)
        {
            c.level = 5;
            // Only cards 6 and 7 get any odds, and card 6 is marked useastrict 1; every card in
            // the deal must then be card 7, so a useastrict card never enters the shop and a card
            // with odds 0 is never drawn.
            c.odds = c.id == 6 || c.id == 7 ? 10 : 0;
            c.useastrict = c.id == 6 ? 1 : 0;
        }
        PlayerFuBenBase.Instance.GetShowCards();
        Assert.Equal(5, PlayerFuBenBase.Instance.ShowCards.Count);
        // Each dealt card starts at level 1 with hp equal to maxHP even though its row reads level
        // 5, and it is a copy, not table[6], which is the row of card 7.
        Assert.All(PlayerFuBenBase.Instance.ShowCards, c =>
        {
            Assert.Equal(7, c.id);
            Assert.Equal(1, c.level);
            Assert.Equal(c.hp, c.maxHP);
            Assert.NotSame(table[6], c);
        });
    }
}
