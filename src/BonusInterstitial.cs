/*
 * Shows a bonus-coin button that plays an interstitial ad and pays a remotely configured coin
 * reward. Start reads the saved watch count and registers CheckButtonAvailable with ChannelManager
 * so the channel side can re-check visibility. A click hides the button and installs three
 * one-shot callbacks on ChannelManager. When the ad is shown, the watch count is raised and saved.
 * When the ad is clicked, the coins are granted and the coin effect spawns. When the ad is
 * dismissed, the button is checked again. The button is visible only while an interstitial is
 * available, the remote switch is on and the watch count is below the remote limit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BonusInterstitial : MonoBehaviour
{
    private DateTime lastLoginTime;
    private int bonusWatched;

    public Text textInfo;

    /// <summary>
    ///     Initialize
    /// </summary>
    private void Start()
    {

        textInfo.text = "免费+" + RemoteSettingManager.BonusAdReward;

        // The count is saved under this key and this class only ever increments it, so once it
        // reaches BonusAdLimit the button stays hidden in later sessions too.
        bonusWatched = PlayerPrefs.GetInt("BonusAdAmount",0);

        CheckButtonAvailable();

        // This lets ChannelManager.OnCheckBonusInterstitialButton refresh the button. OnDestroy
        // clears it so the manager does not call back into a destroyed object.
        ChannelManager.Instance.checkBonusInterstitialButton = CheckButtonAvailable;

    }

    private static Action ff;

    private void OnDestroy()
    {
        if (ChannelManager.Instance)
            ChannelManager.Instance.checkBonusInterstitialButton = null;
    }

    public void OnButtonClicked()
    {
        ShowInterstitial();
    }

    private void ShowInterstitial()
    {
        // This runs from ChannelManager.OnInterstitialClicked, so coins are paid only when the ad
        // is clicked. If the ad is dismissed first, the dismiss handler drops this callback
        // unused.
        ChannelManager.Instance.interstitialCallBack = () =>
        {
            GameData.AddCoinsByAd(RemoteSettingManager.BonusAdReward);
            GameData.Save();
            CoinBlinger.instance.SpawnBling(
                CoinBlinger.instance.canvasRect.transform.InverseTransformPoint(this.transform.position),
                RemoteSettingManager.BonusAdReward);

            this.CheckButtonAvailable();

            TalkingDataPlugin.TrackEvent("main_coin_success");
        };

        ChannelManager.Instance.interstitialDismissCallBack = () =>
        {
            CheckButtonAvailable();
        };
        // The button is hidden before the ad starts. The reward or dismiss callback later decides
        // through CheckButtonAvailable whether it reappears.
        this.gameObject.SetActive(false);

        // This runs when the ad is presented, so an ad counts toward the limit even without a
        // click. For example, with BonusAdLimit 3 the button is gone after three presented ads.
        ChannelManager.Instance.interstitialShowCallback = () =>
        {
      
            ChannelManager.Instance.ShowInterstitialRewardInfo();
                TalkingDataPlugin.TrackEvent("main_coin_click");
            bonusWatched++;
            PlayerPrefs.SetInt("BonusAdAmount", bonusWatched);
        };

        ChannelManager.Instance.ShowInterstitial();
    }

    private void ShowRewardVideo()
    {
       ChannelManager.Instance.RewardVideoCallBack = () =>
         {
            GameData.AddCoinsByAd(100);
            GameData.Save();
            CoinBlinger.instance.SpawnBling(
                CoinBlinger.instance.canvasRect.transform.InverseTransformPoint(this.transform.position),
                100);

            this.CheckButtonAvailable();

            TalkingDataPlugin.TrackEvent("main_coin_success");
        };

        ChannelManager.Instance.RewardVideoShowCallback = () =>
        {
            TalkingDataPlugin.TrackEvent("main_coin_click");
            bonusWatched++;
            PlayerPrefs.SetInt("BonusAdAmount", bonusWatched);
                    
        };

        ChannelManager.Instance.RewardVideoCancelCallback = () =>
        {
            CheckButtonAvailable();
        };

        ChannelManager.Instance.ShowRewardVideo();
    }

    private void CheckButtonAvailable()
    {
        CheckInterstitial();
    }

    private void CheckRewardVideo()
    {
        this.gameObject.SetActive(ChannelManager.Instance.isRewardVideoADAvailable() && RemoteSettingManager.IsShowRewardInterstitial && bonusWatched < RemoteSettingManager.BonusAdLimit);
    }

    private void CheckInterstitial()
    {
       
        // All three conditions must hold. With BonusAdLimit 0 the button never shows.
        this.gameObject.SetActive(ChannelManager.Instance.IsInterstitialAvailable() && RemoteSettingManager.IsShowRewardInterstitial && bonusWatched < RemoteSettingManager.BonusAdLimit);
    }

}
