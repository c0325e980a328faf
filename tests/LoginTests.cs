// The start: the login, the story CG, the loading scene, and the click error sound.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests : GameTest
{

    [Fact]
    public void NewPlayerLoadsThenStartOpensTheStory()
    {
        // A malformed command still returns true, so the host keeps running.
        Assert.True(Host.Command("tick x")); // an error line, and the host goes on
        Host.Run("00_Login");
        Host.Tick();
        // A first login writes PlayerSave into the test's data folder and starts with no cards.
        Assert.True(File.Exists(Path.Combine(dataDir, "PlayerSave")));
        Assert.Empty(PlayerBase.Instance.cardBases);

        Host.Wait(0.5f);
        float early = Host.Find("Canvas/Slider/Slider_realy").GetComponent<Slider>().value;
        // Half a second in, the bar is part-filled and both labels show the same value.
        Assert.True(early > 0 && early < 1);
        Assert.Equal(TextAt("Canvas/Slider/Text_2"), TextAt("Canvas/Slider/Slider_copy/Text_1"));
        Assert.False(Host.Find("Canvas/Text").activeSelf);

        // By ten seconds, the bar is hidden, the tap text shows, and the last value read is at
        // least 90%.
        Host.Wait(10);
        Assert.False(Host.Find("Canvas/Slider").activeSelf);
        Assert.True(Host.Find("Canvas/Text").activeSelf);
        Assert.True(int.Parse(TextAt("Canvas/Slider/Text_2").TrimEnd('%')) >= 90);

        Host.Click("Canvas/Text");
        Host.Tick(3);
        // Tapping opens the story scene.
        Assert.Equal("101YuYan", Engine.ActiveScene);
    }

    [Fact]
    public void ReturningPlayerIsLoadedAndTheTipMovesOnAndWraps()
    {
        // The lists are created because the other fields are added to straight away.
        var saved = new PlayerBase { cardBases = new System.Collections.Generic.List<CardBase>(), temp_props = new System.Collections.Generic.List<Prop>() };
        saved.cardBases.Add(new CardBase { id = 2, level = 3 });
        saved.temp_props.Add(new Prop { id = 36, count = 500 });
        // The tip index is set to the last row, so loading wraps it to 0.
        saved.ShowText_id_tip = ReadDate.Instance.TipBases.simple_tip.Count - 1;
        SaveDate.Instence.fileName = "/PlayerSave";
        SaveDate.Instence.SavePlayerDate(saved);

        Host.Run("00_Login");
        Host.Tick();
        Assert.Equal(2, PlayerBase.Instance.cardBases[0].id);
        Assert.Equal(3, PlayerBase.Instance.cardBases[0].level);
        // Prop 36 with count 500 is what GetMoney returns.
        Assert.Equal(500, PlayerBase.Instance.GetMoney());
        Assert.Equal(0, PlayerBase.Instance.ShowText_id_tip);

        PlayerBase.Instance.Save();
        Engine.LoadNow("00_Login");
        Host.Tick();
        // The index advances on each load: after saving 0 and reloading, it is 1.
        Assert.Equal(1, PlayerBase.Instance.ShowText_id_tip);
    }

    [Fact]
    public void RestartAsksThenCancelsOrStartsAFreshSave()
    {
        Host.Run("00_Login");
        // Ten seconds lets loading finish and the tap text appear.
        Host.Wait(10);
        PlayerBase.Instance.AddProp(36, 10);
        PlayerBase.Instance.Save();

        Host.Click("Canvas/Text/Restart");
        Assert.True(Host.Find("Canvas/Hint").activeSelf);
        Assert.False(Host.Find("Canvas/Text").activeSelf);
        Host.Click("Canvas/Hint/cancel");
        Assert.False(Host.Find("Canvas/Hint").activeSelf);
        Assert.True(Host.Find("Canvas/Text").activeSelf);

        Host.Click("Canvas/Text/Restart");
        // Confirming restarts the login on a fresh save. The 10 added money is gone, and the tap
        // text is hidden again.
        Host.Click("Canvas/Hint/affirm");
        Host.Tick();
        Assert.Equal("00_Login", Engine.ActiveScene);
        Assert.False(Host.Find("Canvas/Text").activeSelf);
        Assert.Equal(0, PlayerBase.Instance.GetMoney());
    }

    [Fact]
    public void ANewPlayerWinsTheTutorialWithFiveGivenCardsAndARestartOpensTheMainScreenWithAllKept()
    {
        const string panel = "Dialogue_Mgr(Clone)/Panel";
        Host.Run("00_Login");
        Host.Wait(11);
        Host.Click("Canvas/Text");
        Host.Tick(3);
        // Skipping the story gives cards 1 to 5.
        Host.Click("Canvas/Skip");
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, PlayerBase.Instance.cardBases.Select(c => c.id));
        Host.Wait(6);
        for (int i = 0; i < 3; i++) Host.Click(panel);
        Host.Wait(1);
        // Placed cards stay in the list hidden, so index i still names the i-th card. The slots
        // used are 1, 4, 7, 10 and 13.
        for (int i = 0; i < 5; i++)
            Host.Drag("Canvas/Formation/Content_cards/Viewport/Content/Card_Show(Clone)[" + i + "]", "Canvas/Formation/Content_lineup/" + (1 + 3 * i) + "/Image");
        Host.Click("Canvas/StarGame/Button");
        // Waits up to 50 s for the closing dialogue.
        for (int i = 0; i < 100 && !Active(panel); i++) Host.Wait(0.5f);
        Host.Click(panel);
        Host.Click(panel);
        Host.Click("Canvas/FightResult/Button_1");
        Host.Wait(5);
        Assert.Equal("02_Main", Engine.ActiveScene);
        Host.Click("Canvas/Shop/Card");
        // The money is read after the shop's card button is clicked, then compared after the
        // restart.
        string money = TextAt("Canvas/TopMenu(Clone)/Money/Text");
        Assert.Equal("1950", money);
        Engine.Quit();

        // Restart resets the engine and the statics but keeps the data folder. What follows loads
        // the save left on disk.
        Restart();
        Host.Run("00_Login");
        Host.Wait(11);
        Host.Click("Canvas/Text");
        Host.Tick(3);
        // A returning player goes straight from the tap to the main screen, keeping one card and
        // the one won stage.
        Assert.Equal("02_Main", Engine.ActiveScene);
        Assert.Equal(money, TextAt("Canvas/TopMenu(Clone)/Money/Text"));
        Assert.Single(PlayerBase.Instance.cardBases);
        Assert.Single(PlayerBase.Instance.dungeonBases);
    }

    [Fact]
    public void LoadingShowsProgressThenOpensTheNamedScene()
    {
        NewSave();
        // The loading scene opens whatever scene is named here.
        ReadDate.Instance.sceneName = "101YuYan";
        Host.Run("100Loading");
        Host.Tick(2);
        // Two ticks in, the bar has moved and the label ends with %.
        Assert.True(Host.Find("Canvas/Slider/Slider_realy").GetComponent<Slider>().value > 0);
        Assert.EndsWith("%", TextAt("Canvas/Slider/Text_2"));
        Host.Wait(1);
        Assert.Equal("101YuYan", Engine.ActiveScene);
    }

    [Fact]
    public void ClickOnNoButtonPlaysTheErrorSound()
    {
        Host.Run("00_Login");
        Host.Wait(10);
        var effect = AudioMgr.AudioMgr.Instance.Audio_effect;
        var error = Host.Find("AudioAi").GetComponent<AudioAi>().error_AudioClip;

        Host.Click("Canvas/BG");
        // A click that hits no button plays the error clip.
        Assert.Same(error, effect.lastPlayed);

        // lastPlayed is cleared so the next check only sees what the button click plays.
        effect.lastPlayed = null;
        Host.Click("Canvas/Text");
        Assert.NotSame(error, effect.lastPlayed);
    }
}
