/// <summary>
/// One vehicle's product ID and display name, and its special and premium flags.
/// </summary>
[System.Serializable]
public class VehicleInfo
{
  public string productID;
  public string vehicleName;
  public bool special;
  public bool premium;

  public string getVehicleName()
  {
    return vehicleName;
  }
}
