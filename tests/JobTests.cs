/*
 * Drives the example game end to end. Each test builds the main scene for a channel, starts the
 * engine loop, and feeds it text commands through Program.Run, such as "click", "type", "send" and
 * "ad". It then checks scene texts, GameData, ChannelManager state, the saved channel file and the
 * captured console output. Each test gets a fresh persistentDataPath, and its console is captured
 * for the log lines printed by the stubs. Parallel runs are turned off because the tests share
 * static state: Console, persistentDataPath, APPub.Paid and the scene singletons.
 */
using APSDKPub;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs a job on the example's scene, built afresh over a new persistentDataPath.
public class JobTests : IDisposable
{
  /// <summary>
  /// Collects everything written to the console, so tests can look for log lines from the device
  /// stub and the engine.
  /// </summary>
  readonly StringWriter output = new StringWriter();
  readonly TextWriter console = Console.Out;

  public JobTests()
  {
    // A new temporary directory per test keeps saved files like ChannelData.dat and earlier
    // purchases from leaking between tests.
    Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    Console.SetOut(output);
  }

  public void Dispose()
  {
    // Paid is static and set by the pay test, so it is reset here or later tests would be charged
    // successfully.
    APPub.Paid = false;
    Console.SetOut(console);
    Directory.Delete(Application.persistentDataPath, true);
  }

  /// <summary>
  /// Calling this again within a test rebuilds the scene over the same persistentDataPath, which is
  /// how tests check what a restart loads.
  /// </summary>
  static void Start(Channels channel = Channels.Baidu)
  {
    MainScene.Build(channel);
    EngineLoop.Start();
  }

  static void Run(params string[] commands)
  {
    foreach (var command in commands)
      Program.Run(command);
  }

  static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
  static string TextOf(string name) => Find<Text>(name).text;
  static bool Shown(string name) => GameObject.Find(name) != null;
  /// <summary>
  /// Gives the text of each pack row under PackList, in the order of its children.
  /// </summary>
  static List<string> Rows() => GameObject.Find("PackList").transform.Cast<Transform>().Select(t => t.GetComponent<ChannelPackageItem>().Text.text).ToList();

