// Stand-in for the Chartboost Unity SDK (ChartboostSDK.Chartboost, CBLocation, CBImpressionError; the other enums are in
// src/ChartboostSDK): initialized unless a test says not (then caching and showing do nothing), but no ad ever loads, so caching
// or showing a rewarded video raises didFailToLoadRewardedVideo.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBImpressionError { NoAdFound }

	public sealed class CBLocation
	{
		public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public class Chartboost : MonoBehaviour
	{
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo, didCloseRewardedVideo, didClickRewardedVideo, didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		public static void setAutoCacheAds(bool autoCacheAds) {}
		public static bool StandInInitialized = true;
		public static bool isInitialized() { return StandInInitialized; }
		public static bool hasRewardedVideo(CBLocation location) { return false; }
		public static void cacheRewardedVideo(CBLocation location) { NoAd(location); }
		public static void showRewardedVideo(CBLocation location) { NoAd(location); }

		static void NoAd(CBLocation location)
		{
			if (StandInInitialized && didFailToLoadRewardedVideo != null) didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
		}
	}
}
