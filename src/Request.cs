/*
 * Describes a social request between players and converts between its item and action kinds and
 * request strings. Parsing checks substrings in a fixed order and falls back to Heart and Ask;
 * building joins the action name with the item's request word, where Heart becomes "Ticket" and
 * MapPiece "Passport".
 */
using System;

public class Request
{
  public enum ItemType
  {
    MoreMove,
    Heart,
    MapPiece,
    Invite,
    General,
    Pearls,
  }

  public enum RequestActionType
  {
    Ask,
    Send
  }

  public string requestId;
  public string fromSocialId;
  public int levelId;
  public ItemType itemType;
  public RequestActionType actionType;
  public string[] duplcatedRequestIds;
  public string extra;

  public Request()
  {
  }

  /// <summary>
  /// The first match wins, so text holding both "MoreMove" and "Invite" gives MoreMove; unmatched
  /// text gives Heart.
  /// </summary>
  public static ItemType GetItemType(string data)
  {
    if (data.Contains("MoreMove"))
    {
      return ItemType.MoreMove;
    }
    else if (data.Contains("Ticket"))
    {
      return ItemType.Heart;
    }
    else if (data.Contains("Passport"))
    {
      return ItemType.MapPiece;
    }
    else if (data.Contains("General"))
    {
      return ItemType.General;
    }
    else if (data.Contains("Pearls"))
    {
      return ItemType.Pearls;
    }
    else if (data.Contains("Invite"))
    {
      return ItemType.Invite;
    }
    return ItemType.Heart;
  }

  public static RequestActionType GetActionType(string data)
  {
    if (data.Contains("Ask"))
    {
      return RequestActionType.Ask;
    }
    else if (data.Contains("Send"))
    {
      return RequestActionType.Send;
    }
    return RequestActionType.Ask;
  }

  public static string GetItemTypeRequestString(ItemType item)
  {
    if (item == ItemType.Heart)
    {
      return "Ticket";
    }
    else if (item == ItemType.MapPiece)
    {
      return "Passport";
    }

    return item.ToString();
  }

  /// <summary>
  /// e.g. Send with Heart gives "SendTicket", which GetItemType and GetActionType read back as
  /// Heart and Send.
  /// </summary>
  public static string GetRequestString(RequestActionType action, ItemType item)
  {
    string requestItem = GetItemTypeRequestString(item);
    string requestAction = action.ToString();
    return requestAction + requestItem;
  }
}
