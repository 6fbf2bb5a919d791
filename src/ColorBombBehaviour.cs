/*
 * Color bomb: targets the focus plus every normal, non-item tile that the supplied checker
 * accepts, scanning the board row by row. ExplosionEffect treats a lone focus differently from a
 * multi-tile blast.
 */
using UnityEngine;

public class ColorBombBehaviour : GenericBombBehaviour {
	public override int BombGenerationScore() {
		return 250;
	}

	public override int BombExplosionScore() {
		return 500;
	}

	public override void DetermineTargets(GameTile<Transform> focus, DetermineTargetCheck targetChecker = null) {
		if (DiggyCubesGameScene.Instance == null) {
			Debug.LogError("Determining Color Bomb Targets without Game Scene instance");
			return;
		}
		DCGameBoard<Transform> normalBoard = DiggyCubesGameScene.Instance.DCGameBoardProperty;

		base.DetermineTargets(focus, targetChecker);
		targets = new System.Collections.Generic.List<GameTile<Transform>>();
		targets.Add(focus);
		foreach (GameTile<Transform> item in normalBoard.AllTilesByRow()) {
			if (!DiggyCubesGameScene.Instance.IsTileNormal(item))
				continue;
			if (item == focus) continue; // Ignore center
			if (DCDetermineRemovables.IsCubeInTileAnItem(item)) continue;
			// Without a checker, nothing beyond the focus is added.
			if (targetChecker != null) {
				if (targetChecker(item)) {
					targets.Add(item);
				}
			}
		}
	}
	public override float GetMaxExplosionTime() {
		return 1.5f;
	}

	public override void ExplosionEffect(DCPreDetermineCollections preCollection) {

		// When only the focus is targeted, the focus cube triggers its own explosion, given X and
		// negated Y.
		if (targets.Count == 1) {
			DCCube cube = GameScene.GetCubeFromGameTile(Focus, 1) as DCCube;
			if (cube != null)
				cube.TriggerExplosion((int)Focus.X, -(int)Focus.Y);
		}
		else
			CheckForBasicBlastParticles();
	}
}
