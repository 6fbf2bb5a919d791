/*
 * Fires one rope effect from the fish view to each non-blank gachapon target. It reuses a pool of
 * nine instances made under the gachapon view, and InitializeAnimationFxPrefabs must fill that
 * pool before PlayAnimation dequeues from it. Each rope flies to its tile, swaps target particles
 * for collision particles on arrival and hides a second later. isAnimationDone is set when the
 * last rope lands.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class DCCowgirlRopeAnim : DCGachaponAnimation
{
	public DCCowgirlRopeAnim(Transform pGachaponViewTransform, DCGachapon pGachapon, GameObject pFishObjectView) :
	base(pGachaponViewTransform, DiggyCubesGameScene.Instance, pGachapon, pFishObjectView)
	{
	}


	override protected void InitializeAnimationFxPrefabs()
	{
		for (int i = 0; i < 9; i++)
		{
			GameObject resourceRef = Resources.Load("Prefabs/Gachapon/GachaponEffects/CowgirlRope") as GameObject;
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
		DestroyAllChildsWithName("CowgirlRope");
	}
	
	override public void PlayAnimation()
	{
		// Throws unless the target list holds at least one tile.
		GameTile<Transform> firstTile = gachapon.targets[0];
		Vector3 firstTargetPosition = ConvertWorldPosToHudCamWorldPos(firstTile.UserData.position);
		
		gachaponView.FishViewAnimator.speed = 1.0f;
		gachaponView.FishViewAnimator.SetTrigger("action");
		Sequence seq = new Sequence();
		// Tweening localScale to its current value leaves the scale unchanged; the 1.5 s tween
		// carries the OnStart callback that fires the ropes.
		seq.Append(HOTween.To(fishViewObject.transform, 1.50f, new TweenParms().
		                      Prop("localScale", fishViewObject.transform.localScale).OnStart(delegate() {
			
			int pendingRopes = 0;
			for (int i = 0; i < gachapon.targets.Count; i++)
			{
				GameTile<Transform> tile = gachapon.targets[i];
				if (IsTargetBlank(tile))
					continue;
				
				Vector3 targetPosition = ConvertWorldPosToHudCamWorldPos(tile.UserData.position);
				
				// Dequeue then Enqueue rotates the pool, so a tenth target reuses the first rope.
				GameObject fxInstance = animationFxPrefabs.Dequeue() as GameObject;
				animationFxPrefabs.Enqueue(fxInstance);
				fxInstance.SetActive(true);
				
				fxInstance.transform.localPosition = fishViewObject.transform.localPosition;
				
				DCGachaponAnimationEffect animFx = fxInstance.GetComponent<DCGachaponAnimationEffect>();
				animFx.ActivateEffect();
				
				float xDist = fxInstance.transform.position.x - targetPosition.x;
				float yDist = fxInstance.transform.position.y - targetPosition.y;
				// The z rotation is the angle from target to rope plus 90 degrees; a target
				// straight below gives 90 + 90 = 180.
				float arctan = Mathf.Atan2(yDist, xDist) * 180 / Mathf.PI;
				fxInstance.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, arctan + 90f));
				
				animFx.PlayTargetParticles(targetPosition);
				// All increments run in this loop before any tween completes, so the count reaches
				// zero only when the last rope lands.
				pendingRopes++;
				
				
				// The delay uses the raw index, blank targets included, so index 4 leaves 0.2 s
				// after index 0.
				HOTween.To(fxInstance.transform, 1.0f, new TweenParms().
				           Prop("position", targetPosition).	
				           Delay(0.05f * i).	
				           OnStart(delegate() {
					
					PlaySound();
					
				}).OnComplete(delegate() {
					
					animFx.StopTargetParticles();
					animFx.PlayCollisionParticles();
					animFx.DeactivateEffect();
					
					if (--pendingRopes == 0 && !isAnimationDone)
						isAnimationDone = true;
					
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
