/*
 * Grows and shrinks a dialogue bubble by tweening its size, hiding the text while it moves.
 * isDisplayed records the target state and isAnimating whether a tween is running. A repeat call
 * toward the same state is ignored, and a call toward the other state first finishes the running
 * tween.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class SpeechBubble : MonoBehaviour
{
    /// <summary>
    /// Open size is 400 by 205 and closed size is 100 by 105; both tweens last 0.25 seconds.
    /// </summary>
    private const float openWidth = 400f;
    private const float openHeight = 205f;
    private const float hideWidth = 100f;
    private const float hideHeight = 105f;
    private const float bubbleAnimation = 0.25f;

    [SerializeField]
    private GameObject bubbleTail;
    [SerializeField]
    private GameObject inactiveIcon;
    [SerializeField]
    private GameObject gameBubble;
    [SerializeField]
    private Text dialogText;

    /// <summary>
    /// Kept so a reversing call can finish and kill it.
    /// </summary>
    private Tweener currentTween;
    private bool isDisplayed;
    private bool isAnimating;

    public bool IsDisplayed
    {
        get { return isDisplayed; }
    }

    public bool IsAnimating
    {
        get { return isAnimating; }
    }

    public void SetText(string text)
    {
        dialogText.text = text;
    }

    public void ShowBubble()
    {
        if (isAnimating && isDisplayed)
        {
            return;
        }
        if (isAnimating && !isDisplayed)
        {
            if (currentTween != null)
            {
                // Completing before Kill jumps the closing bubble to its end size, so the open
                // tween starts from the full closed size.
                currentTween.Complete();
                currentTween.Kill();
                currentTween = null;
            }
        }
        if (isDisplayed)
        {
            return;
        }

        isAnimating = true;
        // Set at the start, so a HideBubble call mid-open sees the bubble as displayed and
        // reverses it.
        isDisplayed = true;
        // When an inactive icon exists it is hidden on open and the tail is left alone; otherwise
        // the tail is shown.
        if (inactiveIcon == null)
        {
            if (bubbleTail != null)
            {
                bubbleTail.SetActive(true);
            }
        }
        else
        {
            inactiveIcon.SetActive(false);
        }
        // Text stays hidden until the open tween completes, so it never shows in a half-sized
        // bubble.
        dialogText.gameObject.SetActive(false);

        Vector2 vector = new Vector2(openWidth, openHeight);
        TweenParms tween = new TweenParms();
        tween.Prop("sizeDelta", vector);
        tween.Ease(EaseType.EaseOutCubic);
        tween.OnComplete(() =>
        {
            isAnimating = false;
            dialogText.gameObject.SetActive(true);
        });
        // sizeDelta is a RectTransform property, so gameBubble must carry a RectTransform.
        currentTween = HOTween.To(gameBubble.transform, bubbleAnimation, tween);
    }

    public void HideBubble()
    {
        if (isAnimating && !isDisplayed)
        {
            return;
        }
        if (isAnimating && isDisplayed)
        {
            if (currentTween != null)
            {
                currentTween.Complete();
                currentTween.Kill();
                currentTween = null;
            }
        }
        if (!isDisplayed)
        {
            return;
        }

        isAnimating = true;
        isDisplayed = false;
        // Text hides at once on close, unlike on open, where it waits for the tween.
        dialogText.gameObject.SetActive(false);

        Vector2 vector = new Vector2(hideWidth, hideHeight);
        TweenParms tween = new TweenParms();
        tween.Prop("sizeDelta", vector);
        tween.Ease(EaseType.Linear);
        // Closing restores the idle look at the end: the icon reappears, or if there is no icon,
        // the tail is hidden.
        tween.OnComplete(() =>
        {
            isAnimating = false;
            if (inactiveIcon == null)
            {
                if (bubbleTail != null)
                {
                    bubbleTail.SetActive(false);
                }
            }
            else
            {
                inactiveIcon.SetActive(true);
            }
        });
        currentTween = HOTween.To(gameBubble.transform, bubbleAnimation, tween);
    }
}
