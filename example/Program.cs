// The start: plays the Unity host for the main screen (its scene, the player loop and a person's input), nothing more.
using com.unity3d.player;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the main scene's hierarchy by hand; Main calls Build once, and EngineLoop.Start then
/// sends Awake and Start to each behaviour on an active object.
/// </summary>
public static class MainScene
{
  // The main screen as its scene holds it: objects, components, inspector fields and the buttons' handlers.
  public static void Build(Channels channel)
  {
    // Empties the object and behaviour lists and stops the loop, so the AddComponent and SetActive
    // calls below wake nothing and every field is filled before any Awake runs.
    EngineLoop.Reset();
    UnityPlayer.currentActivity = new UnityPlayerActivity();

    var channelManager = new GameObject("ChannelManager").AddComponent<ChannelManager>();
    channelManager.SelectedChannel = channel;
    channelManager.ShareConfigUrl = new Uri(Path.Combine(AppContext.BaseDirectory, "ShareSwitch.json")).AbsoluteUri;
    new GameObject("StoreManager").AddComponent<StoreManager>();
    new GameObject("GameManager").AddComponent<GameManager>();
    new GameObject("VehicleInfoSet").AddComponent<VehicleInfoSet>().data = new[]
    {
      new VehicleInfo { productID = "car.classic", vehicleName = "经典轿车" },
      new VehicleInfo { productID = "car.sport", vehicleName = "跑车", premium = true },
      new VehicleInfo { productID = "car.rocket", vehicleName = "火箭车", special = true },
    };
    new GameObject("CostumeInfoSet").AddComponent<CostumeInfoSet>().data = new[]
    {
      new CostumeItemInfo { productID = "costume.phill", driver = 0 },
      new CostumeItemInfo { productID = "costume.anita", driver = 1 },
    };

    var canvas = new GameObject("Canvas");
    canvas.transform.localPosition = new Vector3(540, 960, 0);
    // Both Child calls reach one object, since Child returns an existing child of that name; the
    // Coins label goes under it.
    Child(canvas, "CommonScreen").AddComponent<CommonScreen>().coinText = Label(Child(canvas, "CommonScreen"), "Coins");
    var blinger = Child(canvas, "CoinBlinger").AddComponent<CoinBlinger>();
    blinger.canvasRect = (RectTransform)canvas.transform;
    blinger.bling = Label(canvas, "Bling");
    blinger.bling.gameObject.SetActive(false);

    var bonus = Child(canvas, "BonusInterstitial").AddComponent<BonusInterstitial>();
    bonus.transform.localPosition = new Vector3(-400, 700, 0);
    bonus.textInfo = Label(bonus.gameObject, "BonusText");
    Click(bonus.gameObject, bonus.OnButtonClicked);

    var couponDialog = Child(canvas, "CouponDialog").AddComponent<CouponDialog>();
    couponDialog.InputCode = Label(couponDialog.gameObject, "InputCode");
    Click(Child(couponDialog.gameObject, "CouponConfirm"), couponDialog.OnButtonConfirmClicked);
    Click(Child(couponDialog.gameObject, "CouponCancel"), couponDialog.OnButtonCancelClicked);
    // Starts hidden: GameObject.Find, and so the click command, and PrintScreen skip inactive
    // objects, so its buttons cannot be reached until it is shown.
    couponDialog.gameObject.SetActive(false);
    var couponButton = Child(canvas, "CouponButton").AddComponent<CouponButton>();
    couponButton.CouponDialog = couponDialog;
    Click(couponButton.gameObject, couponButton.OnButtonClicked);
    var couponResult = Child(canvas, "CouponResultDialog").AddComponent<CouponResultDialog>();
    couponResult.CallbackText = Label(couponResult.gameObject, "CallbackText");
    Click(Child(couponResult.gameObject, "CouponResultClose"), couponResult.OnButtonCancelClicked);

    // Left active so its own Awake can run, set the instance and hide it; Wake reaches only active
    // objects, so a dialog hidden here would never register.
    var quitDialog = Child(canvas, "QuitGameDialog").AddComponent<QuitGameDialog>();
    Click(Child(quitDialog.gameObject, "QuitConfirm"), quitDialog.OnButtonConfirmClicked);
    Click(Child(quitDialog.gameObject, "QuitCancel"), quitDialog.OnButtonCancelClicked);
    Click(Child(canvas, "ShareButton"), Child(canvas, "ShareButton").AddComponent<BtnShare>().ButtonShareClicked);

    var prefabs = new GameObject("Prefabs");
    // An inactive root: the template under it is neither printed nor woken, while a copy placed
    // under an active parent is live, since the item's own activeSelf stays true.
    prefabs.SetActive(false);
    // Text, Icon and Button are public fields that point inside the template, so Instantiate
    // repoints them at the copy's own components.
    var item = Child(prefabs, "PackItem").AddComponent<ChannelPackageItem>();
    item.Text = Label(item.gameObject, "PackItemText");
    item.Icon = item.gameObject.AddComponent<Image>();
    item.Button = item.gameObject.AddComponent<Button>();

    var packScreen = Child(canvas, "ChannelPackScreen").AddComponent<ChannelPackScreen>();
    var screen = packScreen.gameObject;
    packScreen.ItemPrefab = item;
    packScreen.Icons = new[] { Blank("icon.novice"), Blank("icon.weiyaji"), Blank("icon.valentine"), Blank("icon.cnnewyear"), Blank("icon.timelimit") };
    packScreen.root = Child(screen, "PackList").transform;
    packScreen.popupImageRoot = Child(screen, "PopUp");
    packScreen.popUpImage = Click(Child(packScreen.popupImageRoot, "PopUpImage"), packScreen.OnPopUpImageClicked);
    // Added after Click so that Button.image, which looks up the Image on the same object, finds
    // this one.
    packScreen.popUpImage.gameObject.AddComponent<Image>();
    Click(Child(packScreen.popupImageRoot, "PopUpClose"), packScreen.OnButtonCloseClicked);
    packScreen.firstBuy = Blank("popup.novice");
    packScreen.weiyaji = Blank("popup.weiyaji");
    packScreen.valentine = Blank("popup.valentine");
    packScreen.springFestival = Blank("popup.cnnewyear");
    packScreen.timeLimited = Blank("popup.timelimit");
    packScreen.countDownBg = Child(screen, "CountDown").AddComponent<Image>();
    packScreen.day = Label(packScreen.countDownBg.gameObject, "Day");
    packScreen.hour = Label(packScreen.countDownBg.gameObject, "Hour");
    packScreen.minute = Label(packScreen.countDownBg.gameObject, "Minute");
    packScreen.second = Label(packScreen.countDownBg.gameObject, "Second");
    packScreen.nativeAdContainer = Child(screen, "NativeAd");
    packScreen.nativeAdContainer.SetActive(false);
    packScreen.nativeIcon = Child(packScreen.nativeAdContainer, "NativeIcon").AddComponent<Image>();
    packScreen.nativeDesc = Label(packScreen.nativeAdContainer, "NativeDesc");
    packScreen.nativeAdButton = Child(packScreen.nativeAdContainer, "NativeAdButton").AddComponent<Button>();
    Label(packScreen.nativeAdButton.gameObject, "NativeAdLabel");
  }

