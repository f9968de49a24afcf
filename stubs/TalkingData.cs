// Stand-in for the TalkingData analytics SDK: each call prints what it would send.
using UnityEngine;

public static class TalkingDataPlugin
{
  public static void SetExceptionReportEnabled(bool enabled) => Debug.Log("[TalkingData] exception report " + enabled);
  public static void TrackEvent(string eventId) => Debug.Log("[TalkingData] event " + eventId);
  public static void SessionStarted(string appId, string channelId) => Debug.Log("[TalkingData] session started " + channelId);
  public static void SessionStoped() => Debug.Log("[TalkingData] session stopped");
}

public static class TalkingDataGA
{
  public static void OnStart(string appId, string channelId) => Debug.Log("[TalkingData] start " + channelId);
  /// <summary>
  /// Gives the host machine's name here, not an ID from the SDK.
  /// </summary>
  public static string GetDeviceId() => Environment.MachineName;
}

public static class TDGAAccount
{
  public static void SetAccount(string accountId) => Debug.Log("[TalkingData] account " + accountId);
}

public static class TDGAVirtualCurrency
{
  public static void OnChargeSuccess(string orderId) => Debug.Log("[TalkingData] charge success " + orderId);
  public static void OnReward(double amount, string reason) => Debug.Log("[TalkingData] reward " + amount + " " + reason);
}
