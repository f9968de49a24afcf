/// <summary>
/// Shared values for reward interstitials and bonus ads, starting at false and zero.
/// </summary>
public static class RemoteSettingManager
{
  public static bool IsShowRewardInterstitial;
  public static int BonusAdLimit;
  public static int BonusAdReward;
}
