// Stand-in for the channels' payment and redeem SDK (APSDKPub), a billing service that is not rebuilt here.
// pay answers unpaid; redeemCode looks codes up in RedeemCodes.json, the issued codes, as the publisher's server would.
using System.Text.Json;
using UnityEngine;

namespace APSDKPub
{
  public static class APPub
  {
    // Only a test's own call may set this: nothing in the game, the example or a setting does.
    public static bool Paid;

    public static event Action<string, string, int, string> PayFailed;
    public static event Action<string, string> PaySuccess;
    public static event Action<string, string, Dictionary<string, object>> RedeemSuccess;
    public static event Action<string, int, string> RedeemFailed;

    // Starts the SDK afresh: listeners of an earlier start are dropped.
    public static void init(string appId, string channelKey)
    {
      PayFailed = null;
      PaySuccess = null;
      RedeemSuccess = null;
      RedeemFailed = null;
      Debug.Log("[APPub] init " + appId + " channel " + channelKey);
    }

    public static void pay(string extInfo, string iapId)
    {
      string orderId = extInfo.Split(',')[0];
      Debug.Log("[APPub] pay order " + orderId + " iap " + iapId + (Paid ? ": paid" : ": not paid"));
      if (Paid)
        PaySuccess?.Invoke(orderId, iapId);
      else
        PayFailed?.Invoke(orderId, iapId, 1, "not paid");
    }

    public static void redeemCode(string code)
    {
      using var codes = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "RedeemCodes.json")));
      if (codes.RootElement.TryGetProperty(code, out var reward))
      {
        string raw = reward.GetRawText();
        RedeemSuccess?.Invoke(code, raw, (Dictionary<string, object>)MiniJSON.Json.Deserialize(raw));
      }
      else
        RedeemFailed?.Invoke(code, 404, "invalid code");
    }

    public static void exitGame()
    {
      Debug.Log("[APPub] exit confirmed");
      Application.Quit();
    }
  }
}
