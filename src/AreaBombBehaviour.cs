/*
 * Area bomb: marks the focus tile plus the tiles the board reports as adjacent and corner tiles
 * around it, skipping tiles that hold items, then applies pre-computed collection data to each
 * target. DetermineTargets must run first, because ExplosionEffect iterates the targets list it
 * builds. Damage is recorded on each tile's collection at once, while the matching coroutines
 * start with a 0.5 second delay.
 */
using UnityEngine;

public class AreaBombBehaviour : GenericBombBehaviour {
	public override int BombGenerationScore() {
		return 150;
	}
	public override int BombExplosionScore() {
		return 250;
	}
	/// <summary>
	/// If no scene instance exists, this returns before touching targets, so any earlier list stays
	/// in place. The focus is always added first, and board lookups use its coordinates truncated
	/// to int.
	/// </summary>
	public override void DetermineTargets(GameTile<Transform> focus, DetermineTargetCheck targetChecker = null) {
		if (DiggyCubesGameScene.Instance == null) {
			Debug.LogError("Determining Area Bomb Targets without Game Scene instance");
			return;
		}
		base.DetermineTargets(focus, targetChecker);
		targets = new System.Collections.Generic.List<GameTile<Transform>>();
		targets.Add(focus);
		foreach (GameTile<Transform> item in DiggyCubesGameScene.Instance.DCGameBoardProperty.AdjacentTiles((int)focus.X, (int)focus.Y)) {
			if (item == focus) continue; // Ignore center
			if (DCDetermineRemovables.IsCubeInTileAnItem(item)) continue;
			targets.Add(item);
		}
		foreach (GameTile<Transform> item in DiggyCubesGameScene.Instance.DCGameBoardProperty.CornerTiles((int)focus.X, (int)focus.Y)) {
			if (item == focus) continue; // Ignore center
			if (DCDetermineRemovables.IsCubeInTileAnItem(item)) continue;
			targets.Add(item);
		}
	}
	public override float GetMaxExplosionTime() {
		return 0.5f;
	}
	public override void ExplosionEffect(DCPreDetermineCollections preCollection) {

		// Tiles with no pre-computed collection data are skipped. The center still takes blocker
		// and tile damage, but its cube is never collected here.
		foreach (GameTile<Transform> tile in targets) {

			bool isCenter = tile == Focus;

			GameTileCollection gameTileCollection = preCollection.GetGameTileCollectionData(tile);

			if (gameTileCollection == null) continue;

			DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(tile);

			if (blocker != null && gameTileCollection.BlockerDamage > 0) {
				gameTileCollection.DealBlockerDamage();
				DiggyCubesGameScene.Instance.StartCoroutine(DelayBlockerDamage(tile, blocker, 0.5f));
			}

			DCCube cube = GameScene.GetCubeFromGameTile(tile, 1) as DCCube;

			if (!isCenter && cube != null && cube.CubeStatusProperty == CubeStatus.Normal
				&& gameTileCollection.CollectCube)
				DiggyCubesGameScene.Instance.StartCoroutine(DelayCollection(cube, 0.5f));

			DCTile originalTile = GameScene.GetTileFromObject(tile.UserData) as DCTile;

			if (gameTileCollection.TileDamage > 0 && originalTile != null && originalTile is DCBreakableTile) {
				DCBreakableTile breakableTileBehaviour = originalTile as DCBreakableTile;
				if (breakableTileBehaviour != null) {
					gameTileCollection.DealTileDamage();
					DiggyCubesGameScene.Instance.StartCoroutine(DelayTileDamage(breakableTileBehaviour, 0.5f));
				}
			}
		}

		CheckForBasicBlastParticles();
	}
}
