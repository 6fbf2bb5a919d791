/*
 * A map chest that, once its level is reached, grants the gold and pearls in its data record and
 * flies one token per unit into the HUD counters. Awake loads the record by boxId, picks the
 * redeemed, idle or locked animation and button state, and spawns one hidden reward object per
 * unit of reward. rewardObjects and rewardTypes are kept as parallel lists. Redeem passes tutorial
 * gating and the unlock check, then commits and saves the reward before any animation. It then
 * pans the camera and animates every token, and the last token's sequence pans the camera back to
 * the latest unlocked level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// Mystery box on the map that rewards the player with pearls and gold once it is unlocked.
/// </summary>
public class DCMapMysteryBox : MonoBehaviour
{

    #region Exposed Variables

    /// <summary>
    /// Tags each spawned token so the animation knows which HUD icon it flies to and which counter
    /// it bumps.
    /// </summary>
    enum BoxRewardType
    {
        Pearl,
        Gold
    };

    /// <summary>
    /// The unique mystery box identifier specified in the JSON data for mystery boxes.
    /// </summary>
    [SerializeField]
    string boxId;

    /// <summary>
    /// Parallel to rewardObjects: entry i is the type of rewardObjects[i], and AnimationProper
    /// reads both lists with the same index, so they must stay the same length and order.
    /// </summary>
    [SerializeField]
    List<DCMapMysteryBox.BoxRewardType> rewardTypes = new List<DCMapMysteryBox.BoxRewardType>();

    /// <summary>
    /// Mystery box data that contains the unlocking level and the rewards.
    /// </summary>
    DCMysteryBoxData mysteryBoxData;

    /// <summary>
    /// Container for the collect button.
    /// </summary>
    [SerializeField]
    GameObject collectButton;

    /// <summary>
    /// The animation for the mystery box model.
    /// </summary>
    [SerializeField]
    Animation animationObject;

    /// <summary>
    /// Filled in Awake with one instance per unit of reward. For example pearlReward 3 and
    /// goldReward 2 give five objects: three pearls, then two coins.
    /// </summary>
    [SerializeField]
    List<GameObject> rewardObjects;

    [SerializeField]
    GameObject pearlRewardObjectPrefab;

    [SerializeField]
    GameObject goldReawardPrefab;

    #endregion

    #region Public Methods

    /// <summary>
    /// Redeem this mystery box and reward the player.
    /// </summary>
    public void Redeem()
    {
        // During a tutorial the tutorial system may veto this click, and a false answer stops the
        // redeem before anything is granted.
        if(TutorialSystem.Instance != null)
        {
            if(TutorialSystem.Instance.IsInTutorial)
            {
                if (!TutorialSystem.Instance.OnButtonClick(this.GetType().Name.ToString(), "Redeem"))
                    return;
            }
        }

        // A locked box ignores the click, so nothing is granted even if the button is visible.
        if (!IsUnlocked())
        {
            return;
        }

        // The profile is changed and saved first; the animation that follows only changes the HUD
        // text labels.
        RewardPlayer();
        PlayRewardAnimation();
        AnalyticsManager.GetInstance().GetAnalytics().FunnelCollectTreasure();
    }

    /// <summary>
    /// The attribute also lets this be run from the component's context menu in the editor.
    /// </summary>
    [ContextMenu("Animation sil vous plait")]
    void PlayRewardAnimation()
    {
        // Pans the map camera to the box over one second. One callback turns off map camera
        // interaction and the other starts AnimationProper, so the tokens burst only once the pan
        // is involved.
        TutorialSystem.Instance.PanCameraAction(AdventureMapController.GetInstance().MapCameraPan.gameObject,
            this.gameObject.transform.position, 
            1f, 
            () => { 
                TutorialSystem.Instance.SetActiveMapCameraInteraction (false, false); 
            }, 
            () => { AnimationProper(); });
    }

    void AnimationProper()
    {
        DCSoundManager.GetInstance().PlaySfx("PearlGather", true);
        animationObject.Play("mysteryBox_active");

        uMapHUDView mapHud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance(UGUIScreenId.MapHUD) as uMapHUDView;

        for (int i = 0; i < rewardObjects.Count; i++)
        {
            GameObject reward = rewardObjects[i];

            // Each token is reset to full size two units above the box (it is parented to the box)
            // so every run starts from the same spot.
            reward.transform.localScale = Vector3.one;
            reward.transform.localPosition = new Vector3(0, 2, 0);
            reward.SetActive(false);

            // Converts the position seen by the map camera into the HUD camera's world space
            // through screen coordinates, so the token appears over the box while on the overlay;
            // z is zeroed to sit on that plane.
            Vector3 ppos = AdventureMapController.GetInstance().MapCameraProperty.camera.WorldToScreenPoint(reward.transform.position);

            Vector3 goalPos = AdventureMapController.GetInstance().MapHudCamera.ScreenToWorldPoint(ppos);
            goalPos.z = 0;

            reward.transform.position = goalPos;

            Vector3 targetPos = reward.transform.position;
            // A random point 2 to 3 units below the start and up to 3 units to either side. For
            // example, a start of (0,4) with offsets 1.5 and -2.5 gives mid (1.5,1.5).
            Vector3 mid = new Vector3(reward.transform.position.x + UnityEngine.Random.Range(-3f, 3f),
                reward.transform.position.y + UnityEngine.Random.Range(-2f, -3f),
                targetPos.z);

            Vector3 moveToTarget = Vector3.zero;
            // Works only while rewardTypes has at least as many entries as rewardObjects.
            BoxRewardType rewardTupeRightNow = rewardTypes[i];
            switch (rewardTupeRightNow)
            {
                case BoxRewardType.Pearl:
                    moveToTarget = DCMapCanvas.GetInstance().StatusLayer.PearlImage.rectTransform.position;
                    break;
                case BoxRewardType.Gold:
                    moveToTarget = DCMapCanvas.GetInstance().StatusLayer.CoinImage.rectTransform.position;
                    break;
                default:
                    break;
            }

            // Three-point curve from the start to mid. The middle point's x is halfway, and its y
            // is the start y plus the absolute half-sum of both y values. With start (0,4) and mid
            // (1.5,1.5) that is (0.75, 4 + 2.75 = 6.75), so the token arcs upward before dropping.
            Vector3[] path = new Vector3[]
                {
                    targetPos,
                    new Vector3((targetPos.x + mid.x)/2.0f, targetPos.y + Mathf.Abs((targetPos.y + mid.y)/2), mid.z),
                    mid
                };

            PlugVector3Path plug = new PlugVector3Path(path, PathType.Curved);

            // COMPOSE ANIMATION
            Sequence seq = new Sequence();
            // Every token waits one second before it moves.
            seq.AppendInterval(1f);

            // GIVE OUTWARD FORCE
            if (i == rewardObjects.Count - 1)
            {
                // The last token waits 0.61 s, just past the 0–0.6 s random delay of the others.
                // All other steps last the same, so its sequence, which carries the final
                // callback, ends after every other one.
                seq.AppendInterval(0.61f);
            }
            else
            {
                seq.AppendInterval(UnityEngine.Random.Range(0f, 0.6f));
            }

            // The token is activated only when this tween starts, so it stays hidden through the
            // delays; it follows the curve over one second.
            seq.Append(HOTween.To(reward.transform, 
                1f, 
                new TweenParms()
                    .Prop("position", plug)
                    .Prop("localScale", Vector3.one)
                    .Ease(EaseType.EaseOutCubic)
                    .OnStart(() => { reward.SetActive(true); }))); 

            // WAIT
            seq.AppendInterval(1f);

            // ANIMATE
            seq.Append(HOTween.To(reward.transform,
                0.5f,
                new TweenParms()
                    .Prop("position", moveToTarget)
                    .OnComplete(() =>
                        {
                            // Each arrival adds one to the displayed counter by parsing the label
                            // text, so the label must hold a plain integer or int.Parse throws.
                            switch (rewardTupeRightNow)
                            {
                                case BoxRewardType.Pearl:
                                    DCSoundManager.GetInstance().PlaySfx("GotPearl");
                                    DCMapCanvas.GetInstance().StatusLayer.PearlText.text = 
                                        ( int.Parse(DCMapCanvas.GetInstance().StatusLayer.PearlText.text) + 1).ToString();
                                    break;
                                case BoxRewardType.Gold:
                                    DCSoundManager.GetInstance().PlaySfx("GoldGot", false);
                                    DCMapCanvas.GetInstance().StatusLayer.GoldText.text = 
                                        (int.Parse(DCMapCanvas.GetInstance().StatusLayer.GoldText.text) + 1).ToString();
                                    break;
                                default:
                                    break;
                            }
                        })));

            // ANIMATE
            seq.Append(HOTween.To(reward.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero)));

            // LAST ONE ONLY
            if (i == rewardObjects.Count - 1)
            {
                // Only the last sequence gets this callback. It hides its token, clears the
                // tutorial, and pans to the marker closest to the last unlocked level, where the
                // second callback turns camera interaction back on.
                seq.ApplyCallback(CallbackType.OnComplete, () => 
                    { 
                        reward.SetActive(false);
                        TutorialSystem.Instance.Clear();
                        MapCube node = AdventureMapController.GetInstance().MapMarkers.GetCubeMarkerClosestToLevel(PlayerProfile.GetInstance().GetLastUnlockedLevel());
                        TutorialSystem.Instance.PanCameraAction(AdventureMapController.GetInstance().MapCameraPan.gameObject,
                            node.gameObject.transform.position, 1f, () => { TutorialSystem.Instance.SetActiveMapCameraInteraction(false, false); }, 
                            () => { TutorialSystem.Instance.SetActiveMapCameraInteraction(true, true); } );
                    }
                );
            }

            // Each token's sequence plays on its own, and all of them start in the same frame.
            seq.Play();
        }
    }

    void RewardPlayer()
    {
        // Marks the box redeemed first and hides the button so it cannot be pressed again.
        PlayerProfile.GetInstance().SetMysteryBoxRedeem(mysteryBoxData.boxId, true);
        collectButton.SetActive(false);

        // Analytics for both gold and pearls gets the balance from before the amount is added.
        AnalyticsManager.GetInstance().GetAnalytics().GoldGain(mysteryBoxData.goldReward, DCAnalytics.GoldSource.Chest, PlayerProfile.GetInstance().GetGold());

        PlayerProfile.GetInstance().AddGold(mysteryBoxData.goldReward, mysteryBoxData.boxId);

        int r = mysteryBoxData.pearlReward;

        AnalyticsManager.GetInstance().GetAnalytics().PearlGain(r, DCAnalytics.PearlSource.Chest, PlayerProfile.GetInstance().Pearls);
        PlayerProfile.GetInstance().Pearls += r;

        // Make sure to save
        PlayerProfile.GetInstance().Save();
    }

    /// <summary>
    /// Determines whether or not the player can open this mystery box.
    /// </summary>
    public bool IsUnlocked()
    {
        // Locked only when the unlocking level has no stars and unlockingLevel + 1 exceeds the
        // last unlocked level. For example, with unlockingLevel 5 the box opens once level 5 has a
        // star or the last unlocked level reaches 6.
        if (PlayerProfile.GetInstance().GetStarsForLevel(mysteryBoxData.unlockingLevel) < 1 
            && mysteryBoxData.unlockingLevel + 1 > PlayerProfile.GetInstance().GetLastUnlockedLevel())
        {
            return false;
        }

        return true;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Initialize loads the data first, because UpdateDisplay and SetupRewardEffects both read
    /// mysteryBoxData.
    /// </summary>
    void Awake()
    {
        Initialize();
    }

    void LoadMysteryBoxData()
    {
        mysteryBoxData = DCMysteryBoxDataManager.GetInstance().GetMysteryBoxData(boxId);
    }

    void Initialize()
    {
        // Load mystery box data.
        LoadMysteryBoxData();
        UpdateDisplay();
        SetupRewardEffects();
    }

    void SetupRewardEffects()
    {
        uMapHUDView mapHud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance(UGUIScreenId.MapHUD) as uMapHUDView;

        // Generate pearl instances.
        if (mysteryBoxData.pearlReward > 0)
        {
            // A zero or negative reward spawns no tokens of that kind.
            for (int i = 0; i < mysteryBoxData.pearlReward; i++)
            {
                GameObject newPearl = Instantiate(pearlRewardObjectPrefab) as GameObject;
                rewardObjects.Add(newPearl);
                rewardTypes.Add(BoxRewardType.Pearl);
                newPearl.SetActive(false);
                // Puts the token and all its children on the OverlayUI layer.
                DCMapMysteryBox.SetLayerRecursively(newPearl, "OverlayUI");
                // Parenting to the box makes the local position set in AnimationProper relative to
                // the box.
                newPearl.transform.parent = this.transform;
            }
        }

        if (mysteryBoxData.goldReward > 0)
        {
            for (int i = 0; i < mysteryBoxData.goldReward; i++)
            {
                GameObject newGoldCoin = Instantiate(goldReawardPrefab) as GameObject;
                rewardObjects.Add(newGoldCoin);
                rewardTypes.Add(BoxRewardType.Gold);
                newGoldCoin.SetActive(false);
                DCMapMysteryBox.SetLayerRecursively(newGoldCoin, "OverlayUI");
                newGoldCoin.transform.parent = this.transform;
            }
        }
    }

    /// <summary>
    /// GetComponentsInChildren with true covers the root and inactive descendants, so the whole
    /// hierarchy gets the layer.
    /// </summary>
    public static void SetLayerRecursively(GameObject go, string layerString)
    {
        int layer = LayerMask.NameToLayer(layerString);
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layer;
        }
    }

    void UpdateDisplay()
    {
        // Three states: redeemed shows the redeemed pose, unlocked shows idle with the button, and
        // otherwise the box is locked with no button.
        bool isRedeemed = PlayerProfile.GetInstance().IsMysteryBoxRedeemed(mysteryBoxData.boxId);

        if (isRedeemed)
        {
            animationObject.gameObject.SetActive(true);
            collectButton.SetActive(false);
            animationObject.Play("mysteryBox_redeemed");
        }
        else
        {
            animationObject.gameObject.SetActive(true);
            if (IsUnlocked())
            {
                animationObject.Play("mysteryBox_idle");
                collectButton.SetActive(true);
            }
            else
            {
                animationObject.Play("mysteryBox_locked");
                collectButton.SetActive(false);
            }
        }
    }

    #endregion
    /// <summary>
    /// Returns true for an unredeemed, unlocked box whose focus is not yet completed while the map
    /// is not zooming. With autoFocus it also starts the camera focus, and passing false only
    /// tests.
    /// </summary>
    public bool CheckForFocus(bool autoFocus = true)
    {
        if( PlayerProfile.GetInstance().IsMysteryBoxRedeemed(mysteryBoxData.boxId) )
            return false;

        if (!IsUnlocked())
            return false;

        if ((!AdventureMapController.GetInstance().IsZooming)
            && !PlayerProfile.GetInstance().IsFocusCompleted(boxId))
        {
            if (autoFocus)
            {
                MapElementFocus.FocusOnTarget(boxId, "cam_mapCam", this.gameObject.name);
            }
            return true;
        }

        return false;
    }

}
