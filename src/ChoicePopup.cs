/*
 * Two-choice popup: callers fill the title, the message and both labels with SetTexts, and store
 * one action per choice with SetupChoices.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

/// <summary>
/// Choice popup.
/// An informative popup giving 2 choices.
/// </summary>
public class ChoicePopup : uGUIScreen
{
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text messageText;

    [SerializeField]
    private Text choice1Text;

    [SerializeField]
    private Text choice2Text;

    private Action onChoice1;
    private Action onChoice2;

    protected override void OnShowSetup ()
    {
        base.OnShowSetup();
    }
    
    protected override void OnHideWrapUp ()
    {
        base.OnHideWrapUp();
    }

    /// <summary>
    /// Setups the choices. Tips: You can use a lambda expression.
    /// </summary>
    /// <param name="choice1">Choice1.</param>
    /// <param name="choice2">Choice2.</param>
    public void SetupChoices (Action choice1, Action choice2)
    {
        onChoice1 = choice1;
        onChoice2 = choice2;
    }

    /// <summary>
    /// Sets the texts.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="message">Message.</param>
    /// <param name="choice1">Choice1.</param>
    /// <param name="choice2">Choice2.</param>
    public void SetTexts (string title = "", string message = "", string choice1 = "", string choice2 = "")        // Tips: Optional parameters
    {
        // Every argument defaults to empty, so any text left out is hidden; for example,
        // SetTexts("Quit?", choice1: "Yes") hides the message and the second label.
        SetString(titleText, title);
        SetString(messageText, message);
        SetString(choice1Text, choice1);
        SetString(choice2Text, choice2);
    }

    /// <summary>
    /// A null or empty string blanks the Text and deactivates its GameObject. A non-empty
    /// value sets the text and reactivates the GameObject.
    /// </summary>
    private void SetString (Text text, string msg)
    {
        if (string.IsNullOrEmpty(msg))
        {
            text.text = string.Empty;
            text.gameObject.SetActive(false);
        }
        else
        {
            text.text = msg;
            text.gameObject.SetActive(true);
        }
    }
}
