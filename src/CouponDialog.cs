/*
 * Input dialog for redeem codes, reachable as a singleton through Instance. Confirm passes the
 * typed text to ChannelManager.Redeem, which reports the outcome through CouponResultDialog. Show
 * and Dismiss pair an _isShowing guard with an animator "Closed" flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class CouponDialog : MonoBehaviour
{
  private static CouponDialog _instance;

  private Animator animator;
  private int animId_closed;
  private bool closing;

  public static CouponDialog Instance
  {
    get
    {
      return _instance;
    }
  }

  private bool _isShowing;

  public Text InputCode;

  void Awake()
  {

    _instance = this;

    animator = GetComponent<Animator>();
    animId_closed = Animator.StringToHash("Closed");

  }

  void OnDestroy()
  {
    _instance = null;
  }

  public void OnButtonConfirmClicked()
  {
    ChannelManager.Instance.Redeem(InputCode.text);
  }

  public void OnButtonCancelClicked()
  {
    Dismiss();
  }

  public void Show()
  {
    // Repeated Show calls are ignored until DisableSelf resets _isShowing.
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
    // The input is cleared so the next Show starts empty.
    InputCode.text = string.Empty;
    gameObject.SetActive(false);
  }

  public void Dismiss()
  {
    closing = true;
    // With an animator controller, only the Closed flag is set here, so the object stays active
    // and _isShowing stays true. Without a controller, the dialog closes at once.
    if (animator != null && animator.runtimeAnimatorController != null)
    {
      animator.SetBool(animId_closed, true);
    }
    else
    {
      DisableSelf();
    }
  }
  

  private void FakeCallback(string code)
  {
    StoreManager.instance.TransactionUpdate(code + "," + 1 + "," + 0);
    Dismiss();
    if (!code.Contains("gold,"))
    {
      GameData.ApplyNonConsumable(code);
      Dismiss();
      int index = VehicleInfoSet.instance.GetIndex(code);
      string vehicleName = VehicleInfoSet.instance.data[index].getVehicleName();
      CouponResultDialog.Instance.SetCallbackText("获得" + vehicleName);
      CouponResultDialog.Instance.Show();
    }
    else
    {
      int coins = int.Parse(code.Split(new char[] { ',' })[1]);
      GameData.AddPresentCoins(coins);
      CommonScreen.instance.UpdateCoinDisplay();
      CouponResultDialog.Instance.SetCallbackText("金币 * " + coins);
      CouponResultDialog.Instance.Show();
    }

  }

}
