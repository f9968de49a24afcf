/*
 * A quit confirmation that hides itself on Awake; Show opens it, confirm asks ChannelManager to
 * quit, and cancel hides it again. Instance is null once it is destroyed.
 */
using UnityEngine;

public class QuitGameDialog : MonoBehaviour
{
  private static QuitGameDialog _instance;

  public static QuitGameDialog Instance
  {
    get
    {
      return _instance;
    }
  }

  void Awake()
  {
    _instance = this;

    gameObject.SetActive(false);
  }

  void OnDestroy()
  {
    _instance = null;
  }

  public void Show()
  {
    gameObject.SetActive(true);
  }

  public void OnButtonConfirmClicked()
  {
    ChannelManager.Instance.QuitGame();
  }

  public void OnButtonCancelClicked()
  {
    gameObject.SetActive(false);
  }
}
