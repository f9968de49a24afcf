/*
 * One row in the pack list. Init sets the icon and label and makes the button open vehicle
 * selection for that pack id.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChannelPackageItem : MonoBehaviour
{
  public Text Text;

  public Image Icon;

  public Button Button;

  public void Init(Sprite icon, string text, string name)
  {

    Icon.sprite = icon;
    Text.text = text;
  
    // Each Init call adds another listener. The lambda captures name, so each row keeps its own
    // pack id.
    Button.onClick.AddListener(() => { OnButtonClicked(name); });
  }

  private void OnButtonClicked(string name)
  {
    ChannelManager.Instance.CurrentPackId = name;
    GameManager.instance.LoadVehicleSelectionScene(true, false);
  }
}
