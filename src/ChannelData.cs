/*
 * Serializable record of purchased pack ids that ChannelManager stores on disk as JSON.
 */
using System.Collections.Generic;
[System.Serializable]
public class ChannelData
{
  public List<string> PurchasedPack;

  public ChannelData()
  {
    PurchasedPack = new List<string>();
  }
}
