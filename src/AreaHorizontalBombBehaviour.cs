/*
 * Horizontal triple-row bomb: targets every tile in the focus row and the rows directly above and
 * below it, skipping tiles that hold items. Each target's effects are delayed by its horizontal
 * distance from the focus, 0.2 seconds per column plus 0.8, so the blast spreads outward.
 * GetMaxExplosionTime reports the longest such delay among collectable cubes. DetermineTargets
 * fills targets before the other two methods read it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaHorizontalBombBehaviour : GenericBombBehaviour {
	public override int BombExplosionScore() {
		return 450;
	}
	public override void DetermineTargets(GameTile<Transform> focus, DetermineTargetCheck targetChecker = null) {
		if (DiggyCubesGameScene.Instance == null) {
			Debug.LogError("Determining Triple Horizontal Bomb Targets without Game Scene instance");
			return;
		}
		base.DetermineTargets(focus, targetChecker);
		targets = new System.Collections.Generic.List<GameTile<Transform>>();
		targets.Add(focus);
		// Rows are clamped to the board, so a focus on row 0 of a board with height 8 covers rows
		// 0 and 1 only: two rows instead of three.
		int min = Mathf.Clamp((int)focus.Y - 1, 0, DiggyCubesGameScene.Instance.DCGameBoardProperty.Height - 1), max = Mathf.Clamp((int)focus.Y + 1, 0, DiggyCubesGameScene.Instance.DCGameBoardProperty.Height - 1);
		for (int i = min; i <= max; i++) {
			foreach (GameTile<Transform> item in DiggyCubesGameScene.Instance.DCGameBoardProperty.TilesInRow(i)) {
				if (item == focus) continue; // Ignore center
				if (DCDetermineRemovables.IsCubeInTileAnItem(item)) continue;
				targets.Add(item);
			}
		}
	}
	public override float GetMaxExplosionTime() {
		// Only non-center targets holding a Normal cube count, and with none the result is 0.
		// Example: a cube 3 columns away gives 0.2 × 3 + 0.8 = 1.4 seconds.
		float maxExplosionTime = 0.0f;
		foreach (GameTile<Transform> target in targets) {
			if (target == Focus) continue;
			DCCube cube = GameScene.GetCubeFromGameTile(target, 1) as DCCube;
			if (cube != null && cube.CubeStatusProperty == CubeStatus.Normal) {
				int currentTileX = (int)Focus.X;
				int targetTileX = (int)target.X;
				int difference = Mathf.Abs(targetTileX - currentTileX);
				float score = 0.2f * difference + .8f;
				if (score > maxExplosionTime)
					maxExplosionTime = score;
			}
		}
		return maxExplosionTime;
	}
	public override void ExplosionEffect(DCPreDetermineCollections preCollection) {
		foreach (GameTile<Transform> tile in targets) {

			bool isCenter = tile == Focus;

			GameTileCollection gameTileCollection = preCollection.GetGameTileCollectionData(tile);

			if (gameTileCollection == null) continue;

			int currentTileX = (int)Focus.X;
			int targetTileX = (int)tile.X;
			int difference = Mathf.Abs(targetTileX - currentTileX);
			// This uses the same formula as GetMaxExplosionTime but applies it to blockers and
			// breakable tiles as well as cubes. A tile in the focus column waits 0.8 seconds.
			float delayTime = 0.2f * difference + .8f;

			DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(tile);

			if (blocker != null && gameTileCollection.BlockerDamage > 0) {
				gameTileCollection.DealBlockerDamage();
				DiggyCubesGameScene.Instance.StartCoroutine(DelayBlockerDamage(tile, blocker, delayTime));
			}

			DCCube cube = GameScene.GetCubeFromGameTile(tile, 1) as DCCube;

			if (!isCenter && cube != null && cube.CubeStatusProperty == CubeStatus.Normal
				&& gameTileCollection.CollectCube)
				DiggyCubesGameScene.Instance.StartCoroutine(DelayCollection(cube, delayTime));

			DCTile originalTile = GameScene.GetTileFromObject(tile.UserData) as DCTile;

			if (gameTileCollection.TileDamage > 0 && originalTile != null && originalTile is DCBreakableTile) {
				DCBreakableTile breakableTileBehaviour = originalTile as DCBreakableTile;
				if (breakableTileBehaviour != null) {
					gameTileCollection.DealTileDamage();
					DiggyCubesGameScene.Instance.StartCoroutine(DelayTileDamage(breakableTileBehaviour, delayTime));
				}
			}
		}

		CheckForBasicBlastParticles();
	}
}
