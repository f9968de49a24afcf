/*
 * Holds the costume list set in the scene; GetIndex gives a product's position, or -1.
 */
using UnityEngine;

public class CostumeInfoSet : MonoBehaviour
{
  public static CostumeInfoSet instance;

  public CostumeItemInfo[] data;

  void Awake()
  {
    instance = this;
  }

  public int GetIndex(string productId)
  {
    return System.Array.FindIndex(data, c => c.productID == productId);
  }
}
