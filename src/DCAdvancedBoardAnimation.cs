/*
 * Plays the effects for two special collections on the board. The first sends orbs from a
 * colour-bomb cube to every cube of a chosen type, and the second sends lightning arcs from an eel
 * cube to each cube in a given cluster. Effect objects come from pools set up in the inspector and
 * hidden in Awake. Each animation sets IsAnimating and runs startCallback at once. A coroutine
 * then runs endCallback and clears the flag after a fixed time, independent of the individual
 * tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/*
 * Special Patterns and other fancy elements for Color Bombs and Eels
 */
public class DCAdvancedBoardAnimation : MonoBehaviour 
{
	/// <summary>
	/// Round-robin pool over objects created in the editor: nothing is instantiated or returned,
	/// the index just wraps. With three objects, calls yield 0, 1, 2, 0 and so on, so when there
	/// are more targets than instances an object already in use is handed out again.
	/// </summary>
	[System.Serializable]
	private class PreInstantiatedGameObjectPool
	{
		[SerializeField]
		private List<GameObject> gameObjectList;

		private int index;

		public int InstanceCount
		{
			get
			{
				return gameObjectList.Count;
			}
		}

		public GameObject GetObjectInstance()
		{
			if(index >= gameObjectList.Count)
				index = 0;
			return gameObjectList[index++];
		}
	}

	[SerializeField]
	private PreInstantiatedGameObjectPool colorBombVfx;
	
	[SerializeField]
	private PreInstantiatedGameObjectPool forkedLightningTrails;
	
	[SerializeField]
	private PreInstantiatedGameObjectPool forkedLightningOnHitVfx;

	[SerializeField]
	private PreInstantiatedGameObjectPool forkedLightningOnFireVfx;

	private bool isAnimating;	

	public bool IsAnimating
	{
		get
		{
			return isAnimating;
		}
	}

	private void Awake()
	{
		// Calling GetObjectInstance InstanceCount times visits each pooled object once, so every
		// effect starts hidden.
		for(int i=0;i< colorBombVfx.InstanceCount;i++)
		{
			colorBombVfx.GetObjectInstance().SetActive(false);
		}
		for(int i=0;i< forkedLightningTrails.InstanceCount;i++)
		{
			forkedLightningTrails.GetObjectInstance().SetActive(false);
		}
		for(int i=0;i< forkedLightningOnHitVfx.InstanceCount;i++)
		{
			forkedLightningOnHitVfx.GetObjectInstance().SetActive(false);
		}
		for(int i=0;i< forkedLightningOnFireVfx.InstanceCount;i++)
		{
			forkedLightningOnFireVfx.GetObjectInstance().SetActive(false);
		}
	}

	public void AnimateColorBombCollection(GameTile<Transform> colorBombTile, DCGameBoard<Transform> gameBoardRef, int typeOfCube = 1, System.Action startCallback = null, System.Action endCallback = null)
	{
		isAnimating = true;

		//start callback
		if (startCallback != null)
			startCallback();

		DCCube colorBombCube = GameScene.GetCubeFromGameTile(colorBombTile) as DCCube;

		int typeToLookFor = typeOfCube;

		float delay = 0;

		// Tiles that are blank or blocked, tiles with no cube, the bomb itself, other colour bombs
		// and cubes whose Type differs from typeOfCube get no effect.
		foreach(GameTile<Transform> gTile in gameBoardRef.AllTilesByColumn())
		{			
			DCTile tile = GameScene.GetTileFromObject(gTile.UserData) as DCTile;
			if(tile.IsBlank || tile.IsBlocked)
			{
				continue;
			}
			DCCube cube = GameScene.GetCubeFromGameTile(gTile) as DCCube; 
			if(cube == null)
			{
				continue;
			}

			//if cube refers to the colorbomb, skip
			//or if type is not the same, skip
			//or if status is colorbomb, skip
			if(cube == colorBombCube || cube.Type != typeToLookFor || cube.CubeStatusProperty == CubeStatus.BombColor )
			{
				continue;
			}

			GameObject vfx = colorBombVfx.GetObjectInstance();

			Vector3 startPos = colorBombCube.gameObject.transform.position;
			// Both ends are moved 10 units down Z from the cube positions, so the orb travels at a
			// different depth than the cubes.
			startPos.z -= 10;

			Vector3 endPos = cube.gameObject.transform.position;
			endPos.z -= 10;

			vfx.transform.position = startPos;
			// delay stays 0 for every target, so all orbs fly at once over 1 second. Each orb is
			// shown when its tween starts, then hidden and moved back 1.5 seconds after it lands.
			HOTween.To(vfx.transform, 1, new TweenParms()
			           .Prop("position", endPos).Ease(EaseType.EaseInOutCubic).Delay(delay)
			           .OnStart(()=>
			         		{		
				           		vfx.SetActive(true);
				         	})
			           .OnComplete(()=>
							{	
					       		StartCoroutine(DelayedAction(1.5f, ()=> {
									vfx.SetActive(false);
									vfx.transform.position = startPos; 
								}));
							})
			           );	
		}

		//wait for this to complete then do the action
		delay = 2;

		// endCallback fires 2 seconds after the call. That is after the 1 second flights but
		// before the orbs are hidden at 2.5 seconds.
		StartCoroutine(DelayedAction(delay, ()=> 
			{
				if (endCallback != null)
					endCallback();

				isAnimating = false;
			}
		));
	}


