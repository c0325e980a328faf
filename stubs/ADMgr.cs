// Stand-in for the ad service (Pangle): an ad is ready at once — reported on the next frame, after the request
// has returned, as the SDK's callback comes — and "shown" by a log line, a reward ad then reported as played
// through; the reward is the game's own callback.
using UnityEngine;

public class ADMgr : MonoBehaviour
{
    public void LoadRewardAd()
    {
        Invoke("RewardReady", 0);
    }

    public void LoadFullScreenVideoAd()
    {
        Invoke("FullScreenReady", 0);
    }

    void RewardReady()
    {
        GetComponent<ADController>().RewardVideoCached();
    }

    void FullScreenReady()
    {
        GetComponent<ADController>().FullVideoCached();
    }

    public void ShowRewardAd()
    {
        Debug.Log("广告：激励视频已播放");
        GetComponent<ADController>().RewardVerify();
    }

    public void ShowFullScreenVideoAd()
    {
        Debug.Log("广告：全屏视频已播放");
    }
}
