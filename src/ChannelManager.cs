/*
 * Bridges Unity code to the Android activity and to the payment SDK. Awake publishes the single
 * instance, subscribes to ad events, loads purchased-pack data from disk and initialises the SDK
 * for the selected channel. Ad requests go out as Java method calls on the current activity.
 * Results come back through handlers that each run one stored Action and then clear it, so each ad
 * callback fires at most once per assignment. Payment and redeem results become StoreManager
 * transaction codes and analytics events. Start also fetches a remote JSON config that sets the
 * share switch and the bonus-ad settings.
 */
using APSDKPub;
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class ChannelManager : MonoBehaviour
{
    /// <summary>
    /// These are one-shot ad callbacks. The matching handler below invokes each one and then sets
    /// it to null, so callers must assign them again before every ad.
    /// </summary>
    public System.Action RewardVideoCallBack;
    public System.Action RewardVideoShowCallback;
    public System.Action RewardVideoCancelCallback;
    public System.Action interstitialCallBack;
    public System.Action interstitialDismissCallBack;
    public System.Action interstitialShowCallback;
    /// <summary>
    /// This callback is not cleared after use. BonusInterstitial sets and clears it itself.
    /// </summary>
    public System.Action checkBonusInterstitialButton;
    /// <summary>
    /// ChannelPackScreen sets this after opening its pop-up, so later visits to that screen do not
    /// open it again.
    /// </summary>
    public bool isPopUpShown = false;

    public static event Action<String> interstitialADLoadSuccess;
    public static event Action<String, String> interstitialADLoadFail;
    public static event Action<String> interstitialADPresent;
    public static event Action<String> interstitialADClick;
    public static event Action<String> interstitialADDismiss;


    string interstitialId = "YOUR_INTERSTITIAL_ID";
    const string AppId = "YOUR_APP_ID";

    const string Baidu = "YOUR_BAIDU_CHANNEL_KEY";
    const string Xiaomi = "YOUR_XIAOMI_CHANNEL_KEY";
    const string Vivo = "YOUR_VIVO_CHANNEL_KEY";
    const string Oppo = "YOUR_OPPO_CHANNEL_KEY";
    const string Pailedi = "YOUR_PAILEDI_CHANNEL_KEY";

    string splashId = "YOUR_SPLASH_ID";

    public String CurrentPackId;

    public string ShareConfigUrl = "https://img.publisher.example/assets/fl-android/ShareSwitch.json";

  /// <summary>
  /// This array is indexed by (int)SelectedChannel throughout, so each Channels value's integer
  /// must match its position here.
  /// </summary>
  public string[] ChannelKeys = new string[] { Baidu, Xiaomi, Vivo, Oppo, Pailedi };

  public bool IsShowRevive = true;

  public ChannelData ChannelData;

  public string[] ChannelNames;

  public Channels SelectedChannel;

  public bool IsSwitchOn = true;

  private string _productId;
  public string ProductId
  {
    get
    {
      return _productId;
    }
    set
    {
      _productId = value;
    }
  }

  private static ChannelManager _instance;

  public static ChannelManager Instance
  {
    get
    {
      return _instance;
    }
  }

  private string _currentProductId;
  private AndroidJavaClass androidJavaClass;
  private AndroidJavaObject androidJavaObject;
      

    void Awake()
  {
    // ChannelPackScreen.Awake reads Instance, so this assignment must run before that Awake.
    _instance = this;

    // Every Java call in this class targets the current Android activity, so these calls work only
    // in an Android player.
    androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");

    SetupCallbacks();
    LoadChannelData();

    // Init Channel Name
    Channels[] ChannelList = (Channels[])System.Enum.GetValues(typeof(Channels));
    ChannelNames = new string[ChannelList.Length];
    for (int i = 0; i < ChannelNames.Length; i++)
    {
      ChannelNames[i] = ChannelList[i].ToString().ToLower();
    }

    // Init reads SelectedChannel, which comes from serialized inspector data.
    Init();
  }

  void Start()
  {
        StartCoroutine(GetShareConfig());
        TalkingDataPlugin.SetExceptionReportEnabled(true);
        // The analytics session is tagged with the selected channel's key from ChannelKeys.
        TalkingDataGA.OnStart("YOUR_TALKINGDATA_GA_APP_ID", ChannelKeys[(int)SelectedChannel]);
        TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
    }

  IEnumerator GetShareConfig()
  {
    using UnityWebRequest www = UnityWebRequest.Get(ShareConfigUrl);
    yield return www.SendWebRequest();
    // On a network or HTTP error nothing changes: IsSwitchOn stays true and RemoteSettingManager
    // keeps whatever it already holds.
    if (www.isNetworkError || www.isHttpError)
      yield break;
    var dict = (Dictionary<string, object>)Json.Deserialize(www.downloadHandler.text);
    IsSwitchOn = int.Parse(dict["ShareSwitch"].ToString()) == 1;
    // Per-channel keys are the enum name plus a suffix. For example, a channel Foo reads
    // FooMainSwitch, FooMaincount and FooMainvalue, and a switch value of 1 means on. Values are
    // assigned in order, so a missing or non-numeric key stops the coroutine with the earlier
    // values already applied.
    RemoteSettingManager.IsShowRewardInterstitial = int.Parse(dict[SelectedChannel + "MainSwitch"].ToString()) == 1;
    RemoteSettingManager.BonusAdLimit = int.Parse(dict[SelectedChannel + "Maincount"].ToString());
    RemoteSettingManager.BonusAdReward = int.Parse(dict[SelectedChannel + "Mainvalue"].ToString());

  }

  private bool LoadChannelData()
  {
    // If the file is missing, a fresh empty record is written and false is returned. If it exists,
    // JSON that JsonUtility rejects with ArgumentException, or that yields null, is replaced by a
    // fresh record, and true is returned either way.
    string path = Path.Combine(Application.persistentDataPath, "ChannelData.dat");
    if (!File.Exists(path))
    {
      this.ChannelData = new ChannelData();

      File.WriteAllText(path, JsonUtility.ToJson(ChannelData));

      return false;
    }

    string playerData = File.ReadAllText(path);

    try
    {
      this.ChannelData = JsonUtility.FromJson<ChannelData>(playerData);
    }
    catch (ArgumentException)
    {
      this.ChannelData = null;
    }

    if (this.ChannelData == null)
    {
      this.ChannelData = new ChannelData();
    }

    return true;
  }

  public void SaveChannelData()
  {
    File.WriteAllText(Path.Combine(Application.persistentDataPath, "ChannelData.dat"), JsonUtility.ToJson(ChannelData));
  }

  public void Init()
  {
    // Awake calls Init once. Any extra call would subscribe another set of payment and redeem
    // handlers.
    APPub.init(AppId, ChannelKeys[(int)SelectedChannel]); //初始化
    APPub.PayFailed += OnPaymentFailed;
    APPub.PaySuccess += OnPaymentSuccess;
    APPub.RedeemSuccess += OnRedeemSuccess;
    APPub.RedeemFailed += OnRedeemFailed;
    }

  public void StartTransaction()
  {

  }

  public void Login()
  {
  }

  public void Pay(string productStr, string iapId)
  {
    // Range(int, int) excludes the upper bound, so the order number is 10000000 to 99999998. The
    // SDK receives it as "orderNum,iapId", for example "12345678,item1".
    int random = UnityEngine.Random.Range(10000000, 99999999);
    string orderNum = random.ToString();
        // The payment handlers report whichever product was passed to the latest Pay.
        _currentProductId = productStr;
        string extInfo = orderNum + "," + iapId;
        APPub.pay(extInfo, iapId);
  }

  public void OnLoginCallback(string s)
  {
   
  }

  private void OnPaymentSuccess(string orderId, string iapId)
  {
        // Success is reported to StoreManager as productId,1,0, for example pack.novice,1,0.
        // Failure is reported as productId,2.
        string code = _currentProductId + "," + 1 + ",0";
        StoreManager.instance.TransactionUpdate(code);
        TDGAVirtualCurrency.OnChargeSuccess(_currentProductId);
        // TD Logging For iconic cars and packs purchasing
        if (_currentProductId.Equals("pack.novice"))
        {
            TalkingDataPlugin.TrackEvent("newbie_nuy");
        }
        else if (_currentProductId.Equals("pack.weiyaji"))
        {
            TalkingDataPlugin.TrackEvent("newyear_gift_buy");
        }
        else if (_currentProductId.Equals("pack.valentine"))
        {
            TalkingDataPlugin.TrackEvent("VD_gift_buy");
        }
        else if (_currentProductId.Equals("pack.cnnewyear"))
        {
            TalkingDataPlugin.TrackEvent("SF_gift_buy");
        }
        else if (_currentProductId.Equals("pack.timelimit"))
        {
            TalkingDataPlugin.TrackEvent("lucky_gift_buy");
        }
        // After any pack event, every product is also looked up as a vehicle and then as a
        // costume. An id found in neither table logs nothing further. Costume driver 0 and any
        // other driver value map to two different events.
        int index = VehicleInfoSet.instance.GetIndex(_currentProductId);

        if (index > -1)
        {
            VehicleInfo v = VehicleInfoSet.instance.data[index];
            if (v.special)
                TalkingDataPlugin.TrackEvent("special_car_buy");
            else if (v.premium)
                TalkingDataPlugin.TrackEvent("higher_car_buy");
            else
                TalkingDataPlugin.TrackEvent("normal_car_buy");
        }

        else
        {
            index = CostumeInfoSet.instance.GetIndex(_currentProductId);
            if (index == -1) return;
            CostumeItemInfo c = CostumeInfoSet.instance.data[index];
            if (c.driver == 0)
                TalkingDataPlugin.TrackEvent("phill_buy");
            else
                TalkingDataPlugin.TrackEvent("Anita_buy");
        }

    }

  private void OnPaymentFailed(string orderId, string iapId, int errorCode, string errorMsg)
  {
        string code = _currentProductId + "," + 2;
        StoreManager.instance.TransactionUpdate(code);
    }

  public void Redeem(string redeemCode)
  {
    APPub.redeemCode(redeemCode);
  }

  private void OnRedeemSuccess(string redeemCode, string rawDataInJson, Dictionary<string, object> redeemData)
  {
    string text = "获得";
    // Each key is either coin, whose value is added as present coins, or a product id written with
    // | in place of ., so a|b becomes a.b. Ids that are not vehicles are skipped. Vehicles are
    // granted through the same productId,1,0 code that a purchase uses.
    foreach (var pair in redeemData)
    {
      if (pair.Key == "coin")
      {
        int coin = int.Parse(pair.Value.ToString());
        GameData.AddPresentCoins(coin);
        CommonScreen.instance.UpdateCoinDisplay();
        text += "金币*" + coin.ToString() + "，";
        TDGAVirtualCurrency.OnReward(coin, "兑换码金币");
      }
      else
      {
        string productId = pair.Key.Replace('|', '.');
        int index = VehicleInfoSet.instance.GetIndex(productId);
        if (index == -1)
          continue;

        string code = productId + "," + 1 + ",0";
        StoreManager.instance.TransactionUpdate(code);
        string vehicleName = VehicleInfoSet.instance.data[index].getVehicleName();
        text += vehicleName + "，";
      }
    }

    // Each granted entry ends in a full-width comma, so the last character is replaced with a full
    // stop before the text is shown. For example, …*100， becomes …*100。
    char[] c = text.ToCharArray();
    c[c.Length - 1] = '。';
    string result = new string(c);
    CouponResultDialog.Instance.SetCallbackText(result);
    CouponResultDialog.Instance.Show();

    // Progress is saved once, after all grants in the code are applied.
    GameData.Save();
  }

  private void OnRedeemFailed(string redeemCode, int errorCode, string errorMessage)
  {
    string result = "无效的兑换码";
    CouponResultDialog.Instance.SetCallbackText(result);
    CouponResultDialog.Instance.Show();
  }

  void OnApplicationQuit()
  {
    // Purchased-pack data is written back to the same file on quit.
    SaveChannelData();
  }

  void OnDestroy()
  {
    _instance = null;
  }

  public void LoadInterstitial()
  {
    androidJavaObject.Call("requestAd");
  }

  public void ShowInterstitial()
  {
    androidJavaObject.Call("showInterstitial");
  }

  public bool IsInterstitialAvailable()
  {
    // One channel answers true without asking the Java side.
    if (SelectedChannel == Channels.Pailedi)
            return true;

    return androidJavaObject.Call<bool>("isIntersitialAvailable");
  }

  public bool isRewardVideoADAvailable()
  {
    return androidJavaObject.Call<bool>("isRewardVideoADAvailable");
  }

  public void LoadRewardVideo()
  {
       
  }

  public void ShowRewardVideo()
  {
    androidJavaObject.Call("showRewardVideo");
  }

  void SetupCallbacks()
  {
    KATrackingAD.KATracking.interstitialADClick += OnInterstitialClicked;
    KATrackingAD.KATracking.interstitialADLoadFail += OnInterstitialLoadFailed;
    KATrackingAD.KATracking.interstitialADLoadSuccess += OnInterstitialLoadSuccess;
    KATrackingAD.KATracking.interstitialADDismiss += OnInterstitialDismiss;
    KATrackingAD.KATracking.interstitialADPresent += OnInterstitialPresent;
    KATrackingAD.KATracking.rewardVideoADPresentComplete += OnRewardVideoComplete;
    KATrackingAD.KATracking.rewardVideoADPresentFail += OnRewardVideoPresentFail;
    KATrackingAD.KATracking.rewardVideoADPresentSkip += OnRewardVideoPresentSkip;
    KATrackingAD.KATracking.rewardVideoADPresentSuccess += OnRewardVideoPresentSuccess;
    }

    void OnInterstitialClicked(string msg)
    {

        // This fires on an ad click, not on display. OnInterstitialDismiss drops the callback if
        // no click came first.
        if (interstitialCallBack != null)
        {
            interstitialCallBack();
            interstitialCallBack = null;
        }
    }

    void OnInterstitialLoadFailed(string s1, string s2)
    {

    }

    public void OnInterstitialLoadSuccess(string msg)
    {

    }

    void OnInterstitialPresent(string msg)
    {
        if (interstitialShowCallback != null)
        {
            interstitialShowCallback();
            interstitialShowCallback = null;
        }

    }

    void OnInterstitialDismiss(string msg)
    {

        // The dismiss callback runs first, and then any reward callback that was not clicked is
        // cleared. A click event arriving after dismissal therefore grants nothing.
        if (interstitialDismissCallBack != null)
        {
            interstitialDismissCallBack();
            interstitialDismissCallBack = null;
        }
        if (interstitialCallBack != null)
        {
            interstitialCallBack = null;
        }

    }

    void OnRewardVideoComplete()
    {
        if (RewardVideoCallBack != null)
        {
            RewardVideoCallBack();
            RewardVideoCallBack = null;
        }
    }

    void OnRewardVideoPresentFail(string msg)
    {
        
    }

    void OnRewardVideoPresentSkip()
    {

        if (RewardVideoCancelCallback != null)
        {
            RewardVideoCancelCallback();
            RewardVideoCancelCallback = null;
        }

    }

    void OnRewardVideoPresentSuccess()
    {
        if (RewardVideoShowCallback != null)
        {
            RewardVideoShowCallback();
            RewardVideoShowCallback = null;
        }
    }

        public void ShowQuitDialog()
        {
            // Two channels exit directly through the SDK. All other channels show the in-game quit
            // dialog.
            if (SelectedChannel == Channels.Oppo || SelectedChannel == Channels.Vivo)
            {
                APPub.exitGame();
            }
    
            

            else
                QuitGameDialog.Instance.Show();
        }

  public void QuitGame()
  {
    APPub.exitGame();
  }

  void OnApplicationPause(bool pauseStatus)
  {
    // Resuming starts an analytics session and pausing ends it. Both are tagged with the selected
    // channel's key.
    if (!pauseStatus)
    {
      TalkingDataPlugin.SessionStarted("YOUR_TALKINGDATA_SESSION_APP_ID", ChannelKeys[(int)SelectedChannel]);
    }
    else
    {
      TalkingDataPlugin.SessionStoped();
    }
  }

  public void ShowInterstitialRewardInfo()
  {
    androidJavaObject.Call("showInterstitialRewardInfo");
  }

  public void OnCheckBonusInterstitialButton()
  {
    if (checkBonusInterstitialButton != null)
    {
      checkBonusInterstitialButton();
    }
  }

  public void OnNativeAdClicked()
  {
    androidJavaObject.Call("OnNativeAdClicked");
  }

    public void InitNativeAd()
    {
        androidJavaObject.Call("initNativeAd");
    }

    public void RequestToShowNativeAd()
    {
        androidJavaObject.Call("showNativeAd");
    }

    public void ShowNativeAd(string s)
    {
        if (ChannelPackScreen.instance)
        {
            // The message must read iconUrl#description#buttonText, and fewer than three parts
            // throws. The message is ignored when no pack screen exists.
            string[] content = s.Split(new char[] { '#' });
            ChannelPackScreen.instance.ShowNativeAd(content[0], content[1], content[2]);
        }
    }

    public void AdPresent(string s1)
    {
        // Each presented ad triggers a request for the next interstitial.
        LoadInterstitial();
    }
}
