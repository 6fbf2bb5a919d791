/*
 * Reward popup that shows a currency icon, an amount and a header. Awake maps each currency to its
 * sprite, UpdateDisplay fills the view, and OnConfirmClicked hides the popup before running the
 * confirm listener. When hiding completes, the dismiss listener runs and then all listeners are
 * cleared, so callers must register them again for each showing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ClaimSuccessDialog : View, DialogInterface
{
    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private Text rewardValueText;

    [SerializeField]
    private Text headerText;

    [SerializeField]
    private Sprite heartSprite;

    [SerializeField]
    private Sprite goldSprite;

    [SerializeField]
    private Sprite pearlSprite;

    private Action onConfirmAction;
    private Action onCancelAction;
    private Action onDismissAction;

    /// <summary>
    /// NONE maps to null so that every CurrencyType has an entry; UpdateDisplay rejects NONE before
    /// any lookup.
    /// </summary>
    private Dictionary<InsufficientDialog.CurrencyType, Sprite> spriteTable;

    private void Awake()
    {
        spriteTable = new Dictionary<InsufficientDialog.CurrencyType, Sprite>();
        spriteTable.Add(InsufficientDialog.CurrencyType.HEART, heartSprite);
        spriteTable.Add(InsufficientDialog.CurrencyType.GOLD, goldSprite);
        spriteTable.Add(InsufficientDialog.CurrencyType.PEARL, pearlSprite);
        spriteTable.Add(InsufficientDialog.CurrencyType.NONE, null);
    }

    public override void OnHideCompleted()
    {
        base.OnHideCompleted();
        if (onDismissAction != null)
        {
            onDismissAction();
        }
        onConfirmAction = null;
        onCancelAction = null;
        onDismissAction = null;
    }

    public void SetOnConfirmListener(Action action)
    {
        onConfirmAction = action;
    }

    public void SetOnCancelListener(Action action)
    {
        Debug.LogError("On Cancel action not implemented!");
    }

    public void SetOnDismissListener(Action action)
    {
        onDismissAction = action;
    }

    public void SetMessage(string message)
    {
        Debug.LogError("SetMessage() not implemented. Use UpdateDisplay() instead!");
    }

    /// <summary>
    /// For example, GOLD with 50 shows the gold sprite, "50" and "GOLD ADDED!". NONE only logs an
    /// error and leaves the previous display in place.
    /// </summary>
    public void UpdateDisplay(InsufficientDialog.CurrencyType currencyType, int rewardValue)
    {
        if (currencyType == InsufficientDialog.CurrencyType.GOLD)
        {
            iconImage.sprite = spriteTable[currencyType];
            rewardValueText.text = rewardValue.ToString();
            headerText.text = "GOLD ADDED!";
        }
        else if (currencyType == InsufficientDialog.CurrencyType.PEARL)
        {
            iconImage.sprite = spriteTable[currencyType];
            rewardValueText.text = rewardValue.ToString();
            headerText.text = "PEARL ADDED!";
        }
        else if (currencyType == InsufficientDialog.CurrencyType.HEART)
        {
            iconImage.sprite = spriteTable[currencyType];
            rewardValueText.text = rewardValue.ToString();
            headerText.text = "HEART ADDED!";
        }
        else
        {
            Debug.LogError("Currency type unknown!");
        }
    }

    /// <summary>
    /// The dismiss listener also runs once this hide completes.
    /// </summary>
    public void OnConfirmClicked()
    {
        Hide();

        if (onConfirmAction != null)
        {
            onConfirmAction();
        }
    }
}