  [Fact]
  public void Start_ReadsTheChannelsRemoteConfigAndWritesChannelData()
  {
    Start(Channels.Vivo);

    Assert.True(RemoteSettingManager.IsShowRewardInterstitial);
    Assert.Equal(3, RemoteSettingManager.BonusAdLimit);
    Assert.Equal(80, RemoteSettingManager.BonusAdReward);
    Assert.Equal("免费+80", TextOf("BonusText"));
    Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "ChannelData.dat")));
  }

  [Fact]
  public void Coupon_DeliversIssuedCodesAndRefusesOthers()
  {
    Start();
    Run("click CouponButton", "type InputCode GOLD100", "click CouponConfirm");
    Assert.Equal("获得金币*100。", TextOf("CallbackText"));
    // Delivers the message at once by finding the object and calling SendMessage, whereas Unity's
    // own UnitySendMessage queues it to run later on the engine's main thread.
    Assert.Equal("100", TextOf("Coins"));

    Run("click CouponResultClose", "type InputCode SPORTCAR", "click CouponConfirm");
    Assert.Equal("获得跑车。", TextOf("CallbackText"));
    Assert.Contains("car.sport", GameData.Data.Products);

    foreach (var code in new[] { "NOSUCHCODE", "" })
    {
      Run("click CouponResultClose", "type InputCode " + code, "click CouponConfirm");
      Assert.Equal("无效的兑换码", TextOf("CallbackText"));
    }
    // The invalid and empty codes leave the 100 coins from GOLD100 untouched.
    Assert.Equal(100, GameData.Data.Coins);
  }

  [Fact]
  public void Pay_UnpaidDeliversNothing_PaidPackIsOwnedAndNoLongerListed()
  {
    Start();
    // With Paid false the purchase fails, so neither the product nor the purchased-pack record is
    // written.
    Run("send ChannelManager Pay pack.novice 1");
    Assert.Empty(GameData.Data.Products);
    Assert.Empty(ChannelManager.Instance.ChannelData.PurchasedPack);

    APPub.Paid = true;
    Run("send ChannelManager Pay pack.novice 1");
    Assert.Contains("pack.novice", GameData.Data.Products);
    Assert.Equal(new[] { "pack.novice" }, ChannelManager.Instance.ChannelData.PurchasedPack);

    // After a restart the bought pack's row is gone from the list.
    Start();
    Assert.DoesNotContain(Rows(), row => row.Contains("新手礼包"));
  }

  [Fact]
  public void BonusAd_TapOnTheAdAddsTheReward_ButtonComesBackUntilTheLimit()
  {
    Start();
    Run("click BonusInterstitial");
    Assert.False(Shown("BonusInterstitial"));
    Assert.Contains("interstitial ad shown", output.ToString());

    Run("ad click");
    // Coins start at 0, so one tapped ad on Baidu pays 50.
    Assert.Equal(50, GameData.Data.Coins);
    Assert.Equal("50", TextOf("Coins"));
    Assert.Equal("+50", TextOf("Bling"));
    Assert.True(Shown("BonusInterstitial"));

    // The loop runs BonusAdLimit - 1 more times, so BonusAdLimit ads in all. At 50 each, 250 coins
    // means the limit here is 5.
    for (int i = 1; i < RemoteSettingManager.BonusAdLimit; i++)
      Run("click BonusInterstitial", "ad click");
    Assert.Equal(250, GameData.Data.Coins);
    Assert.False(Shown("BonusInterstitial"));
  }

  [Fact]
  public void BonusAd_ButtonIsHiddenWhileTheSwitchIsOffOrTheLimitIsReached()
  {
    // On Xiaomi the button stays hidden from the start.
    Start(Channels.Xiaomi);
    Assert.False(Shown("BonusInterstitial"));

    // A stored count of 5 reaches Baidu's limit, so the button stays hidden after a restart.
    PlayerPrefs.SetInt("BonusAdAmount", 5);
    Start();
    Assert.False(Shown("BonusInterstitial"));
  }

  [Fact]
  public void PackScreen_ListsValidUnboughtPacks_PopupOnceASession_TapsOpenVehicleSelection()
  {
    Start();
    // The time-limited pack is left out, as is every pack not valid right now.
    var expected = PurchasePacks.GetAllPacks()
      .Where(p => p.productID != "pack.timelimit" && p.isValidOn(DateTime.UtcNow)).Select(p => p.title).ToList();
    Assert.Equal(expected.Count, Rows().Count);
    // Each row, in order, contains the matching pack's title.
    Assert.All(expected.Zip(Rows()), pair => Assert.Contains(pair.First, pair.Second));
    Assert.True(Shown("PopUp"));

    Run("click PopUpImage");
    Assert.NotNull(ChannelManager.Instance.CurrentPackId);
    Assert.Contains("[Unity] LoadScene VehicleSelection", output.ToString());
    Assert.True(GameManager.instance.showPack);

    // Cleared so that the next assertion shows the row tap sets the id itself.
    ChannelManager.Instance.CurrentPackId = null;
    Run("click PackItem(Clone)");
    Assert.Equal("pack.novice", ChannelManager.Instance.CurrentPackId);

    Run("click PopUpClose");
    var screen = ChannelPackScreen.instance;
    // A second screen in the same session becomes the instance but brings no popup back.
    UnityEngine.Object.Instantiate(screen, screen.transform.parent, false);
    Assert.NotSame(screen, ChannelPackScreen.instance);
    Assert.False(Shown("PopUp"));
  }

  [Fact]
  public void PackScreen_TheTappedPopupOpensThePackItPictures()
  {
    // Turning off every dated pack makes the popup fall to the weiyaji picture; finally restores
    // the flags even if an assertion fails.
    var dated = PurchasePacks.GetAllPacks().Where(p => p.usingDate).ToList();
    dated.ForEach(p => p.usingDate = false);
    try
    {
      Start();
      Assert.Equal("popup.weiyaji", Find<Image>("PopUpImage").sprite.name);
      Run("click PopUpImage");
      Assert.Equal("pack.weiyaji", ChannelManager.Instance.CurrentPackId);
    }
    finally
    {
      dated.ForEach(p => p.usingDate = true);
    }
  }

  [Fact]
  public void NativeAd_ShowsTheDevicesAdAndATapReachesTheActivity()
  {
    Start();
    Assert.Equal("A native ad's description", TextOf("NativeDesc"));
    Assert.Equal("Open", TextOf("NativeAdLabel"));
    Assert.Equal(64, Find<Image>("NativeIcon").sprite.texture.width);

    Run("click NativeAdButton");
    Assert.Contains("native ad clicked", output.ToString());
  }

  [Fact]
  public void Share_OpensTheShareSheet()
  {
    Start();
    Run("click ShareButton");
    Assert.Contains("[NativeShare] share sheet", output.ToString());
  }

  [Theory]
  [InlineData(Channels.Oppo)]
  [InlineData(Channels.Vivo)]
  public void Quit_OppoAndVivoGoToTheSdksExit(Channels channel)
  {
    Start(channel);
    // Added just before quitting, so finding it in the file shows the exit path saved ChannelData.
    ChannelManager.Instance.ChannelData.PurchasedPack.Add("pack.test");
    Run("send ChannelManager ShowQuitDialog");
    Assert.True(EngineLoop.Ended);
    Assert.Contains("pack.test", File.ReadAllText(Path.Combine(Application.persistentDataPath, "ChannelData.dat")));
  }

  [Fact]
  public void Quit_OtherChannelsAskInQuitGameDialog()
  {
    Start();
    Run("send ChannelManager ShowQuitDialog", "click QuitCancel");
    Assert.False(Shown("QuitGameDialog"));
    Assert.False(EngineLoop.Ended);

    Run("send ChannelManager ShowQuitDialog", "click QuitConfirm");
    Assert.True(EngineLoop.Ended);
  }

  [Fact]
  public void RewardVideo_CompleteAndSkipReachTheirCallbacks()
  {
    Start();
    var seen = new List<string>();
    var channelManager = ChannelManager.Instance;
    channelManager.RewardVideoShowCallback = () => seen.Add("shown");
    channelManager.RewardVideoCallBack = () => seen.Add("complete");
    channelManager.RewardVideoCancelCallback = () => seen.Add("skip");
    Run("send ChannelManager ShowRewardVideo", "ad finish");
    channelManager.RewardVideoCancelCallback = () => seen.Add("skip");
    Run("send ChannelManager ShowRewardVideo", "ad skip");
    // Finishing reaches only the complete callback and skipping only the cancel callback.
    Assert.Equal(new[] { "shown", "complete", "skip" }, seen);
  }

  [Fact]
  public void Rules_PackValidityBounds()
  {
    foreach (var pack in PurchasePacks.GetAllPacks().Where(p => p.usingDate))
    {
      // Validity includes start and excludes end, checked to the tick on both sides.
      Assert.False(pack.isValidOn(pack.start.AddTicks(-1)));
      Assert.True(pack.isValidOn(pack.start));
      Assert.True(pack.isValidOn(pack.end.AddTicks(-1)));
      Assert.False(pack.isValidOn(pack.end));
    }
    // The first pack is still valid at the latest possible time.
    Assert.True(PurchasePacks.GetAllPacks()[0].isValidOn(DateTime.MaxValue));
  }

  [Fact]
  public void Rules_CorruptChannelDataStartsAfresh()
  {
    // Unreadable channel data makes Start begin with empty data, so no pack counts as bought and
    // the pack rows still appear.
    File.WriteAllText(Path.Combine(Application.persistentDataPath, "ChannelData.dat"), "{ not json");
    Start();
    Assert.Empty(ChannelManager.Instance.ChannelData.PurchasedPack);
    Assert.True(Shown("PackItem(Clone)"));
  }
}
