/*
 * Dialog that reports a shortfall of hearts, gold or pearls, with a title, a body, an amount and
 * an icon, plus a confirm label with an optional currency icon. Awake builds the lookup tables
 * from currency to strings and sprites. OnShowStarted clears all listeners and resets the confirm
 * button to a plain "OK", so setup calls must come after the show starts. Confirm and cancel
 * clicks hide the dialog before running their own listener, and the dismiss listener runs whenever
 * a hide completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InsufficientDialog : View, DialogInterface
{
    /// <summary>
    /// NONE marks a confirm button without a currency icon; it maps to a null sprite and has no
    /// strings.
    /// </summary>
    public enum CurrencyType
    {
        HEART,
        GOLD,
        PEARL,
        NONE
    }

    private const string NOT_ENOUGH_HEART_STRING = "NOT ENOUGH HEARTS!";
    private const string NOT_ENOUGH_GOLD_STRING = "NOT ENOUGH GOLD!";
    private const string NOT_ENOUGH_PEARL_STRING = "NOT ENOUGH PEARLS!";

    private const string BODY_NOT_ENOUGH_GOLD_STRING = "Buy the missing gold?";
    private const string BODY_NOT_ENOUGH_PEARL_STRING = "Buy the missing pearls?";

    /// <summary>
    /// Horizontal shift of the confirm label, in anchored-position units, that leaves room for the
    /// currency icon beside it.
    /// </summary>
    private const float TEXT_OFFSET = 30f;

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text bodyText;

    [SerializeField]
    private Text valueText;

    [SerializeField]
    private Text confirmText;

    [SerializeField]
    private Image imageIcon;

    [SerializeField]
    private Image confirmIcon;

    [SerializeField]
    private Sprite heartSprite;

    [SerializeField]
    private Sprite goldSprite;

    [SerializeField]
    private Sprite pearlSprite;

    /// <summary>
    /// stringTable has no NONE entry and bodyStringTable holds only GOLD and PEARL, so SetDisplay
    /// needs GOLD or PEARL. Any other type makes the dictionary indexer throw KeyNotFoundException.
    /// </summary>
    private Dictionary<CurrencyType, string> stringTable;
    private Dictionary<CurrencyType, string> bodyStringTable;
    private Dictionary<CurrencyType, Sprite> spriteTable;

    private Action onConfirmAction;
    private Action onDismissAction;
    private Action onCancelAction;

    /// <summary>
    /// Cached in Awake from the confirm label, so UseCurrencyForConfirmation can move the label
    /// without a component lookup each time.
    /// </summary>
    private RectTransform textRect;

    private void Awake()
    {
        stringTable = new Dictionary<CurrencyType, string>();
        stringTable.Add(CurrencyType.HEART, NOT_ENOUGH_HEART_STRING);
        stringTable.Add(CurrencyType.GOLD, NOT_ENOUGH_GOLD_STRING);
        stringTable.Add(CurrencyType.PEARL, NOT_ENOUGH_PEARL_STRING);
        
        bodyStringTable = new Dictionary<CurrencyType, string>();
        bodyStringTable.Add(CurrencyType.GOLD, BODY_NOT_ENOUGH_GOLD_STRING);
        bodyStringTable.Add(CurrencyType.PEARL, BODY_NOT_ENOUGH_PEARL_STRING);

        spriteTable = new Dictionary<CurrencyType, Sprite>();
        spriteTable.Add(CurrencyType.HEART, heartSprite);
        spriteTable.Add(CurrencyType.GOLD, goldSprite);
        spriteTable.Add(CurrencyType.PEARL, pearlSprite);
        spriteTable.Add(CurrencyType.NONE, null);

        textRect = confirmText.GetComponent<RectTransform>();
    }

    public override void OnShowStarted()
    {
        base.OnShowStarted();
        onConfirmAction = onDismissAction = onCancelAction = null;

        UseCurrencyForConfirmation(CurrencyType.NONE, "OK");
    }

    #region DialogInterface Mirror
    /// <summary>
    /// actualValue is shown as given; for GOLD with 60 the dialog reads "NOT ENOUGH GOLD!", "Buy
    /// the missing gold?" and "60".
    /// </summary>
    public void SetDisplay(CurrencyType currencyType, int actualValue)
    {
        titleText.text = stringTable[currencyType];
        bodyText.text = bodyStringTable[currencyType];
        valueText.text = actualValue.ToString();
        imageIcon.sprite = spriteTable[currencyType];
    }

    /// <summary>
    /// Shows the difference instead of a given value: requiredBalance 100 with playerBalance 40
    /// displays 60.
    /// </summary>
    public void SetDisplay(CurrencyType currencyType, int requiredBalance, int playerBalance)
    {
        titleText.text = stringTable[currencyType];
        bodyText.text = bodyStringTable[currencyType];

        int diff = requiredBalance - playerBalance;
        valueText.text = diff.ToString();
        imageIcon.sprite = spriteTable[currencyType];
    }

    /// <summary>
    /// NONE centres the label at x = 0 and hides the icon, while any currency moves the label to
    /// TEXT_OFFSET and shows that currency's sprite. The field is reached through this because the
    /// parameter has the same name.
    /// </summary>
    public void UseCurrencyForConfirmation(CurrencyType currencyType, string confirmText)
    {
        if (currencyType == CurrencyType.NONE)
        {
            Vector3 position = textRect.anchoredPosition3D;
            position.x = 0;
            textRect.anchoredPosition3D = position;
        }
        else
        {
            Vector3 position = textRect.anchoredPosition3D;
            position.x = TEXT_OFFSET;
            textRect.anchoredPosition3D = position;
        }

        this.confirmText.text = confirmText;
        confirmIcon.gameObject.SetActive(currencyType != CurrencyType.NONE);
		confirmIcon.sprite = spriteTable[currencyType];
    }

    // di jangan dipakai
    public void SetMessage(string text)
    {
        Debug.LogError("Not implemented. Use SetDisplay() function");
    }

    public void SetOnConfirmListener(Action onConfirmAction)
    {
        this.onConfirmAction = onConfirmAction;
    }

    public void SetOnCancelListener(Action onCancelAction)
    {
        this.onCancelAction = onCancelAction;
    }

    public void SetOnDismissListener(Action onDismissAction)
    {
        this.onDismissAction = onDismissAction;
    }
    #endregion

    public void OnConfirmClicked()
    {
        Hide();
        if (onConfirmAction != null)
        {
            onConfirmAction();
        }
    }

    public void OnCancelClicked()
    {
        Hide();
        if (onCancelAction != null)
        {
            onCancelAction();
        }
    }

    /// <summary>
    /// Runs after every hide, including those from OnConfirmClicked and OnCancelClicked. The
    /// listeners are not cleared here, only by the next OnShowStarted.
    /// </summary>
    public override void OnHideCompleted()
    {
        base.OnHideCompleted();
        if (onDismissAction != null)
        {
            onDismissAction();
        }
    }
}
