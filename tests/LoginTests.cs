// The start: the login, the story CG, the loading scene, and the click error sound.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests : GameTest
{

    [Fact]
    public void NewPlayerLoadsThenStartOpensTheStory()
    {
        Host.Run("00_Login");
        Host.Tick();
        Assert.True(File.Exists(Path.Combine(dataDir, "PlayerSave")));
        Assert.Empty(PlayerBase.Instance.cardBases);

        Host.Wait(0.5f);
        float early = Host.Find("Canvas/Slider/Slider_realy").GetComponent<Slider>().value;
        Assert.True(early > 0 && early < 1);
        Assert.Equal(TextAt("Canvas/Slider/Text_2"), TextAt("Canvas/Slider/Slider_copy/Text_1"));
        Assert.False(Host.Find("Canvas/Text").activeSelf);

        Host.Wait(10);
        Assert.False(Host.Find("Canvas/Slider").activeSelf);
        Assert.True(Host.Find("Canvas/Text").activeSelf);
        Assert.True(int.Parse(TextAt("Canvas/Slider/Text_2").TrimEnd('%')) >= 90);

        Host.Click("Canvas/Text");
        Host.Tick(3);
        Assert.Equal("101YuYan", Engine.ActiveScene);
    }

    [Fact]
    public void ReturningPlayerIsLoadedAndTheTipMovesOnAndWraps()
    {
        var saved = new PlayerBase { cardBases = new System.Collections.Generic.List<CardBase>(), temp_props = new System.Collections.Generic.List<Prop>() };
        saved.cardBases.Add(new CardBase { id = 2, level = 3 });
        saved.temp_props.Add(new Prop { id = 36, count = 500 });
        saved.ShowText_id_tip = ReadDate.Instance.TipBases.simple_tip.Count - 1;
        SaveDate.Instence.fileName = "/PlayerSave";
        SaveDate.Instence.SavePlayerDate(saved);

        Host.Run("00_Login");
        Host.Tick();
        Assert.Equal(2, PlayerBase.Instance.cardBases[0].id);
        Assert.Equal(3, PlayerBase.Instance.cardBases[0].level);
        Assert.Equal(500, PlayerBase.Instance.GetMoney());
        Assert.Equal(0, PlayerBase.Instance.ShowText_id_tip);

        PlayerBase.Instance.Save();
        Engine.LoadNow("00_Login");
        Host.Tick();
        Assert.Equal(1, PlayerBase.Instance.ShowText_id_tip);
    }

    [Fact]
    public void RestartAsksThenCancelsOrStartsAFreshSave()
    {
        Host.Run("00_Login");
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
        Host.Click("Canvas/Hint/affirm");
        Host.Tick();
        Assert.Equal("00_Login", Engine.ActiveScene);
        Assert.False(Host.Find("Canvas/Text").activeSelf);
        Assert.Equal(0, PlayerBase.Instance.GetMoney());
    }

    [Fact]
    public void SkippingTheStoryLoadsStageOneThroughLoading()
    {
        NewSave();
        Host.Run("101YuYan");
        Host.Click("Canvas/Skip");
        Assert.Equal("100Loading", Engine.ActiveScene);
        Assert.Equal("03_Fight", ReadDate.Instance.sceneName);
        Assert.Equal(1, ReadDate.Instance.dungeonBase.id);
    }

    [Fact]
    public void LoadingShowsProgressThenOpensTheNamedScene()
    {
        NewSave();
        ReadDate.Instance.sceneName = "101YuYan";
        Host.Run("100Loading");
        Host.Tick(2);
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
        Assert.Same(error, effect.lastPlayed);

        effect.lastPlayed = null;
        Host.Click("Canvas/Text");
        Assert.NotSame(error, effect.lastPlayed);
    }
}
