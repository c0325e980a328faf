// The mini games: 真假悟空 (scene 10_ZhenJia, XinMo.XinMoMgr) and 无底洞 (scene WuDi, WuDi.GameMgr).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// ZhenJia tests start from StartZhenJia with a chosen saved best. WuDi tests start from StartWuDi
/// and watch the obstacle clones under Maps and the single active lane under Canvas/player_pos.
/// </summary>
public class MiniGameTests : GameTest
{

    /// <summary>
    /// Direct children of a host object in sibling order, since enumerating a Transform yields its
    /// children.
    /// </summary>
    static List<GameObject> Children(string path) => Host.Find(path).transform.Cast<Transform>().Select(t => t.gameObject).ToList();

    /// <summary>
    /// Runs the scene with the given saved best level and clicks start, so each test begins at
    /// level 1 with the countdown running.
    /// </summary>
    static PlayerBase StartZhenJia(int best = 0)
    {
        var player = NewSave();
        player.zhenJia_max_level = best;
        Host.Run("10_ZhenJia");
        Host.Tick();
        Host.Click("Canvas/StarGame/Button");
        return player;
    }

    [Fact]
    public void ZhenJiaStartOpensTheLevelsCandidatesWithTheFakeAmongThemAndCountsDown()
    {
        StartZhenJia();
        var cards = Children("Canvas/BG/Pos");
        // The board always has 24 card slots, but only the level's candidates get an icon and an
        // enabled button.
        Assert.Equal(24, cards.Count);
        Assert.False(Host.Find("Canvas/StarGame").activeSelf);
        Assert.Equal("第1关", TextAt("Canvas/BG/Level"));
        // level 1: psid "1,2"
        Assert.Equal(new[] { 0, 1 }, Enumerable.Range(0, 24).Where(i => cards[i].transform.Find("Icon").gameObject.activeSelf));
        Assert.Equal(new[] { 0, 1 }, Enumerable.Range(0, 24).Where(i => cards[i].GetComponent<MyButton>().enabled));
        // Exactly one card is named 假悟空, and it is one of the two candidates. Later clicks find it
        // by that name.
        var fake = cards.Single(c => c.name == "假悟空");
        Assert.True(cards.IndexOf(fake) < 2);
        Assert.StartsWith("wukong_", fake.transform.Find("Icon").GetComponent<Image>().sprite.name);
        Host.Click("Canvas/BG/Pos/1[2]");   // a card that is not a candidate: its button is off
        // A click on a card whose button is disabled opens no result panel.
        Assert.False(Host.Find("Canvas/FightResult").activeSelf);

        // The countdown starts at 10 and drops by one per second waited.
        Assert.Equal("10", TextAt("Canvas/BG/Time"));
        Host.Wait(1);
        Assert.Equal("9", TextAt("Canvas/BG/Time"));
    }

