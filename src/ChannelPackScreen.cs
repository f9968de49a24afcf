/*
 * Builds the shop list of purchasable packs, a promotional pop-up and a native ad panel. Awake
 * publishes the static instance and lists every pack that is unbought and valid now as a
 * ChannelPackageItem. It opens the pop-up for one of those packs unless
 * ChannelManager.isPopUpShown is already set. It then wires the native ad button and asks
 * ChannelManager for an ad. ChannelManager later calls ShowNativeAd, which fills the text at once
 * and reveals the panel only after the icon has downloaded. CheckTimeLimitedPack opens the weekly
 * limited-time pop-up, and Update drives its countdown.
 */
using APSDKPub;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


public class ChannelPackScreen : MonoBehaviour
{

  public Sprite[] Icons;
  public ChannelPackageItem ItemPrefab;
  public Transform root;

    public Animator tapHint;

  bool userInteracted;
  float timeSinceNotificationAppeared;
  public static ChannelPackScreen instance;

  public GameObject popupImageRoot;
  public Button popUpImage;

  public Sprite timeLimited;
  public Sprite valentine;
  public Sprite firstBuy;
  public Sprite weiyaji;
  public Sprite springFestival;

  public Image countDownBg;
  public Text day;
  public Text hour;
  public Text minute;
  public Text second;

  public DateTime currentTime;
  public DateTime startTime;

  public GameObject nativeAdContainer;

  public Button nativeAdButton;
  public Text nativeDesc;
  public Image nativeIcon;

  private string packId;

  void Awake()
  {
    instance = this;
    popupImageRoot.SetActive(false);
    tapHint = GetComponent<Animator>();
    CheckPackStatus();
        nativeAdButton.onClick.AddListener(ChannelManager.Instance.OnNativeAdClicked);
        ChannelManager.Instance.RequestToShowNativeAd();
  }

    void Start()
    {
    }

    void OnDestroy()
    {
        if (ChannelManager.Instance)
            ChannelManager.Instance.InitNativeAd();
    }

    private void CheckPackStatus()
  {
    countDownBg.gameObject.SetActive(false);
    List<string> availablePackList = new List<string>();
    PurchasePacks.Pack[] packs = PurchasePacks.GetAllPacks();
    for (int i = 0; i < packs.Length; ++i)
    {
      // pack.timelimit is left out here because CheckTimeLimitedPack handles it separately.
      if (!ChannelManager.Instance.ChannelData.PurchasedPack.Contains(packs[i].productID) && packs[i].productID != "pack.timelimit")
      {
        if (packs[i].isValidOn(DateTime.UtcNow))
        {
          packId = packs[i].productID;
                    availablePackList.Add(packId);

          string text;
          if (packs[i].usingDate)
          {
            text = string.Format("超值{0}限时上架！点击购买！！！", packs[i].title);
          }
          else
          {
            text = string.Format("点击购买超值{0}！", packs[i].title);
          }

          ChannelPackageItem item = Instantiate<ChannelPackageItem>(ItemPrefab, root, false);
          // Icons is indexed by the pack's position in GetAllPacks, not by the count of listed
          // packs, so it needs an entry for every pack.
          item.Init(Icons[i], text, packs[i].productID);
        }
      }
    }

    // With several packs, the loop starts at index 1 and skips pack.novice, so the first-listed
    // pack and the novice pack are never picked. The first other pack wins, because isPopUpShown
    // then blocks the rest. For example, [novice, valentine, weiyaji] pops up valentine.
    if (availablePackList.Count > 1)
    {
      for(int i = 1; i<availablePackList.Count; i++)
      {
                if (availablePackList[i] == "pack.novice")
                { continue; }
                if (!ChannelManager.Instance.isPopUpShown)
                {
                    packId = availablePackList[i];
                    popupImageRoot.SetActive(true);
                    ChangeButtonSprite(availablePackList[i]);
                    ChannelManager.Instance.isPopUpShown = true;
                }
            }
        }
        else if (availablePackList.Count == 1)
        {
            // packId already holds this pack from the loop above, so only the pop-up, its sprite
            // and the flag are set.
            if (!ChannelManager.Instance.isPopUpShown)
            {
                popupImageRoot.SetActive(true);
                ChangeButtonSprite(availablePackList[0]);
                ChannelManager.Instance.isPopUpShown = true;
            }
        }
    }

