/*
 * Button handler that opens the assigned redeem-code dialog.
 */
using UnityEngine;

public class CouponButton : MonoBehaviour
{
  public CouponDialog CouponDialog;

  public void OnButtonClicked()
  {
    CouponDialog.Show();
  }
}
