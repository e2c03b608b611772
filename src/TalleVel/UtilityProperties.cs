/*
 * Holds static ad identifiers and ad zone names for Android and iPhone, grouped by two ad
 * providers and by ad format, rewarded video and interstitial.
 */
using UnityEngine;

namespace TalleVel
{
    public class UtilityProperties
    {
        static public string UNITY_AD_ID_ANDROID = "YOUR_UNITY_ADS_ANDROID_GAME_ID";
        static public string UNITY_AD_ID_IPHONE = "YOUR_UNITY_ADS_IOS_GAME_ID";
        /// <summary>
        /// Zone names for rewarded video, the same on both platforms.
        /// </summary>
        static public string UNITY_AD_ZONE_ID_ANDROID = "rewardedVideo";
        static public string UNITY_AD_ZONE_ID_IPHONE = "rewardedVideo";

        static public string ADMOB_AD_ID_ANDROID_REWARD_VIDEO = "YOUR_ADMOB_ANDROID_REWARDED_AD_UNIT_ID";
        static public string ADMOB_AD_ID_IPHONE_REWARD_VIDEO = "";
        static public string ADMOB_AD_ID_ANDROID_INTERESTIAL = "YOUR_ADMOB_ANDROID_INTERSTITIAL_AD_UNIT_ID";
        static public string ADMOB_AD_ID_IPHONE_INTERESTIAL = "";
    }
}
