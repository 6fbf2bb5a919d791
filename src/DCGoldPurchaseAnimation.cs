/*
 * Plays a reward sequence for a gold purchase. It picks a reward object and particle count by
 * amount, scales the object in and runs the particle attractor toward the target. It then scales
 * the object out, hides it and calls the completion action.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class DCGoldPurchaseAnimation : MonoBehaviour 
{
	[SerializeField] List<GameObject> rewardGameObjects;
	[SerializeField] ParticleAttractor particleAttractor;
	private int goldParticleCount = 100;

	public void PlayAnimation(int goldPurchaseAmount, Transform particleTarget, Action onCompleteAction)
	{
		GameObject rewardObject = null;
		int rewardIndex = 0;
		// Amounts that are not listed keep rewardIndex 0 and whatever particle count the last call
		// set, which is 100 on the first call.
		switch (goldPurchaseAmount)
		{
		case 1200:
			rewardIndex = 0;
			goldParticleCount = 50;
			break;
		case 560:
			rewardIndex = 1;
			goldParticleCount = 40;
			break;
		case 210:
			rewardIndex = 2;
			goldParticleCount = 30;
			break;
		case 120:
			rewardIndex = 3;
			goldParticleCount = 20;
			break;
		case 50:
			rewardIndex = 4;
			goldParticleCount = 20;
			break;
		case 15:
			rewardIndex = 5;
			goldParticleCount = 15;
			break;
		default:
			break;
		}
		
		rewardObject = rewardGameObjects[rewardIndex];
		rewardObject.transform.localScale = Vector3.zero;
		rewardObject.SetActive(true);
		// Each step starts in the previous one's completion callback, so onCompleteAction fires
		// only after both tweens and the particles finish.
		HOTween.To(rewardObject.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).OnComplete(delegate()
	    {
            this.particleAttractor.Setup(goldParticleCount, particleTarget, delegate()
            {
			    HOTween.To(rewardObject.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero).OnComplete(delegate 
			    {
			        rewardObject.SetActive(false);
				    onCompleteAction();
			    }));
            });
		}));
	}
}
