/// <summary>
/// One costume: its product ID and which driver wears it.
/// </summary>
[System.Serializable]
public class CostumeItemInfo
{
  public string productID;
  // 0: Phill, 1: Anita
  public int driver;
}
