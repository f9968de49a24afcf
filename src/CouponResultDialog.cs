/*
 * Singleton dialog that shows redeem outcomes. Callers set the message with SetCallbackText and
 * then call Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class CouponResultDialog : MonoBehaviour
{
  private static CouponResultDialog _instance;

  public Text CallbackText;

  private Animator animator;
  private int animId_closed;
  private bool closing;

  public static CouponResultDialog Instance
  {
    get
    {
      return _instance;
    }
  }

  private bool _isShowing;
  public GameObject dialog;
  public GameObject dimmer;

  void Awake()
  {
    _instance = this;

    // The dialog hides itself on wake, so the instance is registered but invisible until Show.
    // This only works if the object starts active, because Unity runs Awake only on active
    // objects.
    gameObject.SetActive(false);

    animator = GetComponent<Animator>();
    animId_closed = Animator.StringToHash("Closed");
  }

  void OnDestroy()
  {
    _instance = null;
  }

  public void OnButtonCancelClicked()
  {
    Dismiss();
  }

  public void SetCallbackText(string info)
  {
    CallbackText.text = info;
  }

  public void Show()
  {
    // Show is ignored while the dialog is already showing, but an earlier SetCallbackText call
    // still updates the visible text.
    if (_isShowing)
    {
      return;
    }

    gameObject.SetActive(true);
    _isShowing = true;
    if (animator != null)
    {
      animator.SetBool(animId_closed, false);
    }
  }

  private void DisableSelf()
  {
    _isShowing = false;
    gameObject.SetActive(false);
  }

  public void Dismiss()
  {
    closing = true;
    // With an animator controller, only the Closed flag is set here. Without one, the dialog
    // closes at once.
    if (animator != null && animator.runtimeAnimatorController != null)
    {
      animator.SetBool(animId_closed, true);
    }
    else
    {
      DisableSelf();
    }
  }
}
