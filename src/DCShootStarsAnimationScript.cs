/*
 * Shoots a star effect from the fish view to each non-blank gachapon target. It draws from a pool
 * of 13 instances that InitializeAnimationFxPrefabs parents under the gachapon view and that
 * PlayAnimation reuses in rotation. Each star is turned toward its tile, tweened there in one
 * second with a sound at start, and switched off on arrival. isAnimationDone becomes true when the
 * last star lands.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class DCShootStarsAnimationScript : DCGachaponAnimation
{
	public DCShootStarsAnimationScript(Transform pubTransform, DCGachapon pGachapon, GameObject pFishObjectView) :
		base(pubTransform, DiggyCubesGameScene.Instance, pGachapon, pFishObjectView)
	{
	}

	override protected void InitializeAnimationFxPrefabs()
	{
		const int ASSUMED_MAX_TARGETS = 13;
		
		// Thirteen instances are rotated, so target 14 reuses the first instance.
		for (int i = 0; i < ASSUMED_MAX_TARGETS; i++)
		{
			GameObject resourceRef = Resources.Load("Prefabs/Gachapon/GachaponEffects/ShootStars") as GameObject;
			GameObject go = GameObject.Instantiate(resourceRef) as GameObject;
			go.transform.parent = gachaponViewTransform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			go.GetComponent<DCGachaponAnimationEffect>().DeactivateEffect();
			animationFxPrefabs.Enqueue(go);
		}
	}

	override protected void CleanupAnimationFxPrefabs()
	{
		DestroyAllChildsWithName("ShootStars");
	}

	override public void PlayAnimation()
	{
		gachaponView.FishViewAnimator.speed = 1.0f;
		gachaponView.FishViewAnimator.SetTrigger("action");
		Sequence seq = new Sequence();
		// The scale tween targets the current scale and so changes nothing; the stars launch in
		// its OnStart, and the tween lasts 1.5 s.
		seq.Append(HOTween.To(fishViewObject.transform, 1.50f, new TweenParms().
		                      Prop("localScale", fishViewObject.transform.localScale).OnStart(delegate() {
			
			int pendingStars = 0;
			for (int i = 0; i < gachapon.targets.Count; i++)
			{
				GameTile<Transform> tile = gachapon.targets[i];
				
				if (IsTargetBlank(tile))
					continue;
				// The count is raised before any tween starts, so the decrement in OnComplete
				// reaches zero only on the final star.
				pendingStars++;
				
				Vector3 targetPosition = ConvertWorldPosToHudCamWorldPos(tile.UserData.position);
				
				GameObject fxInstance = animationFxPrefabs.Dequeue() as GameObject;
				animationFxPrefabs.Enqueue(fxInstance);
				
				fxInstance.transform.localPosition = fishViewObject.transform.localPosition;
				
				DCGachaponAnimationEffect animFx = fxInstance.GetComponent<DCGachaponAnimationEffect>();
				animFx.ActivateEffect();
				
				float xDist = fxInstance.transform.position.x - targetPosition.x;
				float yDist = fxInstance.transform.position.y - targetPosition.y;
				// A target level to the right gives atan2(0, negative) = 180, so the z rotation is
				// 270 degrees.
				float arctan = Mathf.Atan2(yDist, xDist) * 180 / Mathf.PI;
				fxInstance.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, arctan + 90f));
				
				HOTween.To(fxInstance.transform, 1.0f, new TweenParms().
				           Prop("position", targetPosition).	
				           Delay(0.05f * i).	
				           OnStart(PlaySound).
				           OnComplete(delegate() {
					
					animFx.DeactivateEffect();
					
					if (--pendingStars == 0 && !isAnimationDone)
						isAnimationDone = true;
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
