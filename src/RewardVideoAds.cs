using UnityEngine;
/// <summary>
/// Base class to all the Reward Video Ads
/// </summary>
public class RewardVideoAds : Ads {

    /// <summary>
    /// The defaults do nothing and report not ready. A network subclass must override them to serve
    /// ads.
    /// </summary>
    public virtual void Start()
    {
    }

    public virtual void RequestRewardVideo()
    {
    }

    public virtual void ShowRewardAd()
    {
    }

    public virtual bool IsRewardVideoReady()
    {
        return false;
    }

    /// <summary>
    /// Callback is invoked when the user dismisses the Reward Video Ad
    /// Use this callback to Request a new Reward Video when you detect the old one has been dismissed
    /// </summary>
    public void OnRewardVideoClosed()
    {
        RequestRewardVideo();
    }

    /// <summary>
    /// Callback is invoked when the user gets the reward from the Reward Video Ad
    /// Requests a new Reward Video and shows the resume screen with the game paused
    /// </summary>
    public void OnRewardVideoComplete()
    {
        RequestRewardVideo();
        MenuManager.ShowResumeScreen();
        // Pauses the game once the resume screen is up. Nothing in this class restores timeScale.
        Time.timeScale = 0;
    }

    public override string ToString()
    {
        return "RewardVideoAds";
    }
}
