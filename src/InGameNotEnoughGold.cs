/*
 * Plays the bundle's "Intro" sequence, then its "Outro" sequence, as a notice to the player. The
 * isTweening flag ignores further Show calls until the outro finishes.
 */
using UnityEngine;

/// <summary>
/// UI displayed in game when the player doesn't
/// have enough gold.
/// </summary>
public class InGameNotEnoughGold : MonoBehaviour 
{
    [SerializeField]
    TweenCreatorBundle tweenBundle;
    [SerializeField]
    ParticleSystem bubbles;

    private bool isTweening;

    public void Show() 
    {
        if(isTweening)
            return;

        isTweening = true;

        tweenBundle.GetSequence("Intro").BeginSequence(()=> 
            {
                tweenBundle.GetSequence("Outro").BeginSequence(()=>
                    {
                        isTweening = false;
                    });

                // The log runs right after the outro starts, without waiting for it to finish.
                if(!DiggyCubesGameScene.DISABLE_LOGS)
                {
                    Debug.Log("Bring up purchase screen.");
                }
            });
    }

    void OnDestroy()
    {
        // Stops any running sequences before the references are dropped, so no callback runs on
        // this destroyed object.
        tweenBundle.StopAllSequences();
        tweenBundle = null;
        bubbles = null;
    }
}