  // The object of that name under the parent, made on first use.
  static GameObject Child(GameObject parent, string name)
  {
    foreach (Transform child in parent.transform)
      if (child.gameObject.name == name)
        return child.gameObject;
    var go = new GameObject(name);
    // False keeps the new object's local position at zero; with true it would keep world zero, so
    // under the canvas at (540, 960, 0) it would get (-540, -960, 0).
    go.transform.SetParent(parent.transform, false);
    return go;
  }

  static Text Label(GameObject parent, string name) => Child(parent, name).AddComponent<Text>();

  static Button Click(GameObject go, Action handler)
  {
    var button = go.AddComponent<Button>();
    button.onClick.AddListener(handler);
    return button;
  }

  static Sprite Blank(string name)
  {
    var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100);
    sprite.name = name;
    return sprite;
  }
}

public static class Program
{
  public static void Main(string[] args)
  {
    // The first argument names the channel in any case, e.g. xiaomi gives Channels.Xiaomi; with
    // none it is Baidu, and an unknown name throws before anything is built.
    MainScene.Build(args.Length > 0 ? Enum.Parse<Channels>(args[0], true) : Channels.Baidu);
    // Runs the first frame: Awake, then Start, then Update for each active behaviour.
    EngineLoop.Start();
    PrintScreen();
    string line;
    while (!EngineLoop.Ended && (line = Console.ReadLine()) != null)
    {
      Console.WriteLine("> " + line);
      try
      {
        Run(line);
      }
      catch (Exception e)
      {
        // Reflection wraps an exception thrown inside an invoked method, so the inner message is
        // the one printed.
        Console.WriteLine(e.InnerException?.Message ?? e.Message);
      }
      PrintScreen();
    }
    Application.Quit();
  }

