// Stand-in for the ad SDK's C# side (KATrackingAD): the events that the Android side raises.
namespace KATrackingAD
{
  public static class KATracking
  {
    public static Action<string> interstitialADLoadSuccess, interstitialADPresent, interstitialADClick, interstitialADDismiss;
    public static Action<string, string> interstitialADLoadFail;
    public static Action<string> rewardVideoADPresentFail;
    public static Action rewardVideoADPresentSuccess, rewardVideoADPresentComplete, rewardVideoADPresentSkip;
  }
}
