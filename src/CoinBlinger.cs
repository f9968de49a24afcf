/*
 * Shows the one Bling label at a canvas-local point reading "+amount", then refreshes the coin
 * display; Awake sets the shared instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinBlinger : MonoBehaviour
{
  public static CoinBlinger instance;

  public RectTransform canvasRect;
  public Text bling;

  void Awake()
  {
    instance = this;
  }

  public void SpawnBling(Vector3 localPoint, int amount)
  {
    bling.transform.localPosition = localPoint;
    bling.text = "+" + amount;
    bling.gameObject.SetActive(true);
    CommonScreen.instance.UpdateCoinDisplay();
  }
}
