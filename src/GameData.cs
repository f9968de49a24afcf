/*
 * Keeps the player's coins and owned product IDs in memory as Data, and as JSON in GameData.dat
 * under persistentDataPath. Load swaps in the file's record, or a fresh one when the file is
 * absent; changes stay in memory until Save.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class GameData
{
  [System.Serializable]
  public class PlayerData
  {
    public int Coins;
    public List<string> Products = new List<string>();
  }

  public static PlayerData Data = new PlayerData();

  private static string FilePath
  {
    get { return Path.Combine(Application.persistentDataPath, "GameData.dat"); }
  }

  public static void Load()
  {
    Data = File.Exists(FilePath) ? JsonUtility.FromJson<PlayerData>(File.ReadAllText(FilePath)) : new PlayerData();
  }

  public static void Save()
  {
    File.WriteAllText(FilePath, JsonUtility.ToJson(Data));
  }

  public static void AddCoinsByAd(int coins)
  {
    Data.Coins += coins;
  }

  public static void AddPresentCoins(int coins)
  {
    Data.Coins += coins;
  }

  public static void ApplyNonConsumable(string productId)
  {
    if (!Data.Products.Contains(productId))
    {
      Data.Products.Add(productId);
    }
  }
}
