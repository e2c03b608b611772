/*
 * Connects Unity Ads to the RewardVideoAds base. Start initializes the SDK with the iPhone ids, or
 * the Android ids on every other platform, and keeps the matching placement. The readiness check
 * and ShowRewardAd then both use that placement, and the show result is turned into the base's
 * complete or closed callback.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using TalleVel;

/// <summary>
/// Reward videos served by Unity Ads, with the game id for the platform.
/// </summary>
public class UnityRewardVideoAds : RewardVideoAds
{
    string placementId;

    public override void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Advertisement.Initialize(UtilityProperties.UNITY_AD_ID_IPHONE);
            placementId = UtilityProperties.UNITY_AD_ZONE_ID_IPHONE;
        }
        else
        {
            Advertisement.Initialize(UtilityProperties.UNITY_AD_ID_ANDROID);
            placementId = UtilityProperties.UNITY_AD_ZONE_ID_ANDROID;
        }
    }

    public override bool IsRewardVideoReady()
    {
        return Advertisement.IsReady(placementId);
    }

    public override void ShowRewardAd()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show(placementId, options);
    }

    void HandleShowResult(ShowResult result)
    {
        // Only a fully watched video earns the reward; skipped and failed shows both go to the
        // closed callback.
        if (result == ShowResult.Finished)
        {
            OnRewardVideoComplete();
        }
        else
        {
            OnRewardVideoClosed();
        }
    }
}
