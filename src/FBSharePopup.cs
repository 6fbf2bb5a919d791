/*
 * Share popup: the caller picks the icon, the title and the message, often from the constants
 * below, and may cache a sharing action with its parameters. On show, the share button appears
 * only when PPLSDK reports a login, with a login message in its place otherwise, and both
 * listeners are reset. Every hide, from ConfirmAction or ClosePopup, ends in OnHideCompleted. That
 * method forwards any cached action to FacebookSharingBridge.ShareProgress, runs the dismiss
 * listener and clears the cache.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

/// <summary>
/// F B share popup.
/// Popup for sharing progress to FB.
/// Use it with "FacebookSharingBridge".
/// </summary>
public class FBSharePopup : View, DialogInterface
{
    /// <summary>
    /// Titles and messages that start with a space are suffixes, and the caller puts a name in
    /// front of them, e.g. GetChapterName(2) + SHARE_NEW_CHAPTER_MESSAGE.
    /// </summary>
    public const string SHARE_NEW_CHAPTER_TITLE = "CHAPTER UNLOCKED!"; 
    public const string SHARE_MAX_GUARDIAN_TITLE = " MAXED!";
    public const string SHARE_PERFECT_TITLE = "PERFECT CHAPTER!";
    public const string SHARE_HIGHSCORE_TITLE = "YOU BEAT A FRIEND!";

    public const string SHARE_NEW_CHAPTER_MESSAGE = " is now accessible.\nShare the good news!"; 
    public const string SHARE_RESCUE_MESSAGE = "Help the Guardian build its home and it will join you in battle!";
    public const string SHARE_BOSS_DEFEATED = "You just defeated a Boss! Share your victory!";
    public const string SHARE_MAX_GUARDIAN = "You just maxed a Guardian's ability!";
    public const string SHARE_PERFECT_MESSAGE = "You got 3 stars in all level of a chapter!";
    public const string SHARE_HIGHSCORE_MESSAGE = "You just beat a friend's highscore!";

    [SerializeField]
    private Text title;

    [SerializeField]
    private Text message;

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private System.Action onConfirm;

    [SerializeField]
    private System.Action onDismiss;

    [SerializeField]
    private GameObject shareBtn;

    [SerializeField]
    private GameObject loginMsg;

    [SerializeField]
    private ICON_ENUM_PAIR[] icons;

    /// <summary>
    /// Chapters 1 to 5 have fixed names; any other number keeps the default, so 7 gives "CHAPTER
    /// 7".
    /// </summary>
    public static string GetChapterName(int chapter)
    {
        string chapterName = "CHAPTER " + chapter;
        switch (chapter)
        {
            case 1:
                {
                    chapterName = "South Coralina";
                    break;
                }
            case 2:
                {
                    chapterName = "Orient Town";
                    break;
                }
            case 3:
                {
                    chapterName = "Wild West";
                    break;
                }
            case 4:
                {
                    chapterName = "Pirate Cove";
                    break;
                }
            case 5:
                {
                    chapterName = "Winstersmeade";
                    break;
                }
        }
        return chapterName;
    }

    public override void OnShowStarted()
    {
        base.OnShowStarted();
        shareBtn.SetActive(PPLSDK.IsLoggedIn);
        loginMsg.SetActive(!PPLSDK.IsLoggedIn);

        // Listeners must be set after the show has started, or this reset drops them.
        onConfirm = onDismiss = null;   // Default
    }

    /// <summary>
    /// Checks every pair, so when icon types repeat the last match wins, and when nothing matches
    /// the previous sprite stays.
    /// </summary>
    public void SetImageIcon(FB_SHARE_ICON iconType)
    {
        foreach (ICON_ENUM_PAIR pair in icons)
        {
            if (iconType == pair.IconType)
            {
                iconImage.sprite = pair.Icon;
            }
        }
    }

    public void SetTitle(string text)
    {
        title.text = text;
    }

    public void SetMessage(string text)
    {
        message.text = text;
    }

    public void SetOnConfirmListener(System.Action action)
    {
        onConfirm = action;
    }

    public void SetOnDismissListener(System.Action action)
    {
        onDismiss = action;
    }

    /// <summary>
    /// The confirm listener runs first, and the dismiss listener follows when the hide completes.
    /// </summary>
    public void ConfirmAction()
    {
        if (onConfirm != null)
        {
            onConfirm();
        }
        Hide();
    }

    // Required by DialogInterface but not yet implemented!
    public void SetOnCancelListener(System.Action action)
    {
        Debug.LogError("Not implemented for FB Share Popup!");
    }

    public void ClosePopup()
    {
        Hide();
    }

    /// <summary>
    /// Sharing state kept between CacheSharingValues and the next hide; an empty action means
    /// nothing is shared.
    /// </summary>
    string action;
    Dictionary<string, string> parameter;
    public override void OnHideCompleted()
    {
        base.OnHideCompleted();
        if(!string.IsNullOrEmpty(action))
        {
            FacebookSharingBridge.ShareProgress(action, parameter);
        }
        if (onDismiss != null)
        {
            onDismiss();
        }
        // Clearing the action makes each cached share fire at most once. onDismiss is kept until
        // the next show resets it.
        action = string.Empty;

        parameter = null;
    }

    public void CacheSharingValues(string action, Dictionary<string, string> parameter)
    {
        this.action = action;
        this.parameter = parameter;
    }
}

/// <summary>
/// Serializable so that the icons array can be filled in the Inspector, pairing each FB_SHARE_ICON
/// value with the sprite SetImageIcon assigns.
/// </summary>
[System.Serializable]
public class ICON_ENUM_PAIR
{
    [SerializeField]
    private FB_SHARE_ICON iconType;

    [SerializeField]
    private Sprite icon;

    public FB_SHARE_ICON IconType
    {
        get
        {
            return iconType;
        }
    }

    public Sprite Icon
    {
        get
        {
            return icon;
        }
    }

}
