/*
 * Applies purchase results: a purchased product is added to GameData, which is then saved, and a
 * pack new to ChannelManager's channel data is added there and that data saved; a failure is only
 * logged.
 */
using UnityEngine;

public class StoreManager : MonoBehaviour
{
  public static StoreManager instance;

  void Awake()
  {
    instance = this;
  }

  // code: "productId,state[,…]"; state 1 is purchased, 2 failed.
  public void TransactionUpdate(string code)
  {
    string[] parts = code.Split(',');
    string productId = parts[0];
    // For example, pack.novice,1 splits into pack.novice and 1; a code with no comma throws
    // IndexOutOfRangeException.
    if (parts[1] == "1")
    {
      GameData.ApplyNonConsumable(productId);
      ChannelData channelData = ChannelManager.Instance.ChannelData;
      if (productId.StartsWith("pack.") && !channelData.PurchasedPack.Contains(productId))
      {
        channelData.PurchasedPack.Add(productId);
        ChannelManager.Instance.SaveChannelData();
      }
      GameData.Save();
      Debug.Log("Purchase delivered: " + productId);
    }
    else if (parts[1] == "2")
    {
      Debug.Log("Purchase failed: " + productId);
    }
  }
}
