/*
 * Opens the platform share sheet through NativeShare, passing an empty file, subject, text, title
 * and target.
 */
using UnityEngine;

public class BtnShare : MonoBehaviour {

	public void ButtonShareClicked () {
        NativeShare share = new NativeShare();
        share.AddFile(string.Empty);
        share.SetSubject(string.Empty).SetText(string.Empty).SetTitle(string.Empty);
       share.SetTarget(string.Empty);
        share.Share();
    }

}
