// The FeiDao game (scene 11_NaoHai): a level won, the player hurt to death, the drag, the pick-ups, the run's end.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FeiDaoTests : GameTest
{
    /// <summary>
    /// Reads the hp from its on-screen label, so it gives what the player sees. int.Parse throws if
    /// the label holds anything but a whole number.
    /// </summary>
    static int Hp => int.Parse(TextAt("Canvas/BG/Player/Icon/Hp"));
    static int Att => int.Parse(TextAt("Canvas/BG/Player/Icon/Attack"));
    /// <summary>
    /// Counts only the active children of Pos, so a knife that is hidden rather than destroyed no
    /// longer counts.
    /// </summary>
    static int Knives => Host.Find("Canvas/BG/Player/Pos").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
    /// <summary>
    /// The property is re-read on each use, so it includes enemies that spawned since the last
    /// tick. Any direct child of BG that carries a FeiDao.Enemy component counts.
    /// </summary>
    static IEnumerable<GameObject> Enemies => Host.Find("Canvas/BG").transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.GetComponent<FeiDao.Enemy>() != null);

    /// <summary>A save, then the scene as the FeiDao button opens it (a fixed seed for where things appear).</summary>
    static void Start(int seed)
    {
        // The save is loaded first. The seed is set just before Run, so the scene's random draws
        // at start repeat from test to test.
        NewSave();
        Random.InitState(seed);
        Host.Run("11_NaoHai");
        // One tick lets the scene's start-up fill the labels before they are read.
        Host.Tick();
    }

    [Fact]
    public void LevelIsWonByKnivesAndTheNextOpensWithHpAttAndKnivesCarried()
    {
        Start(1);
        Assert.Equal("第1关", TextAt("Canvas/Level"));
        // Level 1 begins with hp 4, attack 2 and two knives.
        Assert.Equal((4, 2, 2), (Hp, Att, Knives));

        // hits maps each enemy to the frames on which its hp label changed. shown keeps the text
        // last seen, so a change is found by comparing against the previous frame.
        var hits = new Dictionary<GameObject, List<int>>();
        var shown = new Dictionary<GameObject, string>();
        int most = 0;
        // The loop stops at the result panel or after 1500 frames. most records the highest knife
        // count seen, which sets the window checked below.
        for (int f = 0; f < 1500 && !Host.Find("Canvas/FightResult").activeSelf; f++)
        {
            Host.Tick();
            most = System.Math.Max(most, Knives);
            foreach (var e in Enemies)
            {
                string hp = e.transform.Find("Hp").GetComponent<Text>().text;
                // The first sighting only creates an empty list. Later, a differing text adds the
                // frame, and an unchanged text falls through to the else branch, which does
                // nothing.
                if (shown.TryGetValue(e, out var was) && was != hp) hits[e].Add(f);
                else if (!hits.ContainsKey(e)) hits[e] = new List<int>();
                shown[e] = hp;
            }
        }
        // Every enemy ever seen gets an entry, hit or not, so this counts all of the level's
        // enemies.
        Assert.Equal(8, hits.Count);   // 5 shrimp, 2 crabs, the boss
        Assert.Contains(hits.Values, h => h.Count >= 3);
        // each knife hits an enemy once a second at most, though it comes round 1.5 times a second
        foreach (var h in hits.Values)
            for (int i = 0; i + most < h.Count; i++) Assert.True(h[i + most] - h[i] >= 29);
        Assert.True(Host.Find("Canvas/FightResult/ShengLi").activeSelf);
        Assert.False(Host.Find("Canvas/FightResult/ShiBai").activeSelf);
        // Winning level 1 records 1 as the best level reached.
        Assert.Equal(1, PlayerBase.Instance.feiDao_max_level);

        // The stats are taken before leaving, so the next level can be compared against them.
        var carried = (Hp, Att, Knives);
        Host.Click("Canvas/FightResult/ButtonNext");
        Host.Wait(1);
        Assert.Equal("11_NaoHai", Engine.ActiveScene);
        Assert.Equal("第2关", TextAt("Canvas/Level"));
        Assert.Equal(carried, (Hp, Att, Knives));
        // The stored level is zero-based: 1 here is the level shown as the second.
        Assert.Equal(1, ReadDate.Instance.FeiDaoFuBenLevel);
    }

    [Fact]
    public void EnemiesTouchingThePlayerHurtItEverySecondTakeAKnifeAndItsDeathEndsTheRun()
    {
        NewSave();
        var r = ReadDate.Instance;
        // Clearing isFirstInit makes the scene start from the hp, attack and knives set below. The
        // last test shows the run resetting once the flag is set again.
        r.isFirstInit = false;
        r.FeiDaoFuBenLevel = 2;   // one shrimp of 6 hp and 3 att comes; the boss stays at the edge
        // Index 2 matches FeiDaoFuBenLevel, so this is the row the scene reads. It is edited in
        // the shared table of ReadDate.Instance.
        var row = r.NaZhaNaoHaiBases.simple_nznh[2];
        (row.xia_count, row.xie_count, row.boss_speed) = (1, 0, 0);
        r.player_feidao_fuben_hp = 6;
        r.player_feidao_fuben_att = 1;
        r.player_feidao_count = 2;
        Random.InitState(2);
        Host.Run("11_NaoHai");

        var changes = new List<(int frame, int hp, int knives)>();
        int hp = 6;
        for (int f = 0; f < 900 && Host.Find("Canvas/BG/Player").activeSelf; f++)
        {
            Host.Tick();
            // The tuple both records the change and updates hp, so each new value is logged once.
            if (Hp != hp) changes.Add((f, hp = Hp, Knives));
        }
        // One shrimp touch takes 3 hp and one knife: 6 → 3 with 1 knife, then 3 → 0 with none.
        Assert.Equal(new[] { (3, 1), (0, 0) }, changes.Select(c => (c.hp, c.knives)));
        // The second touch lands about a second after the first, within 29 to 31 frames.
        Assert.InRange(changes[1].frame - changes[0].frame, 29, 31);

        Assert.False(Host.Find("Canvas/BG/Player").activeSelf);
        Assert.True(Host.Find("Canvas/FightResult/ShiBai").activeSelf);
        Assert.False(Host.Find("Canvas/FightResult/ButtonNext").activeSelf);
        // A death sets isFirstInit again, so the next run starts at level 1. The best level stays
        // 0 because no level was won.
        Assert.True(r.isFirstInit);
        Assert.Equal(0, PlayerBase.Instance.feiDao_max_level);

        Host.Click("Canvas/FightResult/ButtonExit");
        // Leaving goes through the loading scene, with the main scene as its target.
        Assert.Equal("100Loading", Engine.ActiveScene);
        Assert.Equal("02_Main", r.sceneName);
    }

    [Fact]
    public void DraggingThePlayerMovesItAndKeepsItInsideTheField()
    {
        Start(3);
        // The drop point is the exit icon, which lies above the field's top edge.
        Host.Drag("Canvas/BG/Player", "Canvas/Option/Image/exit");   // above the field's top edge
        // The player is clamped to the field's edge rather than placed at the drop point.
        Assert.Equal(new Vector3(460, 750, 0), Host.Find("Canvas/BG/Player").transform.localPosition);
        Assert.StartsWith("Player at=(1000,1610)", Host.Show("Canvas/BG/Player"));
    }

    [Fact]
    public void EachPickUpDoesWhatItsTypeSays()
    {
        var player = NewSave();
        // Row 0 is level 1's row. A spawn time of 1000 keeps enemies away while the pick-ups are
        // tested.
        ReadDate.Instance.NaZhaNaoHaiBases.simple_nznh[0].monster_appear_time = 1000;   // no enemy meddles
        Random.InitState(4);
        Host.Run("11_NaoHai");
        // PickUp ticks until an active child of BG bears the type's name, drags the player onto
        // it, then checks the pick-up was hidden. The wait has no frame limit.
        void PickUp(string type)
        {
            while (!Host.Find("Canvas/BG").transform.Cast<Transform>().Any(t => t.name == type && t.gameObject.activeSelf)) Host.Tick();
            Host.Drag("Canvas/BG/Player", "Canvas/BG/" + type);
            Assert.False(Host.Find("Canvas/BG/" + type).activeSelf);
        }
        PickUp("money");
        Assert.Equal(100, player.GetMoney());
        PickUp("hp");
        // The hp pick-up raises hp from 4 to 6. The run's stored hp follows.
        Assert.Equal(6, Hp);
        Assert.Equal(6, ReadDate.Instance.player_feidao_fuben_hp);
        PickUp("whell");
        // Knives go from 2 to 3, attack from 2 to 3, and jewels from 0 to 5.
        Assert.Equal(3, Knives);
        PickUp("att");
        Assert.Equal(3, Att);
        PickUp("jewel");
        Assert.Equal(5, player.GetJewel());
    }

    [Fact]
    public void PastTheLastLevelTheRunEndsAndTheNextStartsAfresh()
    {
        NewSave();
        var r = ReadDate.Instance;
        r.isFirstInit = false;
        // The last row of the table, with stats large enough to win unaided.
        r.FeiDaoFuBenLevel = r.NaZhaNaoHaiBases.simple_nznh.Count - 1;
        r.player_feidao_fuben_hp = 100;
        r.player_feidao_fuben_att = 100;
        r.player_feidao_count = 6;
        Random.InitState(5);
        Host.Run("11_NaoHai");
        Host.Wait(60);

        Assert.True(Host.Find("Canvas/FightResult/ShengLi").activeSelf);
        Assert.False(Host.Find("Canvas/FightResult/ButtonNext").activeSelf);
        // Winning the last level records 3 as the best, gives no Next button, and sets
        // isFirstInit.
        Assert.Equal(3, PlayerBase.Instance.feiDao_max_level);
        Assert.True(r.isFirstInit);

        // LoadNow reopens the scene directly. Level 1's defaults, 4, 2 and 2, show that the run
        // started afresh.
        Engine.LoadNow("11_NaoHai");
        Host.Tick();
        Assert.Equal("第1关", TextAt("Canvas/Level"));
        Assert.Equal((4, 2, 2), (Hp, Att, Knives));
    }
}
