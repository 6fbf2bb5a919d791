/*
 * Plays a level-up scene for the gachapon creature named by the static pubIdToEvolve. Awake builds
 * the display by loading two prefabs from Resources, one for the previous level and one for the
 * current level, and shows only the older one. Start then hides the transition screen and calls
 * Evolve, which fades in a full-screen overlay. After 3.8 seconds a coroutine fades the overlay
 * out, reveals the new form, and pops in the level-up text and back button. BackToMap saves the
 * profile and loads the "Bubblepedia" scene behind a loading screen.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine.UI;

public class DCEvolutionScreen : MonoBehaviour {

    /// <summary>
    /// Read in Awake, so it must be set before this scene loads; it picks both the gachapon data
    /// entry and the prefab paths.
    /// </summary>
    public static string pubIdToEvolve;

    [SerializeField]
    private Transform pubPrefabParentTransform;

    [SerializeField]
    private GameObject fishObjectOneLevelDown, fishObjectCurrentLevel;
    /// <summary>
    /// Each is taken from the "view_offset/main" child of its instantiated prefab in SetupDisplay.
    /// </summary>
    private Animator animatorOneLevelDown, animatorCurrentLevel;

    [SerializeField]
    private Button buttonBack;

    [SerializeField]
    private Text levelUpText;

    [SerializeField]
    private SpriteRenderer blackOverlay;

    void Awake()
    {
        SetupDisplay();
    }

	// Use this for initialization
	void Start () {
        BCTransitionHandler.Instance.HideActiveScreen();
        Evolve();
	}

    /// <summary>
    /// Tweens the overlay to white with zero alpha over one second, then deactivates it so it stops
    /// covering the scene.
    /// </summary>
    void HideBlackOverlay()
    {
        blackOverlay.gameObject.SetActive(true);

        Color newColor = Color.white;
        newColor.a = 0;
        
        HOTween.To(blackOverlay, 1, new TweenParms()
            .Prop("color", newColor)
            .OnComplete(delegate()
        {
            blackOverlay.gameObject.SetActive(false);
        }));
    }

    /// <summary>
    /// Starts from transparent white and tweens to opaque white over one second, hiding the swap
    /// between the two forms.
    /// </summary>
    void ShowBlackOverlay()
    {
        blackOverlay.gameObject.SetActive(true);

        Color startColor = Color.white;
        startColor.a = 0;
        blackOverlay.color = startColor;

        Color newColor = Color.white;

        HOTween.To(blackOverlay, 1, new TweenParms()
            .Prop("color", newColor)
            .OnComplete(delegate()
        {
            
        }));
    }

    public void Evolve()
    {
        animatorOneLevelDown.SetTrigger("evolved");
        
        DCSoundManager.GetInstance().PlaySfx("PUBEvolve", loop: true, volume: .3f);

        ShowBlackOverlay();
        // The overlay is fully opaque after one second; at 3.8 seconds it starts fading out as the
        // new form is activated.
        StartCoroutine(DelayedAction(3.8f, delegate() {
            HideBlackOverlay();
            fishObjectCurrentLevel.SetActive(true);

            // Scaled to zero before activation so they appear from nothing, then grow to full
            // scale over 0.3 seconds.
            levelUpText.gameObject.transform.localScale = Vector3.zero;
            buttonBack.gameObject.transform.localScale = Vector3.zero;

            levelUpText.gameObject.SetActive(true);
            buttonBack.gameObject.SetActive(true);

            HOTween.To(levelUpText.gameObject.transform, .3f, new TweenParms()
                .Prop("localScale", Vector3.one)
                .Ease(EaseType.EaseInOutQuad)
            );

            HOTween.To(buttonBack.gameObject.transform, .3f, new TweenParms()
                .Prop("localScale", Vector3.one)
                .Ease(EaseType.EaseInOutQuad)
            );
        }));
    }

    /// <summary>
    /// Waits the given seconds of game time, then runs the action once.
    /// </summary>
    static IEnumerator DelayedAction(float secondsDelay, System.Action delayedAction) {
        yield return new WaitForSeconds(secondsDelay);
        delayedAction.Invoke();
    }

    public void BackToMap()
    {
        PlayerProfile.GetInstance().Save();
        // Saving first keeps the new level in the profile before the scene changes.
        BCTransitionHandler.Instance.ShowLoadingScreen(LoadAdventureMap);
    }

    void LoadAdventureMap()
    {
        // With a Pro license the scene loads asynchronously; otherwise it loads synchronously.
        if (Application.HasProLicense())
        {
            Application.LoadLevelAsync("Bubblepedia");
        }
        else
        {
            Application.LoadLevel("Bubblepedia");
        }
    }

    public void SetupDisplay()
    {
        DCGachaponData gachaponData = DCGachaponDataManager.GetInstance().GetGachaponData(pubIdToEvolve);
        int pubLevel = PlayerProfile.GetInstance().GetGachaponLevel(pubIdToEvolve);

        // For level 3 the two paths end in "_2" and "_3", so a prefab must exist for every level
        // below the current one.
        string previousLevelPrefabPath = "Prefabs/Gachapon/" + pubIdToEvolve + "_" + (pubLevel - 1);
        string currentLevelPrefabPath = "Prefabs/Gachapon/" + pubIdToEvolve + "_" + (pubLevel);
        Vector3 scale = new Vector3(2, 2, 2);
        

        GameObject fishPrefabCurrent = Resources.Load(previousLevelPrefabPath) as GameObject;
        fishObjectOneLevelDown = Instantiate(fishPrefabCurrent) as GameObject;
        fishObjectOneLevelDown.transform.parent = pubPrefabParentTransform;
        fishObjectOneLevelDown.transform.localPosition = Vector3.zero;
        fishObjectOneLevelDown.transform.localScale = scale;

        this.fishObjectOneLevelDown.SetActive(true);
        // Both prefabs need an Animator on a child at "view_offset/main", or this lookup fails.
        animatorOneLevelDown = fishObjectOneLevelDown.transform.Find("view_offset/main").GetComponent<Animator>();

        GameObject fishPrefabNext = Resources.Load(currentLevelPrefabPath) as GameObject;
        fishObjectCurrentLevel = Instantiate(fishPrefabNext) as GameObject;
        fishObjectCurrentLevel.transform.parent = pubPrefabParentTransform;
        fishObjectCurrentLevel.transform.localPosition = Vector3.zero;
        fishObjectCurrentLevel.transform.localScale = scale;

        this.fishObjectCurrentLevel.SetActive(false);

        animatorCurrentLevel = fishObjectCurrentLevel.transform.Find("view_offset/main").GetComponent<Animator>();

        // For level 3 this shows the display name, a line break, then "LEVEL 3!".
        levelUpText.text = gachaponData.displayName + "\nLEVEL " + pubLevel + "!";
        levelUpText.gameObject.SetActive(false);
        buttonBack.gameObject.SetActive(false);
    }
}
