/*
 * Throws a snowball effect from the fish view at each non-blank gachapon target, reusing a pool of
 * 13 inactive instances created under the gachapon view. Each shot is activated, aimed and moved
 * to its tile in 0.3 s at linear speed, with staggered starts. On impact it swaps target particles
 * for collision particles, and one second later it is hidden again. isAnimationDone is set when
 * the count of shots in flight drops to zero.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;


public class DCSnowBallAnimScript : DCGachaponAnimation
{
	public DCSnowBallAnimScript(Transform pGachaponViewTransform, DCGachapon pGachapon, GameObject pFishObjectView) :
		base(pGachaponViewTransform, DiggyCubesGameScene.Instance, pGachapon, pFishObjectView)
	{
	}
	
	override protected void InitializeAnimationFxPrefabs()
	{
		const int ASSUMED_MAX_TARGETS = 13;
		
		for (int i = 0; i < ASSUMED_MAX_TARGETS; i++)
		{
			GameObject resourceRef = Resources.Load("Prefabs/Gachapon/GachaponEffects/ShootSnowball") as GameObject;
			GameObject go = GameObject.Instantiate(resourceRef) as GameObject;
			
			go.SetActive(false);
			go.transform.parent = gachaponViewTransform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			go.GetComponent<DCGachaponAnimationEffect>().DeactivateEffect();
			
			animationFxPrefabs.Enqueue(go);
		}
	}
	
	override protected void CleanupAnimationFxPrefabs()
	{
		DestroyAllChildsWithName("ShootSnowball");
	}
	
	override public void PlayAnimation()
	{
		// Indexes the first target, so an empty target list throws before any tween is built.
		GameTile<Transform> firstTile = gachapon.targets[0];
		Vector3 firstTargetPosition = ConvertWorldPosToHudCamWorldPos(firstTile.UserData.position);
		
		gachaponView.FishViewAnimator.speed = 1.0f;
		gachaponView.FishViewAnimator.SetTrigger("action");
		Sequence seq = new Sequence();
		seq.Append(HOTween.To(fishViewObject.transform, 1.50f, new TweenParms().
		                      Prop("localScale", fishViewObject.transform.localScale).OnStart(delegate() {
			
			
			// The count is filled entirely inside this loop before any shot can land, so reaching
			// zero means every shot has hit.
			int remainingShots = 0;
			for (int i = 0; i < gachapon.targets.Count; i++)
			{
				GameTile<Transform> tile = gachapon.targets[i];
				
				if (IsTargetBlank(tile))
					continue;
				
				remainingShots++;
				
				Vector3 targetPosition = ConvertWorldPosToHudCamWorldPos(tile.UserData.position);
				
				GameObject fxInstance = animationFxPrefabs.Dequeue() as GameObject;
				animationFxPrefabs.Enqueue(fxInstance);
				
				fxInstance.SetActive(true);
				
				fxInstance.transform.localPosition = fishViewObject.transform.localPosition;
				
				DCGachaponAnimationEffect animFx = fxInstance.GetComponent<DCGachaponAnimationEffect>();
				animFx.ActivateEffect();
				
				float xDist = fxInstance.transform.position.x - targetPosition.x;
				float yDist = fxInstance.transform.position.y - targetPosition.y;
				float arctan = Mathf.Atan2(yDist, xDist) * 180 / Mathf.PI;
				fxInstance.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, arctan + 90f));
				
				animFx.PlayTargetParticles(targetPosition);
				
				
				// With Delay(0.05f * i) and a 0.3 s flight, the target at index 6 lands 0.6 s
				// after the tween starts: a 0.3 s wait plus 0.3 s of travel.
				HOTween.To(fxInstance.transform, 0.3f, new TweenParms().
				           Prop("position", targetPosition).	
				           Delay(0.05f * i).
				           Ease(EaseType.Linear).
				           OnStart(delegate() {
					
					PlaySound();
					
				}).OnComplete(delegate() {
					
					animFx.StopTargetParticles();
					animFx.PlayCollisionParticles();
					animFx.DeactivateEffect();
					
					if (--remainingShots <= 0 && !isAnimationDone)
						isAnimationDone = true;
					
					// Hiding is deferred by one second after impact, so the collision particles
					// started above run for that second on an active object.
					DCGameObjectUtils.CreateDelayedAction(1.0f, delegate() {
						fxInstance.SetActive(false);
					});


					}));
				
				
			}
			
			
		})));
		seq.Play();
	}
	
	override public void PlaySound()
	{
		DCSoundManager.GetInstance().PlaySfx("BuiltInBombShootSpikes", false);
	}
}
