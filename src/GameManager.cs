using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
  public static GameManager instance;

  // Kept for the vehicle-selection scene, which reads them when it opens.
  public bool showPack;
  public bool fromGarage;

  void Awake()
  {
    instance = this;
    GameData.Load();
  }

  public void LoadVehicleSelectionScene(bool showPack, bool fromGarage)
  {
    this.showPack = showPack;
    this.fromGarage = fromGarage;
    SceneManager.LoadScene("VehicleSelection");
  }
}
