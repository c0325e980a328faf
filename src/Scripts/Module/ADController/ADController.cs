/*
 * Lets only one ad load run at a time. Each load call checks connectivity and the busy flag,
 * starts a ten-second timer coroutine that clears the flag, and asks the sibling ADMgr to load.
 * The cached callbacks clear the flag and show the ad. The reward verify callback fires the stored
 * reward action once and drops it. The error callback clears the flag after a half-second delay
 * and shows a tip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ADController : MonoBehaviour {
    /// <summary>
    /// True while a load is pending; cleared by a cached callback, the error path or the timeout.
    /// </summary>
    private bool isStarLoadAd = false;
    private ADMgr adMgr;

    CallBack callBack_reward;

    void Start () {
        adMgr = GetComponent<ADMgr>();
    }

    /// <summary>
    /// 加载全屏广告
    /// </summary>
    public void LoadFullScreenAd()
    {
        isStarLoadAd = false;
        if (!GetNetWork())
        {
            TipsMgr.Instance.SendErrorMes("当前设备无网络连接，请检查网络");
            return;
        }
        if (GetIsLoading()) return;
        // Restarting by name resets the ten-second window, so an earlier timer cannot clear this
        // new load's flag early.
        StopCoroutine("isLoadAdTime");
        StartCoroutine("isLoadAdTime");
        isStarLoadAd = true;
        adMgr.LoadFullScreenVideoAd();
    }

    /// <summary>
    /// 全屏广告加载成功
    /// </summary>
    public void FullVideoCached()
    {
        isStarLoadAd = false;
        adMgr.ShowFullScreenVideoAd();
    }



    /// <summary>
    /// 加载激励式广告
    /// </summary>
    public void LoadRewardAd(CallBack callBack_reward)
    {
        isStarLoadAd = false;
        if (!GetNetWork())
        {
            TipsMgr.Instance.SendErrorMes("当前设备无网络连接，请检查网络");
            return;
        }
        if (GetIsLoading()) return;
        // Stored only after the checks pass, so a rejected request keeps any earlier callback.
        this.callBack_reward = callBack_reward;
        StopCoroutine("isLoadAdTime");
        StartCoroutine("isLoadAdTime");
        adMgr.LoadRewardAd();
        isStarLoadAd = true;
    }

    /// <summary>
    /// 广告加载成功回调
    /// </summary>
    public void RewardVideoCached()
    {
        isStarLoadAd = false;
        adMgr.ShowRewardAd();
    }

    /// <summary>
    /// 激励广告播放完成回调 发放奖励
    /// </summary>
    public void RewardVerify()
    {
        callBack_reward?.Invoke();
        // Cleared so a repeated verify does not grant the reward twice.
        callBack_reward = null;
    }

    /// <summary>
    /// 广告加载失败回调
    /// </summary>
    public void VideoError()
    {
        StopCoroutine("VideoErrorShow");
        StartCoroutine("VideoErrorShow");
    }
    IEnumerator VideoErrorShow()
    {
        yield return new WaitForSeconds(0.5f);
        TipsMgr.Instance.SendErrorMes("广告加载失败");
        isStarLoadAd = false;
    }
    /// <summary>
    /// 判断是不是10s还没返回
    /// 即为广告加载失败
    /// </summary>
    /// <returns></returns>
    IEnumerator isLoadAdTime()
    {
        yield return new WaitForSeconds(10);
        isStarLoadAd = false;
    }
    /// <summary>
    /// 判断有没有网络
    /// </summary>
    /// <returns></returns>
    public bool GetNetWork()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) return false;
        return true;
    }


    /// <summary>
    /// 判断是否正在加载广告
    /// </summary>
    /// <returns></returns>
    public bool GetIsLoading()
    {
        if (isStarLoadAd)
        {
            TipsMgr.Instance.SendErrorMes("正在加载广告中");
            return true;
        }
        return false;
    }
}
