// Stand-in for the Android side (com.unity3d.player): the device, the game's activity and its ad network.
// What the person at the device does with a shown ad is a call on the activity: ClickAd, CloseAd, FinishVideo, SkipVideo.
using KATrackingAD;
using UnityEngine;

namespace com.unity3d.player
{
  public static class UnityPlayer
  {
    public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

    /// <summary>
    /// This stub delivers the message at once, on the calling thread; on Android, UnitySendMessage
    /// queues it for Unity's main thread.
    /// </summary>
    public static void UnitySendMessage(string gameObjectName, string methodName, string message) =>
      GameObject.Find(gameObjectName)?.SendMessage(methodName, message);
  }

  public class UnityPlayerActivity
  {
    bool interstitialLoaded, nativeAdLoaded;
    string shown;

    public UnityPlayerActivity()
    {
      requestAd();
      initNativeAd();
    }

    public void requestAd()
    {
      interstitialLoaded = true;
      KATracking.interstitialADLoadSuccess?.Invoke("interstitial");
    }

    public bool isIntersitialAvailable() => interstitialLoaded;
    public bool isRewardVideoADAvailable() => true;

    public void showInterstitial()
    {
      if (!interstitialLoaded)
        return;
      interstitialLoaded = false;
      shown = "interstitial";
      Debug.Log("[device] interstitial ad shown");
      KATracking.interstitialADPresent?.Invoke("interstitial");
      UnityPlayer.UnitySendMessage("ChannelManager", "AdPresent", "interstitial");
    }

    public void showRewardVideo()
    {
      shown = "video";
      Debug.Log("[device] reward video shown");
      KATracking.rewardVideoADPresentSuccess?.Invoke();
    }

    public void showInterstitialRewardInfo() => Debug.Log("[device] toast: tap the ad to get the coins");
    public void initNativeAd() => nativeAdLoaded = true;

    public void showNativeAd()
    {
      if (!nativeAdLoaded)
        return;
      nativeAdLoaded = false;
      string icon = new Uri(Path.Combine(AppContext.BaseDirectory, "blank.png")).AbsoluteUri;
      UnityPlayer.UnitySendMessage("ChannelManager", "ShowNativeAd", icon + "#A native ad's description#Open");
    }

    public void OnNativeAdClicked() => Debug.Log("[device] native ad clicked: its page opens");

    public void ClickAd()
    {
      Debug.Log("[device] the person taps the ad");
      if (shown == "interstitial")
        KATracking.interstitialADClick?.Invoke("interstitial");
    }

    public void CloseAd()
    {
      Debug.Log("[device] the person closes the ad");
      if (shown == "interstitial")
        KATracking.interstitialADDismiss?.Invoke("interstitial");
      shown = null;
    }

    public void FinishVideo()
    {
      Debug.Log("[device] the person watches the video to its end");
      if (shown == "video")
        KATracking.rewardVideoADPresentComplete?.Invoke();
      shown = null;
    }

    public void SkipVideo()
    {
      Debug.Log("[device] the person skips the video");
      if (shown == "video")
        KATracking.rewardVideoADPresentSkip?.Invoke();
      shown = null;
    }
  }
}
