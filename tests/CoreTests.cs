// What runs without a scene: the event centre and the purse.
using System;
using Xunit;

public class CoreTests : GameTest
{
    [Fact]
    public void EventCenterHandsBroadcastsToListenersOfItsType()
    {
        var ev = (EventType)101;
        string got = null;
        CallBack<string, int> listener = (s, n) => got = s + n;
        EventCenter.AddListener(ev, listener);
        EventCenter.Broadcast(ev, "a", 1);
        Assert.Equal("a1", got);

        // Once ev has a listener taking (string, int), adding a listener with another signature or
        // broadcasting other argument types throws, so each event code stays tied to one
        // signature.
        Assert.Throws<Exception>(() => EventCenter.AddListener<int>(ev, n => { }));
        Assert.Throws<Exception>(() => EventCenter.Broadcast(ev, 5));

        EventCenter.RemoveListener(ev, listener);
        // After removal the broadcast reaches nobody, so got keeps "a1".
        EventCenter.Broadcast(ev, "b", 2);
        Assert.Equal("a1", got);
    }

    [Fact]
    public void PurseAddsUsesAndRefusesWhenShort()
    {
        var player = NewSave();
        Assert.False(player.DeductMoney(1));
        Assert.False(player.DeductJewel(1));
        player.AddMoney(100);
        // Props 36 and 58 are currencies: 36 adds to money (100 + 20 = 120) and 58 counts as
        // jewels (5).
        player.AddProp(36, 20);
        player.AddProp(58, 5);
        Assert.Equal(120, player.GetMoney());
        Assert.Equal(5, player.GetJewel());

        // A deduction above the balance returns false and takes nothing: 121 against 120 leaves
        // 120.
        Assert.False(player.DeductMoney(121));
        Assert.Equal(120, player.GetMoney());
        Assert.True(player.DeductMoney(20));
        Assert.Equal(100, player.GetMoney());
        Assert.False(player.DeductJewel(6));
        Assert.Equal(5, player.GetJewel());

        // Spending all 5 of prop 58 removes its entry, so no zero-count object is left and jewels
        // read 0.
        player.UseProp(58, 5);
        Assert.Null(player.GetPropObject(58));
        Assert.Equal(0, player.GetJewel());

        player.AddJewel(2);
        player.Save();
        SaveDate.Instence.LoadDate();
        Assert.Equal(2, PlayerBase.Instance.GetJewel());
    }
}