  // One command of a person at the device, or of the game's other scripts (send).
  public static void Run(string line)
  {
    // Splits on single spaces, so the words of a typed text are joined back below; a missing word
    // throws IndexOutOfRangeException, which Main prints.
    var words = line.Split(' ');
    var ad = UnityPlayer.currentActivity;
    switch (words[0])
    {
      case "click":
        // Find returns the first active object of that name; a missing object, or one without a
        // Button, ends in the not-on-screen message.
        var button = GameObject.Find(words[1])?.GetComponent<Button>();
        if (button == null)
          Console.WriteLine(words[1] + " is not on screen");
        else
          button.onClick.Invoke();
        break;
      case "type":
        GameObject.Find(words[1]).GetComponent<Text>().text = string.Join(" ", words.Skip(2));
        break;
      case "send":
        var args = words.Skip(3).ToArray();
        // Takes the first behaviour with a public method of that name and as many parameters as
        // words given, e.g. send StoreManager TransactionUpdate pack.novice,1 picks
        // TransactionUpdate with one string; if none matches, First throws
        // InvalidOperationException.
        var target = GameObject.Find(words[1]).GetComponents<MonoBehaviour>()
          .Select(c => (c, m: c.GetType().GetMethod(words[2])))
          .First(t => t.m != null && t.m.GetParameters().Length == args.Length);
        // Each word is converted to its parameter's type, so 5 becomes the int 5, while a
        // non-number for an int throws FormatException.
        target.m.Invoke(target.c, target.m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType)).ToArray());
        break;
      case "ad":
        ((Action)(words[1] switch { "click" => ad.ClickAd, "close" => ad.CloseAd, "finish" => ad.FinishVideo, "skip" => ad.SkipVideo, _ => throw new ArgumentException("ad click|close|finish|skip") }))();
        break;
      case "pause":
      case "resume":
        EngineLoop.Pause(words[0] == "pause");
        break;
      case "tick":
        // One frame: Awake for newly active behaviours, Start for those not yet started, then
        // Update.
        EngineLoop.Frame();
        break;
      case "quit":
        Application.Quit();
        break;
      default:
        Console.WriteLine("unknown command: " + line);
        break;
    }
  }

  // Every object active in the hierarchy, with its Text or its Image's sprite.
  static void PrintScreen()
  {
    Console.WriteLine("--- screen ---");
    // Roots are the objects without a parent, in the order they were made; the inactive Prefabs
    // root prints nothing.
    foreach (var root in EngineLoop.Objects.Where(o => o.transform.parent == null))
      Print(root.transform, 0);
  }

  static void Print(Transform t, int depth)
  {
    if (!t.gameObject.activeInHierarchy)
      return;
    var text = t.GetComponent<Text>();
    var sprite = t.GetComponent<Image>()?.sprite;
    // Indents two spaces per level, e.g. '    Coins: 0' for the Coins label at depth 2 with no
    // coins; a sprite adds, for example, '[popup.novice 1x1]'.
    Console.WriteLine(new string(' ', 2 * depth) + t.gameObject.name + (text != null ? ": " + text.text : "")
      + (sprite != null ? $" [{sprite.name} {sprite.texture.width}x{sprite.texture.height}]" : ""));
    foreach (Transform child in t)
      Print(child, depth + 1);
  }
}
