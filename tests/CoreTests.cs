// What runs without a scene: the event centre, the purse, the save's JSON, coroutines and buttons.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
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

        Assert.Throws<Exception>(() => EventCenter.AddListener<int>(ev, n => { }));
        Assert.Throws<Exception>(() => EventCenter.Broadcast(ev, 5));

        EventCenter.RemoveListener(ev, listener);
        EventCenter.Broadcast(ev, "b", 2);
        Assert.Equal("a1", got);
    }

    [Fact]
    public void PurseAddsUsesAndRefusesWhenShort()
    {
        var player = NewSave();
        player.AddProp(36, 100);
        player.AddProp(36, 20);
        player.AddProp(58, 5);
        Assert.Equal(120, player.GetMoney());
        Assert.Equal(5, player.GetJewel());

        Assert.False(player.DeductMoney(121));
        Assert.Equal(120, player.GetMoney());
        Assert.True(player.DeductMoney(20));
        Assert.Equal(100, player.GetMoney());
        Assert.False(player.DeductJewel(6));
        Assert.Equal(5, player.GetJewel());

        player.UseProp(58, 5);
        Assert.Null(player.GetPropObject(58));
        Assert.Equal(0, player.GetJewel());
    }

    [Fact]
    public void SaveJsonOfANewPlayerHoldsEmptyListsAndObjects()
    {
        var back = JsonUtility.FromJson<PlayerBase>(JsonUtility.ToJson(new PlayerBase()));
        Assert.Empty(back.cardBases);
        Assert.Empty(back.temp_props);
        Assert.Empty(back.offline_cards);
        Assert.NotNull(back.endlessBase);
        Assert.NotNull(back.card_tactical);
        Assert.Null(back.props);
        Assert.Equal(5, back.fuBenStars);
    }

    class Waiter : MonoBehaviour
    {
        public bool resumed;

        public IEnumerator WaitOneSecond()
        {
            yield return new WaitForSeconds(1);
            resumed = true;
        }
    }

    [Fact]
    public void CoroutineResumesAfterScaledGameTime()
    {
        var waiter = new GameObject("waiter").AddComponent<Waiter>();
        Time.timeScale = 2;
        waiter.StartCoroutine(waiter.WaitOneSecond());
        Host.Tick(13);
        Assert.False(waiter.resumed);
        Host.Tick(3);
        Assert.True(waiter.resumed);
    }

    [Fact]
    public void MyButtonRunsOnClickOnlyWhileActiveAndEnabled()
    {
        var go = new GameObject("button");
        var button = go.AddComponent<MyButton>();
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);

        Host.Click("button");
        Assert.Equal(1, clicks);

        button.enabled = false;
        Host.Click("button");
        go.SetActive(false);
        button.enabled = true;
        button.OnPointerClick(null);
        Assert.Equal(1, clicks);
    }
}