	/// <summary>
	/// Coroutine helper: waits the given seconds of scaled game time, then runs the action once. It
	/// only runs when started with StartCoroutine.
	/// </summary>
	public static IEnumerator DelayedAction(float secondsDelay,  System.Action delayedAction) 
	{
		yield return new WaitForSeconds (secondsDelay);
		delayedAction();
	}

	public void AnimateEelBombCollection(GameTile<Transform> eelTile, List<GameTile<Transform>> clusterMatch, int cubeType, System.Action startCallback = null, System.Action endCallback = null)
	{
		isAnimating = true;
		
		//start callback
		if (startCallback != null)
			startCallback();

		DCCube eelCube = GameScene.GetCubeFromGameTile(eelTile) as DCCube;
		
		float delay = 0;
		
		// Each arc grows for 0.15 s, then the hit effect shows for 1 s; their sum is also the wait
		// before endCallback.
		float shootLightningTime = .15f;
		float onHitTime = 1;

		for(int i=0;i<clusterMatch.Count;i++)
		{
			GameTile<Transform> gTile = clusterMatch[i];
			DCTile tile = GameScene.GetTileFromObject(gTile.UserData) as DCTile;
			
			DCCube cube = GameScene.GetCubeFromGameTile(gTile) as DCCube; 
			
			GameObject trailVfx = forkedLightningTrails.GetObjectInstance();
			GameObject hitVfx = forkedLightningOnHitVfx.GetObjectInstance();
			GameObject fireVfx = forkedLightningOnFireVfx.GetObjectInstance();

			Vector3 eelCubeLocal = eelCube.gameObject.transform.position;			
			eelCubeLocal.z -= 10;
			
			Vector3 cubeLocal = cube.gameObject.transform.position;
			cubeLocal.z -= 10;

			float dist = Vector3.Distance(eelCubeLocal, cubeLocal);

			// The trail grows only in Y, to 0.45 of the distance: cubes 4 units apart give a final
			// Y scale of 1.8.
			Vector3 targetScaleY = new Vector3(1,dist *.45f,1);

			trailVfx.transform.position = eelCubeLocal;
			trailVfx.transform.localScale = new Vector3(1,0,1); 		
													
			Vector3 difference = cubeLocal-eelCubeLocal;			
			// Atan2(x, y) measures the angle from +Y, and negating it for the Z rotation turns the
			// trail's up axis toward the target. A target 1 unit to the right gives 90 degrees and
			// a -90 Z rotation.
			float rotation = Mathf.Atan2(difference.x,difference.y);
			rotation = (rotation) * (180 / Mathf.PI);    
			trailVfx.transform.localEulerAngles = new Vector3(0,0,-rotation);

			trailVfx.SetActive(true); 
			
			fireVfx.transform.position = eelCubeLocal;
			fireVfx.SetActive(true);
			
			hitVfx.transform.position = cubeLocal;
			hitVfx.SetActive(false);

			SpriteRenderer sprRend =  trailVfx.GetComponentInChildren<SpriteRenderer>(); 
			Color newC = Color.white; newC.a = 1;
			Color targetC = Color.white; targetC.a = 0;
			sprRend.color =  newC;
			HOTween.To(sprRend, shootLightningTime+ onHitTime, new TweenParms()
			           .Prop("color", targetC).Ease(EaseType.EaseInOutQuad)
			           );

			HOTween.To(trailVfx.transform, shootLightningTime, new TweenParms()
			           .Prop("localScale", targetScaleY).Ease(EaseType.Linear)
			           .OnComplete(()=>
				            	{
					           		// The hit effect waits until the trail reaches its target; all
					           		// three effects are hidden together 1 s later.
					           		hitVfx.SetActive(true); 		


				           			StartCoroutine(DelayedAction(onHitTime, ()=> {
											trailVfx.SetActive(false);
											hitVfx.SetActive(false);
											fireVfx.SetActive(false);
										}));
			           			})
				          );			           
		}
		
		//wait for this to complete then do the action
		delay = shootLightningTime + onHitTime;
		
		StartCoroutine(DelayedAction(delay, ()=> 
			{
				if (endCallback != null)
					endCallback();
				
				isAnimating = false;
			}
		));
	}
}
