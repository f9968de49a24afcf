/*
 * Shows GameData's coin count in coinText, once on Start and again on each UpdateCoinDisplay call.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonScreen : MonoBehaviour
{
  public static CommonScreen instance;

  public Text coinText;

  void Awake()
  {
    instance = this;
  }

  void Start()
  {
    UpdateCoinDisplay();
  }

  public void UpdateCoinDisplay()
  {
    coinText.text = GameData.Data.Coins.ToString();
  }
}
