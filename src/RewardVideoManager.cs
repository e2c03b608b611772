using UnityEngine;

/// <summary>
/// Reward Video Manager controls the flow of showing Reward Video ads.
/// It has multiple Reward Video Ad networks which is responsible for their control of requesting, showing, callback and destroy.
/// </summary>
public class RewardVideoManager : MonoBehaviour {

    public RewardVideoAds[] rewardAds;

    public bool IsRewardVideoReady()
    {
        // Returns true if any network is ready. An empty array gives false.
        foreach (RewardVideoAds rewardAd in rewardAds)
        {
            if (rewardAd.IsRewardVideoReady())
            {
                return true;
            }
        }
        return false;
    }

    public void ShowRewardVideo()
    {
        // The first ready network in array order is shown, so array order sets priority. If none
        // is ready, nothing happens.
        foreach (RewardVideoAds rewardAd in rewardAds)
        {
            if (rewardAd.IsRewardVideoReady())
            {
                rewardAd.ShowRewardAd();
                AnalyticsScript.SendEvent("RewardAds", "IsReady", rewardAd.ToString());
                return;
            }
        }
    }
}
