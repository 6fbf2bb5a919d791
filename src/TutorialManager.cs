/*
 * Runs a step-by-step tutorial read from a JSON file, where each trigger in the data places masks,
 * animations, a mascot and a text box on screen until the caller ends it. LoadTutorial must come
 * first and resets triggerIdx to 0. PromptTriggerStart then builds the current trigger through
 * ParseTrigger, and PromptTriggerEnd tears it down and advances triggerIdx. Masks and animations
 * move between paired pool and used dictionaries: the Create methods take from a pool or
 * instantiate a prefab, the parse methods record and show the object, and RemoveUsedAssets hides
 * it and returns it to a pool. Every placed object is scaled, rotated and positioned by Parse.
 */
using UnityEngine;
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class TutorialManager : MonoBehaviour 
{
    [SerializeField]
    private Transform maskParent;
    [SerializeField]
    private Transform animParent;
    [SerializeField]
    private GameObject dimBackground;
    [SerializeField]
    private GameObject[] masksPrefab;
    [SerializeField]
    private GameObject[] animationPrefabs;
    [SerializeField]
    private Camera uiCamera;
    [SerializeField]
    private Camera tutorialCamera;
    [SerializeField]
    private DCMascotAnimation mascot;
    [SerializeField]
    private DCTextCtrl tutorialText;
    
    /// <summary>
    /// Set by Awake and nulled by OnDestroy, so Instance is null before the component wakes and
    /// after it is destroyed. If several instances exist, the last to wake is kept, and destroying
    /// any of them clears it.
    /// </summary>
    private static TutorialManager _instance = null;
    public static TutorialManager Instance { get { return _instance; } }

    private TutorialData tutorialData;
    /// <summary>
    /// Index of the current entry in tutorialData.triggers. LoadTutorial sets it to 0 and each
    /// PromptTriggerEnd adds one, so a value equal to triggers.Length means every trigger has been
    /// ended.
    /// </summary>
    private int triggerIdx;

    /// <summary>
    /// Idle masks, deactivated and keyed by GameObject name. maskUsed holds the masks shown by the
    /// current trigger under the same kind of key.
    /// </summary>
    private Dictionary<string, List<GameObject>> maskPool;
    private Dictionary<string, List<GameObject>> maskUsed;
    private Dictionary<string, List<GameObject>> animPool;
    private Dictionary<string, List<GameObject>> animUsed;
    /// <summary>
    /// Every entry is killed and the list cleared on RemoveUsedAssets and OnDestroy.
    /// </summary>
    private List<Sequence> sequences;
    /// <summary>
    /// True from the end of ParseTrigger until PromptTriggerEnd runs, so it marks the span in which
    /// a trigger is on screen.
    /// </summary>
    private bool hasEnteredTrigger = false;
    private string[] maskNames;
    private string[] animNames;
    
    /// <summary>
    /// Supplies the GameObject that Parse will transform; returning null makes Parse return null
    /// without touching anything.
    /// </summary>
    public delegate GameObject OnBaseTransformDataParsed(BaseTransformData bTransform);

    #region Accessors
    public DCMascotAnimation Mascot
    {
        get
        {
            return mascot;
        }
    }

    public DCTextCtrl TutorialText
    {
        get
        {
            return tutorialText;
        }
    }

    /// <summary>
    /// Built on first read from the prefab names in inspector order, then cached.
    /// </summary>
    public string[] MaskNames
    {
        get
        {
            if(maskNames == null)
            {
                maskNames = new string[masksPrefab.Length];
                for(int i = 0; i < masksPrefab.Length; ++i)
                    maskNames[i] = masksPrefab[i].name;
            }
            return maskNames;
        }
    }

    public string[] AnimationNames
    {
        get
        {
            if(animNames == null)
            {
                animNames = new string[animationPrefabs.Length];
                for(int i = 0; i < animationPrefabs.Length; ++i)
                    animNames[i] = animationPrefabs[i].name;
            }
            return animNames;
        }
    }

    public bool HasActiveTrigger
    {
        get
        {
            return hasEnteredTrigger;
        }
    }

    /// <summary>
    /// Example: with three triggers loaded, triggerIdx reaches 3 after three PromptTriggerEnd calls
    /// and this becomes true. Missing data or a missing trigger array also counts as finished.
    /// </summary>
    public bool IsCurrentTutorialFinished
    {
        get
        {
            if(tutorialData == null)
                return true;
            if(tutorialData.triggers == null)
                return true;
            return (triggerIdx >= tutorialData.triggers.Length);
        }   
    }

    /// <summary>
    /// False only while a trigger is on screen and one of its animations marked isClip still has
    /// hasCompletedClip unset, which ParseAnimation or TriggerAnimationComplete will set later.
    /// </summary>
    public bool IsCurrentClipFinished
    {
        get
        {
            if(!hasEnteredTrigger)
                return true;
            if(tutorialData == null)
                return true;
            if(tutorialData.triggers == null)
                return true;
            if(triggerIdx < 0 || triggerIdx >= tutorialData.triggers.Length)
                return true;
            if(tutorialData.triggers[triggerIdx].animations == null)
                return true;
            bool result = true;
            foreach(TutorialAnimation clip_anim in tutorialData.triggers[triggerIdx].animations)
            {
                if(clip_anim.isClip && !clip_anim.hasCompletedClip)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// GameState.Count serves as the "no current trigger" result for every out-of-range case.
    /// </summary>
    public DiggyCubesFlow.GameState CurrentTriggerEnterState
    {
        get
        {
            if(tutorialData == null)
                return DiggyCubesFlow.GameState.Count;
            if(tutorialData.triggers == null)
                return DiggyCubesFlow.GameState.Count;
            if(triggerIdx < 0 || triggerIdx >= tutorialData.triggers.Length)
                return DiggyCubesFlow.GameState.Count;
            return tutorialData.triggers[triggerIdx].enterOnState;
        }
    }

    /// <summary>
    /// Only a current trigger that exits by TAP restricts tiles; when finished or under any other
    /// exit type, every tile counts as highlighted. The y test floors before taking the absolute
    /// value. Example: a mask at (2.7, -3.2) floors to (2, -4) and so matches tile (2, 4), not (2,
    /// 3).
    /// </summary>
    public bool IsTileHighlighted(int tileX, int tileY)
    {
        if(IsCurrentTutorialFinished)
            return true;
        TutorialTrigger trigger = tutorialData.triggers[triggerIdx];
        if(trigger.exitBy != TRIGGER_EXIT_TYPE.TAP)
            return true;
        if(trigger.maskPositions == null)
            return false;
        foreach(MaskPosition pos in trigger.maskPositions)
        {
            if(Mathf.FloorToInt(pos.x) == tileX && Mathf.Abs(Mathf.FloorToInt(pos.y)) == tileY)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Falls back to TAP once no trigger is current, so callers always get a value.
    /// </summary>
    public TRIGGER_EXIT_TYPE ExitType
    {
        get
        {
            if(IsCurrentTutorialFinished)
                return TRIGGER_EXIT_TYPE.TAP;
            return tutorialData.triggers[triggerIdx].exitBy;
        }
    }
    #endregion

    #region MonoBehaviors
    /// <summary>
    /// The four dictionaries and the sequence list must exist before any parse or cleanup call,
    /// since none of those methods creates them.
    /// </summary>
    private void Awake()
    {
        _instance = this;

        maskPool = new Dictionary<string, List<GameObject>>();
        maskUsed = new Dictionary<string, List<GameObject>>();
        animPool = new Dictionary<string, List<GameObject>>();
        animUsed = new Dictionary<string, List<GameObject>>();
        sequences = new List<Sequence>();
    }

    /// <summary>
    /// Disposes the loaded data, destroys every pooled and in-use mask and animation, and kills all
    /// sequences before clearing the static instance.
    /// </summary>
    private void OnDestroy()
    {
        maskParent = null;
        dimBackground = null;
        masksPrefab = null;

        if(tutorialData != null)
        {
            tutorialData.Dispose();
            tutorialData = null;
        }

        foreach(KeyValuePair<string, List<GameObject>> key_val in maskPool)
        {
            key_val.Value.ForEach(m => Destroy(m));
            key_val.Value.Clear();
        }
        maskPool.Clear();

        foreach(KeyValuePair<string, List<GameObject>> key_val in maskUsed)
        {
            key_val.Value.ForEach(m => Destroy(m));
            key_val.Value.Clear();
        }
        maskUsed.Clear();

        foreach(KeyValuePair<string, List<GameObject>> key_val in animPool)
        {
            key_val.Value.ForEach(m => Destroy(m));
            key_val.Value.Clear();
        }
        animPool.Clear();

        foreach(KeyValuePair<string, List<GameObject>> key_val in animUsed)
        {
            key_val.Value.ForEach(m => Destroy(m));
            key_val.Value.Clear();
        }
        animUsed.Clear();

        maskPool = maskUsed = animPool = animUsed = null;
        mascot = null;

        sequences.ForEach(s => s.Kill());
        sequences.Clear();
        sequences = null;
        _instance = null;
    }
    #endregion
    #region Lifecycle
    /// <summary>
    /// Any previous data is disposed before reading. If the file yields no text, tutorialData stays
    /// null, which makes IsCurrentTutorialFinished true and turns PromptTriggerStart into a no-op.
    /// </summary>
    public void LoadTutorial(string tutorialId)
    {
        triggerIdx = 0;
        if(tutorialData != null)
        {
            tutorialData.Dispose();
            tutorialData = null;
        }

        string textData = string.Empty;
        textData = FileManager.LoadAppFile("Tutorials/GameScene/" + tutorialId + ".json");
        if(string.IsNullOrEmpty(textData))
            return;

        textData = textData.Trim();
        JsonReaderSettings setting = new JsonReaderSettings();
        // JsonFx reads this property name as a type hint, so an object in the file can state its
        // concrete type for deserialization.
        setting.TypeHintName = "__Type";
        setting.AllowNullValueTypes = true;
        JsonReader reader = new JsonReader(textData, setting);
        tutorialData = reader.Deserialize<TutorialData>();
        reader = null;
        setting = null;
    }
    /// <summary>
    /// Does nothing once finished; otherwise builds whatever trigger triggerIdx currently points
    /// at.
    /// </summary>
    public void PromptTriggerStart()
    {
        if(IsCurrentTutorialFinished)
            return;
        ParseTrigger();
    }
    /// <summary>
    /// Without force, the call is ignored unless a trigger is on screen. ForceCompleteTutorial
    /// passes force so cleanup and the advance happen even outside a trigger.
    /// </summary>
    public void PromptTriggerEnd(bool force = false)
    {
        if(!hasEnteredTrigger && !force)
            return;
        hasEnteredTrigger = false;
        // Computed before triggerIdx moves, because it must read the trigger being ended. It is
        // true when any part of the chain is missing, when the trigger has no mascot data, or when
        // the mascot asks to hide afterwards.
        bool diveAfter = tutorialData == null || tutorialData.triggers == null || triggerIdx < 0 || triggerIdx >= tutorialData.triggers.Length || tutorialData.triggers[triggerIdx].mascot == null || tutorialData.triggers[triggerIdx].mascot.hideAfterTrigger;

        triggerIdx++;
        dimBackground.SetActive(false);

        RemoveUsedAssets();

        // The mascot dives after the last trigger even if that trigger asked to keep it.
        if(triggerIdx >= tutorialData.triggers.Length || diveAfter)
            mascot.PlayDive();
    }

    /// <summary>
    /// Every used mask and animation is deactivated and appended to the pool list under its own
    /// key. Animations are stopped first so a reused object restarts cleanly. The used lists are
    /// emptied but their keys are kept.
    /// </summary>
    public void RemoveUsedAssets(bool includeMascot = false)
    {
        foreach(KeyValuePair<string, List<GameObject>> key_val in maskUsed)
        {
            if(!maskPool.ContainsKey(key_val.Key))
                maskPool.Add(key_val.Key, new List<GameObject>());
            foreach(GameObject mask in key_val.Value)
            {
                mask.SetActive(false);
                maskPool[key_val.Key].Add(mask);
            }

            key_val.Value.Clear();
        }

        foreach(KeyValuePair<string, List<GameObject>> key_val in animUsed)
        {
            if(!animPool.ContainsKey(key_val.Key))
                animPool.Add(key_val.Key, new List<GameObject>());
            foreach(GameObject anim in key_val.Value)
            {
                Animation anim_comp = anim.GetComponentInChildren<Animation>();
                if(anim_comp != null)
                    anim_comp.Stop();
                anim.SetActive(false);
                animPool[key_val.Key].Add(anim);
            }

            key_val.Value.Clear();
        }

        sequences.ForEach(s => s.Kill());
        sequences.Clear();

        if(includeMascot)
            mascot.transform.localPosition = new Vector3(-1000, -1000, mascot.transform.localPosition.z);
        if(tutorialText.IsDisplayed)
            tutorialText.Hide();
    }

    #endregion

    #region Parsing
    /// <summary>
    /// Masks and animations are placed before the mascot and text. hasEnteredTrigger is set last,
    /// so it turns true only after the whole trigger is built.
    /// </summary>
    void ParseTrigger()
    {
        if(tutorialData == null)
            return;

        if(triggerIdx < 0 || triggerIdx >= tutorialData.triggers.Length)
            return;

        TutorialTrigger trigger = tutorialData.triggers[triggerIdx];
        dimBackground.SetActive(true);

        ParseMasks(trigger);
        ParseAnimations(trigger);
        ParseMascot(trigger.mascot);
        ParseText(trigger.tutorialText);

        hasEnteredTrigger = true;
    }

    /// <summary>
    /// Each position yields one mask. A position whose mask type matches no pooled object or prefab
    /// is skipped.
    /// </summary>
    public void ParseMasks(TutorialTrigger trigger)
    {
        if(trigger.maskPositions == null)
            return;
        if(trigger.maskPositions.Length == 0)
            return;

        foreach(MaskPosition m_pos in trigger.maskPositions)
        {
            GameObject mask = Parse<MaskPosition>(m_pos, new OnBaseTransformDataParsed(this.CreateMask));
            if(mask == null)
                continue;

            if(!maskUsed.ContainsKey(mask.name))
                maskUsed.Add(mask.name, new List<GameObject>());

            maskUsed[mask.name].Add(mask);
            mask.SetActive(true);
        }
    }

    public void ParseAnimations(TutorialTrigger trigger)
    {
        if(trigger.animations == null)
            return;
        if(trigger.animations.Length == 0)
            return;

        foreach(TutorialAnimation anim in trigger.animations)
        {
            ParseAnimation(anim);
        }
    }

    /// <summary>
    /// hasCompletedClip starts false only when playAnimation is set. A non-playing animation
    /// therefore never holds up IsCurrentClipFinished.
    /// </summary>
    public GameObject ParseAnimation(TutorialAnimation tutoAnim)
    {
        GameObject anim = Parse<TutorialAnimation>(tutoAnim, new OnBaseTransformDataParsed(this.CreateAnimation));
        if(anim == null)
            return null;

        if(!animUsed.ContainsKey(anim.name))
            animUsed.Add(anim.name, new List<GameObject>());

        animUsed[anim.name].Add(anim);
        anim.SetActive(true);

        tutoAnim.hasCompletedClip = !tutoAnim.playAnimation;

        if(tutoAnim.playAnimation)
        {
            string clipName = string.Empty;
            Animation anim_component = anim.GetComponentInChildren<Animation>();
            if(anim_component != null)
            {
                // Falls back to the component's default playback when no clip is named, when it is
                // named "None", or when no clip of that name exists on the component.
                if(string.IsNullOrEmpty(tutoAnim.playClip) || tutoAnim.playClip == "None" || anim_component.GetClip(tutoAnim.playClip) == null)
                {
                    anim_component.Play();
                    // The name comes from the default clip, or else from the first animation state
                    // that has a clip; it is only used to look up the wait time below.
                    clipName = anim_component.clip != null ? anim_component.clip.name : GetClipNameFromIteration(anim_component);
                }
                else
                {
                    anim_component.Play(tutoAnim.playClip);
                    clipName = tutoAnim.playClip;
                }
            }
            if(tutoAnim.isClip)
            {
                GameObject hideTilLoop = GetChildWithName(tutoAnim.hideTilLoop, anim);
                // The wait equals the played clip's length, or 1 second when there is no Animation
                // component or the clip lookup fails. Example: a 2.5 s clip sets hasCompletedClip
                // after 2.5 s, with the hideTilLoop child kept hidden until then.
                StartCoroutine(TriggerAnimationComplete(tutoAnim, anim_component == null || anim_component.GetClip(clipName) == null ? 1.0f : anim_component.GetClip(clipName).length, hideTilLoop));
            }
            else
            {
                // A playing animation that is not a clip counts as complete at once.
                tutoAnim.hasCompletedClip = true;
            }
        }

        return anim;
    }

    /// <summary>
    /// Missing or disabled mascot data sends the mascot away. Otherwise it is positioned through
    /// Parse, then flipped in.
    /// </summary>
    public void ParseMascot(TutorialMascot mascotData)
    {
        if(mascotData == null || (mascotData != null && !mascotData.enabled))
        {
            mascot.PlayDive();
            return;
        }

        this.Parse<TutorialMascot>(mascotData, new OnBaseTransformDataParsed(this.GetMascotForParsing));
        mascot.PlayFlip();
    }

    GameObject GetMascotForParsing(BaseTransformData mascotData)
    {
        return mascot.gameObject;
    }

    /// <summary>
    /// The text object is positioned first, then given its localized key and shown.
    /// </summary>
    public void ParseText(TutorialTextData textData)
    {
        if(textData == null)
            return;

        this.Parse<TutorialTextData>(textData, new OnBaseTransformDataParsed(this.GetTextForParsing));
        tutorialText.SetLocalizedText(textData.tutorialKey);
        tutorialText.Show();
    }

    GameObject GetTextForParsing(BaseTransformData textData)
    {
        return tutorialText.gameObject;
    }
    #endregion
    #region Helpers
    /// <summary>
    /// Projects through uiCamera to screen space, then back out through tutorialCamera. The screen
    /// point's z, its depth from uiCamera, becomes the depth for tutorialCamera.
    /// </summary>
    public Vector3 ConvertWorldToUI(Vector3 toConvert)
    {
        toConvert = uiCamera.WorldToScreenPoint(toConvert);
        toConvert = tutorialCamera.ScreenToWorldPoint(toConvert);
        return toConvert;
    }

    /// <summary>
    /// Breadth-first search below go, excluding go itself. The first match in level order wins, and
    /// null is returned when no descendant has that name.
    /// </summary>
    private GameObject GetChildWithName(string childName, GameObject go)
    {
        GameObject result = null;
        List<Transform> goQueue = new List<Transform>();
        goQueue.Add(go.transform);
        while(goQueue.Count > 0)
        {
            Transform cur = goQueue[0];
            goQueue.RemoveAt(0);
            foreach(Transform t in cur)
            {
                if(t.gameObject.name == childName)
                {
                    result = t.gameObject;
                    goQueue.Clear();
                    break;
                }
                goQueue.Add(t);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first animation state that has a clip, or the literal "None" when no state does.
    /// </summary>
    private string GetClipNameFromIteration(Animation animation)
    {
        foreach(AnimationState state in animation)
        {
            if(state.clip != null)
                return state.clip.name;
        }
        return "None";
    }

    /// <summary>
    /// Hides the optional child while the clip runs, then marks the animation complete and shows
    /// the child again.
    /// </summary>
    IEnumerator TriggerAnimationComplete(TutorialAnimation tutoAnim, float duration, GameObject enableAfterLoop = null)
    {
        if(enableAfterLoop != null)
           enableAfterLoop.SetActive(false);
        yield return new WaitForSeconds(duration);
        tutoAnim.hasCompletedClip = true;
        if(enableAfterLoop != null)
            enableAfterLoop.SetActive(true);
    }

    /// <summary>
    /// Scale keeps z at 1 and rotation is built from the Euler angles. With a named target found in
    /// the scene, the world position is the anchor's position, optionally mapped through the
    /// cameras, plus the x/y offset with z forced to -2. Example: anchor (1, 2, 5) with offset
    /// (0.5, -1) lands at (1.5, 1, -2). A named target that is not found leaves the position as it
    /// was; with no target, x/y become the local position at z -2.
    /// </summary>
    public GameObject Parse<T>(T toParse, OnBaseTransformDataParsed onBaseTransformDataParsed) where T : BaseTransformData
    {
        if(toParse == null)
            return null;

        GameObject result = onBaseTransformDataParsed((BaseTransformData) toParse);
        if(result == null)
            return null;

        result.transform.localScale = new Vector3(toParse.scaleX, toParse.scaleY, 1);
        result.transform.localRotation = Quaternion.Euler(new Vector3(toParse.rotateX, toParse.rotateY, toParse.rotateZ));
        if(string.IsNullOrEmpty(toParse.transformTarget) == false && toParse.transformTarget != "None")
        {
            GameObject anchorGo = GameObject.Find(toParse.transformTarget);
            if(anchorGo != null)
            {
                Vector3 newPos = Vector3.zero;
                if(toParse.convertToWorldCoordinate)
                {
                    newPos = ConvertWorldToUI(anchorGo.transform.position);
                    newPos.x += toParse.x;
                    newPos.y += toParse.y;
                    newPos.z = -2.0f;
                }
                else
                {
                    newPos = anchorGo.transform.position;
                    newPos.x += toParse.x;
                    newPos.y += toParse.y;
                    newPos.z = -2.0f;
                }
                result.transform.position = newPos;
                return result;
            }
        }
        else
        {
            result.transform.localPosition = new Vector3(toParse.x, toParse.y, -2);
        }

        return result;
    }

    /// <summary>
    /// Reuses the front of the pool list for this mask type if there is one. Otherwise it
    /// instantiates the first prefab whose name matches, and returns null when no prefab matches.
    /// Either way the object is parented under maskParent.
    /// </summary>
    GameObject CreateMask(BaseTransformData maskPosition)
    {
        string maskName = (maskPosition as MaskPosition).maskType;
        if(maskPool.ContainsKey(maskName))
        {
            List<GameObject> objs = maskPool[maskName];
            if(objs.Count > 0)
            {
                GameObject toReturn = objs[0];
                objs.RemoveAt(0);

                Debug.Log("Getting from pool");

                toReturn.transform.parent = maskParent;
                return toReturn;
            }
        }

        foreach(GameObject maskPrefab in masksPrefab)
        {
            if(maskPrefab.name == maskName)
            {
                Debug.Log("Instantiating");
                GameObject going = Instantiate(maskPrefab) as GameObject;
                going.transform.parent = maskParent;
                return going;
            }
        }

        return null;
    }

    /// <summary>
    /// Same lookup as CreateMask, for animation types, using animParent.
    /// </summary>
    GameObject CreateAnimation(BaseTransformData tutoAnim)
    {
        string animName = (tutoAnim as TutorialAnimation).animationType;
        if(animPool.ContainsKey(animName))
        {
            List<GameObject> objs = animPool[animName];
            if(objs.Count > 0)
            {
                GameObject toReturn = objs[0];
                objs.RemoveAt(0);

                toReturn.transform.parent = animParent;
                return toReturn;
            }
        }

        foreach(GameObject animPrefab in animationPrefabs)
        {
            if(animPrefab.name == animName)
            {
                GameObject going = Instantiate(animPrefab) as GameObject;
                going.transform.parent = animParent;
                return going;
            }
        }

        return null;
    }

    /// <summary>
    /// Ends the current trigger even if none was entered, which advances triggerIdx by one and runs
    /// the same cleanup and mascot handling, then disposes the loaded data.
    /// </summary>
    public void ForceCompleteTutorial()
    {
        if(tutorialData == null)
            return;
        if(tutorialData.triggers == null)
            return;
        PromptTriggerEnd(true);
        tutorialData.Dispose();
    }

    /// <summary>
    /// Toggles the same overlay that ParseTrigger turns on and PromptTriggerEnd turns off, for use
    /// outside a trigger.
    /// </summary>
    public void OpenDim()
    {
        dimBackground.SetActive(true);
    }

    public void CloseDim()
    {
        dimBackground.SetActive(false);
    }
    #endregion
}
