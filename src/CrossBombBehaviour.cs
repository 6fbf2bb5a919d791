/*
 * Builds and plays a cross-shaped bomb blast that hits every tile in the focus tile's row and
 * column. DetermineTargets fills the shared targets list, and GetMaxExplosionTime and
 * ExplosionEffect both loop over that list, so DetermineTargets must run first. If it has not run,
 * targets is null and both foreach loops throw. Each tile's effect waits by its distance from the
 * focus: the larger of the column and row gaps times 0.2, plus 0.6. The same formula appears in
 * both methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrossBombBehaviour : GenericBombBehaviour
{
	public CrossBombBehaviour()
	{
	}

	public override int BombExplosionScore()
	{
		return 400;
	}

	public override void DetermineTargets(GameTile<Transform> focus, IRemovalBehaviour.DetermineTargetCheck targetChecker = null)
	{
		if (!(DiggyCubesGameScene.Instance == null))
		{
			DCGameBoard<Transform> dCGameBoardProperty = DiggyCubesGameScene.Instance.DCGameBoardProperty;
			// The base call stores focus as currentFocus. Focus is read later by the timing and
			// effect methods, so this must happen before either is called.
			base.DetermineTargets(focus, targetChecker);
			targets = new List<GameTile<Transform>>();
			// The focus goes in first. The row and column loops both skip it, and the row and
			// column meet only at the focus, so no tile is listed twice. Tiles whose cube is an
			// item are left out.
			targets.Add(focus);
			foreach (GameTile<Transform> item in dCGameBoardProperty.TilesInRow((int)focus.Y))
			{
				if (item != focus && !DCDetermineRemovables.IsCubeInTileAnItem(item))
				{
					targets.Add(item);
				}
			}
			foreach (GameTile<Transform> item2 in dCGameBoardProperty.TilesInColumn((int)focus.X))
			{
				if (item2 != focus && !DCDetermineRemovables.IsCubeInTileAnItem(item2))
				{
					targets.Add(item2);
				}
			}
		}
		else
		{
			Debug.LogError("Determining Cross Bomb Targets without Game Scene instance");
		}
	}

	/// <summary>
	/// Returns the largest delay over non-focus targets that hold a Normal cube. Example: a cube 3
	/// columns and 1 row away gives max(3,1)*0.2+0.6 = 1.2. With no such cube, it returns 0.
	/// </summary>
	public override float GetMaxExplosionTime()
	{
		float num = 0f;
		foreach (GameTile<Transform> target in targets)
		{
			if (target != Focus)
			{
				DCCube dCCube = GameScene.GetCubeFromGameTile(target, 1) as DCCube;
				if (!(dCCube == null) && dCCube.CubeStatusProperty == CubeStatus.Normal)
				{
					int num2 = Mathf.Abs((int)(target.X - Focus.X));
					int num3 = Mathf.Abs((int)(target.Y - Focus.Y));
					float num4 = (num2 > num3) ? (num2 * 0.2f) : (num3 * 0.2f);
					float num5 = num4 + 0.6f;
					if (num5 > num)
					{
						num = num5;
					}
				}
			}
		}
		return num;
	}

	public override void ExplosionEffect(DCPreDetermineCollections preCollection)
	{
		foreach (GameTile<Transform> target in targets)
		{
			bool flag = target == Focus;
			// Tiles without pre-determined collection data get no effect at all.
			GameTileCollection gameTileCollectionData = preCollection.GetGameTileCollectionData(target);
			if (gameTileCollectionData == null)
			{
				continue;
			}
			int num = Mathf.Abs((int)(target.X - Focus.X));
			int num2 = Mathf.Abs((int)(target.Y - Focus.Y));
			float num3 = (num > num2) ? (num * 0.2f) : (num2 * 0.2f);
			float num4 = num3 + 0.6f;
			DCBlocker blockerFromGameTile = DiggyCubesGameScene.GetBlockerFromGameTile(target);
			if (blockerFromGameTile != null && gameTileCollectionData.BlockerDamage > 0)
			{
				// Blocker damage is recorded right away on the collection data. Only the break
				// particle waits for the delay.
				gameTileCollectionData.DealBlockerDamage();
				DiggyCubesGameScene.Instance.StartCoroutine(DelayBlockerDamage(target, blockerFromGameTile, num4));
			}
			DCCube dCCube = GameScene.GetCubeFromGameTile(target, 1) as DCCube;
			// The focus cube is never collected here. Its explosion is handled by
			// CheckForBasicBlastParticles after the loop.
			if (!flag && dCCube != null && dCCube.CubeStatusProperty == CubeStatus.Normal && gameTileCollectionData.CollectCube)
			{
				DiggyCubesGameScene.Instance.StartCoroutine(DelayCollection(dCCube, num4));
			}
			DCTile dCTile = GameScene.GetTileFromObject(target.UserData) as DCTile;
			// Tile damage is also recorded at once, and the break animation is delayed.
			if (gameTileCollectionData.TileDamage > 0 && dCTile != null && dCTile is DCBreakableTile)
			{
				DCBreakableTile dCBreakableTile = dCTile as DCBreakableTile;
				if (dCBreakableTile != null)
				{
					gameTileCollectionData.DealTileDamage();
					DiggyCubesGameScene.Instance.StartCoroutine(DelayTileDamage(dCBreakableTile, num4));
				}
			}
		}
		CheckForBasicBlastParticles();
	}
}
