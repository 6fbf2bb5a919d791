using UnityEngine;
using Holoville.HOTween;

public class WinScreenGoldReward : MonoBehaviour {
    [SerializeField] private GameObject goldStart;
    [SerializeField] private GameObject goldTarget;
    [SerializeField] private GameObject gold;

    private void Start()
    {
        AnimateGoldReward();
    }

    /// <summary>
    /// Animates a gold traveling from the middle of the screen to the player silo
    /// </summary>
    public void AnimateGoldReward()
    {
        Sequence sequence = new Sequence();

        //reset the gold position
        gold.transform.position = goldStart.transform.position;

        sequence.Append(HOTween.To(gold.transform, 3.5f, new TweenParms().Prop("position", gold.transform.position)));
        sequence.Append(HOTween.To(gold.transform, 1.0f, new TweenParms().Prop("position", goldTarget.transform.position)));
        sequence.Append(HOTween.To(gold.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero)));

        sequence.Play();
    }

    private void Update()
    {
    }

}
