/*
 * Holds the vehicle list set in the scene; GetIndex gives a product's position, or -1.
 */
using UnityEngine;

public class VehicleInfoSet : MonoBehaviour
{
  public static VehicleInfoSet instance;

  public VehicleInfo[] data;

  void Awake()
  {
    instance = this;
  }

  public int GetIndex(string productId)
  {
    return System.Array.FindIndex(data, v => v.productID == productId);
  }
}