    [Fact]
    public void ZhenJiaTheFakeOneGivesTheNextLevelWithTenMoreSecondsAndLevel30Wins()
    {
        var player = StartZhenJia();
        // A fixed seed makes the random choices of the following levels the same on every run.
        Random.InitState(7);
        Host.Click("Canvas/BG/Pos/假悟空");
        Assert.Equal("第2关", TextAt("Canvas/BG/Level"));
        // Reaching level 2 adds ten seconds to the 10 left, giving 20, and raises the saved best
        // to 2 at once. Level 2 has three enabled candidates.
        Assert.Equal("20", TextAt("Canvas/BG/Time"));
        Assert.Equal(2, player.zhenJia_max_level);
        Assert.Equal(3, Children("Canvas/BG/Pos").Count(c => c.GetComponent<MyButton>().enabled));

        // Levels 2 to 30 take 29 more clicks on the fake, and the click at level 30 ends the game
        // as a win.
        for (int level = 2; level <= 30; level++) Host.Click("Canvas/BG/Pos/假悟空");
        Assert.Equal(30, player.zhenJia_max_level);
        Assert.True(Host.Find("Canvas/FightResult").activeSelf);
        Assert.True(Host.Find("Canvas/FightResult/ShengLi").activeSelf);
        Assert.False(Host.Find("Canvas/FightResult/ShiBai").activeSelf);
        Assert.True(new[] { 1, 2, 3 }.All(i => Host.Find("Canvas/FightResult/star_" + i).activeSelf));
        Host.Wait(1);
        var shown = Children("Canvas/FightResult/awards").Select(a => a.transform.Find("Text").GetComponent<Text>().text);
        // the totals of the 30 levels' awards: 29 × 500 gold, 5 × 5 jewels, then level 30's 2000 gold and 50 jewels
        Assert.Equal(new[] { "x14500", "x25", "x2000", "x50" }, shown);
        // Money is the sum of the two gold entries, 14500 + 2000 = 16500, while the jewel entries
        // do not count.
        Assert.Equal(14500 + 2000, player.GetMoney());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ZhenJiaAnotherCardOrTheTimeRunningOutLosesAndKeepsTheBestLevel(bool timeRunsOut)
    {
        // A best of 5 is saved first, so a loss at level 1 must leave it at 5.
        StartZhenJia(5);
        if (timeRunsOut)
        {
            // At 9.5 seconds the 10-second timer has not run out. One more second takes it to 0
            // and ends the game.
            Host.Wait(9.5f);
            Assert.False(Host.Find("Canvas/FightResult").activeSelf);
            Host.Wait(1);
            Assert.Equal("0", TextAt("Canvas/BG/Time"));
        }
        else Host.Click("Canvas/BG/Pos/1");
        Assert.True(Host.Find("Canvas/FightResult/ShiBai").activeSelf);
        Assert.False(Host.Find("Canvas/FightResult/ShengLi").activeSelf);
        // The loss sound is checked through the last clip the effect source played.
        Assert.Equal("shibai", AudioMgr.AudioMgr.Instance.Audio_effect.lastPlayed.name);
        Assert.Equal(5, PlayerBase.Instance.zhenJia_max_level);
    }

    [Fact]
    public void ZhenJiaRulesPanelOpensAtFirstFromTheMainScreenAndByItsButton()
    {
        NewSave();
        // With isShowTips_ZhenJia set, the rules panel opens by itself as the scene starts.
        // Starting a game clears the flag.
        SimpleSingle<DataBase>.Instance.isShowTips_ZhenJia = true;
        Host.Run("10_ZhenJia");
        Host.Tick();
        Assert.True(Host.Find("Canvas/ShuoMing").activeSelf);
        Assert.Equal("真假悟空", TextAt("Canvas/ShuoMing/name"));
        Assert.Equal("x500", TextAt("Canvas/ShuoMing/Awards/Scroll View/Viewport/Content/Des_award(Clone)/Text"));

        Host.Click("Canvas/ShuoMing/close");
        Host.Click("Canvas/StarGame/Button");
        Assert.False(SimpleSingle<DataBase>.Instance.isShowTips_ZhenJia);
        Assert.False(Host.Find("Canvas/ShuoMing").activeSelf);
        // The des button in the option bar opens the panel again, whatever the flag says.
        Host.Click("Canvas/Option/Image/des");
        Assert.True(Host.Find("Canvas/ShuoMing").activeSelf);
    }

    [Theory]
    [InlineData("10_ZhenJia")]
    [InlineData("WuDi")]
    public void MusicOpensTheSettingsAndExitGoesToMainThroughLoading(string scene)
    {
        NewSave();
        Host.Run(scene);
        Host.Tick();
        Host.Click("Canvas/Option/Image/music");
        // The settings panel lives under the TipsMgr singleton, not under the scene's Canvas.
        Assert.True(TipsMgr.Instance.transform.Find("SheZhi").gameObject.activeSelf);
        Host.Click("Canvas/Option/Image/exit");
        // Exit does not load 02_Main directly: it goes through 100Loading with sceneName set to
        // 02_Main.
        Assert.Equal("100Loading", Engine.ActiveScene);
        Assert.Equal("02_Main", ReadDate.Instance.sceneName);
    }

    /// <summary>
    /// The player's lane is whichever child of player_pos is active, and Single fails the test if
    /// none or several are.
    /// </summary>
    static GameObject Lane() => Children("Canvas/player_pos").Single(l => l.activeSelf);

    /// <summary>
    /// Each obstacle clone has one block per lane, and its inactive blocks are the open gaps the
    /// player can pass through.
    /// </summary>
    static List<GameObject> Obstacles() => Children("Maps").Where(c => c.name == "obstacle(Clone)").ToList();

    /// <summary>
    /// Returns the scene's GameMgr from Canvas so tests can read isDie.
    /// </summary>
    static WuDi.GameMgr StartWuDi()
    {
        NewSave();
        Host.Run("WuDi");
        Host.Tick();
        return Host.Find("Canvas").GetComponent<WuDi.GameMgr>();
    }

    [Fact]
    public void WuDiMapAndObstaclesRiseFasterAndFasterEachWithOneToThreeBlocksOpen()
    {
        StartWuDi();
        var map = Host.Find("Maps/map_0").transform;
        var first = Obstacles().Single().transform;
        // The first obstacle and map_0 are measured over one frame. Both rise by the same step,
        // equal to three decimals.
        float y = first.localPosition.y, mapY = map.localPosition.y;
        Host.Tick();
        float step = first.localPosition.y - y;
        Assert.True(step > 0);
        Assert.Equal(step, map.localPosition.y - mapY, 3);

        // After six seconds the per-frame step is larger, so the speed grows over time, and at
        // least three obstacles exist.
        Host.Wait(6);
        y = first.localPosition.y;
        Host.Tick();
        Assert.True(first.localPosition.y - y > step);
        Assert.True(Obstacles().Count >= 3);
        // Every obstacle leaves one to three of its blocks inactive, that is, open.
        foreach (var o in Obstacles())
            Assert.InRange(o.transform.Cast<Transform>().Count(b => !b.gameObject.activeSelf), 1, 3);
    }

    [Fact]
    public void WuDiLaneButtonsMoveThePlayerNotPastTheEdges()
    {
        StartWuDi();
        // Play starts in the center lane. Two left clicks stop at left, and three right clicks
        // from there stop at right instead of going past it.
        Assert.Equal("center", Lane().name);
        Host.Click("Canvas/left_button");
        Host.Click("Canvas/left_button");
        Assert.Equal("left", Lane().name);
        for (int i = 0; i < 3; i++) Host.Click("Canvas/right_button");
        Assert.Equal("right", Lane().name);
    }

    /// <summary>
    /// Clicks toward the target until the active lane's index equals lane. It relies on
    /// right_button moving to a higher child index and left_button to a lower one.
    /// </summary>
    static void MoveTo(int lane)
    {
        var lanes = Children("Canvas/player_pos");
        while (lanes.IndexOf(Lane()) != lane) Host.Click(lanes.IndexOf(Lane()) < lane ? "Canvas/right_button" : "Canvas/left_button");
    }

    [Fact]
    public void WuDiABlockInThePlayersLaneKillsAndStopsTheGameOthersPassBy()
    {
        var mgr = StartWuDi();
        var first = Obstacles()[0].transform;
        // The player moves into the first lane whose block in the first obstacle is inactive.
        // Ticking until that obstacle's local y reaches 600 must leave the player alive.
        MoveTo(Enumerable.Range(0, 3).First(i => !first.GetChild(i).gameObject.activeSelf));
        while (first.localPosition.y < 600) Host.Tick();
        Assert.False(mgr.isDie);

        // The next obstacle that still has an active block is chosen, and the player moves into
        // the first lane with such a block.
        var next = Obstacles().Skip(1).First(o => o.transform.Cast<Transform>().Any(b => b.gameObject.activeSelf)).transform;
        int lane = Enumerable.Range(0, 3).First(i => next.GetChild(i).gameObject.activeSelf);
        MoveTo(lane);
        while (!mgr.isDie && next.localPosition.y < 600) Host.Tick();
        Assert.True(mgr.isDie);

        var map = Host.Find("Maps/map_0").transform;
        float y = map.localPosition.y;
        // After death the map stops, so ten more ticks leave its y unchanged.
        Host.Tick(10);
        Assert.Equal(y, map.localPosition.y);
        // The click goes in a direction that would move from this lane (right from lane 0, left
        // otherwise), so an unchanged index shows input is ignored.
        Host.Click(lane == 0 ? "Canvas/right_button" : "Canvas/left_button");
        Assert.Equal(lane, Children("Canvas/player_pos").IndexOf(Lane()));
    }
}
