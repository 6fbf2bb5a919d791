/*
 * Builds and plays the board-clear bomb. It targets every tile on the board except those whose
 * cube is an item, with the focus first. DetermineTargets must run before ExplosionEffect, which
 * iterates the list it creates. The timing is a fixed 2.5 seconds. Effect delays grow with the
 * column gap from the focus only. ExplosionEffect ends by switching on the scene's super bomb
 * effect object instead of calling CheckForBasicBlastParticles.
 */
using System.Collections.Generic;
using UnityEngine;

public class SuperBombBehaviour : GenericBombBehaviour
{
	public SuperBombBehaviour()
	{
	}

	public override int BombExplosionScore()
	{
		// Setting off this bomb scores 1000, the highest of the bombs shown.
		return 1000;
	}

	public override void DetermineTargets(GameTile<Transform> focus, IRemovalBehaviour.DetermineTargetCheck targetChecker = null)
	{
		if (!(DiggyCubesGameScene.Instance == null))
		{
			DCGameBoard<Transform> dCGameBoardProperty = DiggyCubesGameScene.Instance.DCGameBoardProperty;
			base.DetermineTargets(focus, targetChecker);
			targets = new List<GameTile<Transform>>();
			targets.Add(focus);
			// The focus was added first and is skipped here, so it appears once.
			foreach (GameTile<Transform> item in dCGameBoardProperty.AllTilesByRow())
			{
				if (item != focus && !DCDetermineRemovables.IsCubeInTileAnItem(item))
				{
					targets.Add(item);
				}
			}
		}
		else
		{
			Debug.LogError("Determining Triple Horizontal Bomb Targets without Game Scene instance");
		}
	}

	public override float GetMaxExplosionTime()
	{
		// Fixed, regardless of board size or targets.
		return 2.5f;
	}

	public override void ExplosionEffect(DCPreDetermineCollections preCollection)
	{
		foreach (GameTile<Transform> target in targets)
		{
			bool flag = target == Focus;
			GameTileCollection gameTileCollectionData = preCollection.GetGameTileCollectionData(target);
			if (gameTileCollectionData == null)
			{
				continue;
			}
			int x = (int)Focus.X;
			int x2 = (int)target.X;
			int num = Mathf.Abs(x2 - x);
			// Example: a tile 5 columns from the focus waits 5*0.2+0.8 = 1.8 seconds. Tiles in the
			// focus column wait 0.8, whatever their row.
			float num2 = num * 0.2f + 0.8f;
			DCBlocker blockerFromGameTile = DiggyCubesGameScene.GetBlockerFromGameTile(target);
			if (blockerFromGameTile != null && gameTileCollectionData.BlockerDamage > 0)
			{
				gameTileCollectionData.DealBlockerDamage();
				DiggyCubesGameScene.Instance.StartCoroutine(DelayBlockerDamage(target, blockerFromGameTile, num2));
			}
			DCCube dCCube = GameScene.GetCubeFromGameTile(target, 1) as DCCube;
			// The focus cube is excluded from collection, and so are non-Normal cubes.
			if (!flag && dCCube != null && dCCube.CubeStatusProperty == CubeStatus.Normal && gameTileCollectionData.CollectCube)
			{
				DiggyCubesGameScene.Instance.StartCoroutine(DelayCollection(dCCube, num2));
			}
			DCTile dCTile = GameScene.GetTileFromObject(target.UserData) as DCTile;
			if (gameTileCollectionData.TileDamage > 0 && dCTile != null && dCTile is DCBreakableTile)
			{
				DCBreakableTile dCBreakableTile = dCTile as DCBreakableTile;
				if (dCBreakableTile != null)
				{
					gameTileCollectionData.DealTileDamage();
					DiggyCubesGameScene.Instance.StartCoroutine(DelayTileDamage(dCBreakableTile, num2));
				}
			}
		}
		// This replaces the base class's blast-particle check, so the focus cube's own explosion
		// is not triggered here.
		DiggyCubesGameScene.Instance.SuperBombVFX.gameObject.SetActive(true);
	}
}