  /// <summary>
  /// Ids not listed here leave the current sprite unchanged.
  /// </summary>
  private void ChangeButtonSprite(string packId)
  {
    if(packId.Equals("pack.novice"))
    {
      popUpImage.image.sprite = firstBuy;
    }
    else if (packId.Equals("pack.valentine"))
    {
      popUpImage.image.sprite = valentine;
    }
    else if(packId.Equals("pack.weiyaji"))
    {
      popUpImage.image.sprite = weiyaji;
    }
    else if(packId.Equals("pack.cnnewyear"))
    {
      popUpImage.image.sprite = springFestival;
    }

  }

  public void OnButtonCloseClicked()
  {
    popupImageRoot.SetActive(false);
  }

  public void OnPopUpImageClicked()
  {
    // packId is the pack last chosen for the pop-up, or the last listed pack if none was chosen.
    ChannelManager.Instance.CurrentPackId = packId;
    GameManager.instance.LoadVehicleSelectionScene(true, false);
  }

  public void CheckTimeLimitedPack()
  {
    currentTime = DateTime.UtcNow;
    // The start is 08:00 on the latest Sunday, since DayOfWeek counts from Sunday = 0. On a
    // Wednesday it steps back 3 days, and with TOTAL_HOURS 80 the window ends on Wednesday at
    // 16:00.
    startTime = DateTime.Today.AddHours(8).AddDays(-(int)currentTime.DayOfWeek);

    if (currentTime > startTime && currentTime - startTime <= TimeSpan.FromHours(TOTAL_HOURS))
    {
      packId = "pack.timelimit";
      countDownBg.gameObject.SetActive(true);
      popUpImage.image.sprite = timeLimited;
      popupImageRoot.SetActive(true);
      ChangeButtonSprite("pack.timelimited");
    }
  }

  public const int TOTAL_HOURS = 80;

  private void UpdateHint()
  {

  }

  void Update()
  {
    if (!countDownBg.gameObject.activeSelf)
      return;

    currentTime = DateTime.UtcNow;
    TimeSpan passedTime = currentTime - startTime;
    // restTime counts down to start + 80 hours. For example, 1 day 6 h 5 min left shows 1, 6, 5,
    // 0.
    TimeSpan restTime = startTime.AddHours(TOTAL_HOURS) - currentTime;
    if (passedTime > TimeSpan.FromHours(TOTAL_HOURS))
    {
      popupImageRoot.SetActive(false);
    }

    day.text = restTime.Days.ToString();
    hour.text = restTime.Hours.ToString();
    minute.text = restTime.Minutes.ToString();
    second.text = restTime.Seconds.ToString();

  }


    public void ShowNativeAd(String iconUrl, String desc, String btnText)
    {
        StartCoroutine(GetIconSprite(iconUrl));


        nativeDesc.text = desc;
        nativeAdButton.GetComponentInChildren<Text>().text = btnText;

    }

    IEnumerator GetIconSprite(String url)
    {
        
            using UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
            yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
        }
        else if (www.isDone)
        {
            Texture2D myTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
            // The sprite covers the whole texture, with a centred pivot and 100 pixels per unit.
            // If the request fails, the panel is not activated.
            Sprite iconSprite = Sprite.Create(myTexture, new Rect(0.0f, 0.0f, myTexture.width, myTexture.height), new Vector2(0.5f, 0.5f), 100.0f);
            nativeIcon.sprite = iconSprite;
            nativeAdContainer.SetActive(true);
        }

    }
}
