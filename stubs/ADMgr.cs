// Stand-in for the ad service (Pangle): an ad is ready at once and "shown" by a log line; the reward is the game's own callback.
using UnityEngine;

public class ADMgr : MonoBehaviour
{
    public void LoadRewardAd()
    {
        GetComponent<ADController>().RewardVideoCached();
    }

    public void LoadFullScreenVideoAd()
    {
        GetComponent<ADController>().FullVideoCached();
    }

    public void ShowRewardAd()
    {
        Debug.Log("广告：激励视频已播放");
    }

    public void ShowFullScreenVideoAd()
    {
        Debug.Log("广告：全屏视频已播放");
    }
}
