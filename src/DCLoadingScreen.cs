/*
 * Loading-screen overlay that plays entry and exit sounds and animations. Showing clears the
 * message bubble and fills it if the selected level has a loading message, then grows a bar and
 * slides a fish in over two seconds. Hiding swaps to the exit animation. Both paths end in a
 * shared coroutine that fires the pending show callback once and updates the display flags.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class DCLoadingScreen : AScreen
{
	public string Text
	{
		get 
		{
			return loadingText.text;
		}
		set{
            loadingText.text = value;
        }
    }

    // Unity's Primitive components
	[SerializeField]
	BoxCollider loadingCollider;

	// Text
	[SerializeField]
	Text loadingText;

    // Images
    [SerializeField]
	Image loadingImage;
	[SerializeField]
	Image loadingFish;

	// Animators
	[SerializeField]
	Animator enterAnimation;
	[SerializeField]
	Animation exitAnimation;

	// Variables

	[SerializeField]
	float duration = 1.0f;

	float currentTime;

	[SerializeField]
	float offset = 10.0f;

    // GameObjects
    [SerializeField]
	GameObject textBubble;

	protected override void ShowAnimation()
	{
		base.ShowAnimation();

		DCSoundManager.GetInstance().PlaySfx("LoaderIn", true); 

		// Only one of the two animation objects is active at a time; showing enables the entry one
		// and hiding enables the exit one.
		exitAnimation.gameObject.SetActive(false);
        
        enterAnimation.gameObject.SetActive(true);

		Text = string.Empty;

        textBubble.SetActive(false); 
        
        // The bubble stays hidden unless a level above zero is selected and its data has a
        // non-empty loading message.
        if (PlayerProfile.GetInstance().SelectedLevel > 0) 
        { 
            var levelData = AdventureMapLoader.GetInstance().GetRawDCLevelData(PlayerProfile.GetInstance().SelectedLevel);
            if (levelData != null && !string.IsNullOrEmpty(levelData.loadingMessage)) 
            { 
                Text = levelData.loadingMessage; 
	            textBubble.SetActive(true);
            }  
        }

        isDisplayed = true;

        // The bar starts at zero width and the fish 385 units to the left; both tweens run for 2
        // seconds, matching the delay passed to the coroutine below, so the callback fires as they
        // finish.
        loadingImage.transform.localScale = new Vector3(0f, 1f, 1f);
        loadingFish.transform.localPosition = new Vector3(-385f, 0f, 1f);

        HOTween.To(loadingImage.transform, 2f,
            new TweenParms()
                .Prop("localScale", Vector3.one));

        HOTween.To(loadingFish.transform, 2f,
            new TweenParms()
                .Prop("localPosition", Vector3.zero));

        StartCoroutine(DelayLoadingScreen(2f, isShowing: true));
	}

	protected override void HideAnimation()
	{
        base.HideAnimation();

        DCSoundManager.GetInstance().PlaySfx("LoaderOut", true); 

		currentTime = 0f;

		enterAnimation.gameObject.SetActive(false);
        exitAnimation.gameObject.SetActive(true);
        
        StartCoroutine(DelayLoadingScreen(1f, isShowing: false));
    }

    private IEnumerator DelayLoadingScreen(float duration, bool isShowing)
    {
        // The duration parameter hides the serialized field of the same name, so only the passed
        // value sets the wait.
        yield return new WaitForSeconds(duration);

        // The callback is cleared after it runs, so a later show or hide does not fire it again.
        if (onShowCallback != null)
        {
            onShowCallback();
            onShowCallback = null;
        }

        isAnimating = false;
        isDisplayed = isShowing;
    }
}
