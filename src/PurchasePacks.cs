/*
 * Lists the packs on offer, some limited to a UTC window; GetAllPacks hands out the shared array
 * itself, not a copy.
 */
using System;

public static class PurchasePacks
{
  public class Pack
  {
    public string productID;
    public string title;
    public bool usingDate;
    // UTC; valid from start, up to but not at end.
    public DateTime start;
    public DateTime end;

    public Pack(string productID, string title)
    {
      this.productID = productID;
      this.title = title;
    }

    public Pack(string productID, string title, DateTime start, DateTime end) : this(productID, title)
    {
      // Only this constructor turns the window on; a pack made without dates is valid at any time.
      usingDate = true;
      this.start = start;
      this.end = end;
    }

    public bool isValidOn(DateTime time)
    {
      // The window is half-open: a time equal to end fails, while one tick earlier passes.
      // DateTime comparison ignores Kind, so a local time is compared as if it were UTC.
      return !usingDate || (time >= start && time < end);
    }
  }

  // In the order of ChannelPackScreen.Icons.
  private static readonly Pack[] packs =
  {
    new Pack("pack.novice", "新手礼包"),
    new Pack("pack.weiyaji", "尾牙礼包", new DateTime(2027, 1, 16, 0, 0, 0, DateTimeKind.Utc), new DateTime(2027, 1, 30, 0, 0, 0, DateTimeKind.Utc)),
    new Pack("pack.valentine", "情人节礼包", new DateTime(2027, 2, 10, 0, 0, 0, DateTimeKind.Utc), new DateTime(2027, 2, 16, 0, 0, 0, DateTimeKind.Utc)),
    new Pack("pack.cnnewyear", "春节礼包", new DateTime(2027, 1, 30, 0, 0, 0, DateTimeKind.Utc), new DateTime(2027, 2, 21, 0, 0, 0, DateTimeKind.Utc)),
    new Pack("pack.timelimit", "限时礼包"),
  };

  public static Pack[] GetAllPacks()
  {
    return packs;
  }
}
