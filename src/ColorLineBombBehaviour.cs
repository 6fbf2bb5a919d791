/*
 * Color line bomb: targets normal, non-item tiles accepted by the checker and starts a color-bomb
 * collection animation from the focus for each matching cube. A callback then turns that cube into
 * a line bomb and assigns its particle. Only targeting, score and a fixed 1.5 second duration are
 * overridden, so the effect itself comes from the base class.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorLineBombBehaviour : GenericBombBehaviour {
	public override int BombExplosionScore() {
		return 700;
	}
	public override void DetermineTargets(GameTile<Transform> focus, DetermineTargetCheck targetChecker = null) {
		if (DiggyCubesGameScene.Instance == null) {
			Debug.LogError("Determining Color Line Bomb Targets without Game Scene instance");
			return;
		}
		DCGameBoard<Transform> normalBoard = DiggyCubesGameScene.Instance.DCGameBoardProperty;

		base.DetermineTargets(focus, targetChecker);
		targets = new System.Collections.Generic.List<GameTile<Transform>>();
		targets.Add(focus);

		foreach (GameTile<Transform> item in normalBoard.AllTilesByRow()) {

			if (!DiggyCubesGameScene.Instance.IsTileNormal(item))
				continue;

			if (item == focus) 
				continue; // Ignore center

			if (DCDetermineRemovables.IsCubeInTileAnItem(item)) 
				continue;

			if (targetChecker != null) {
				if (targetChecker(item)) {
					DCCube cube = GameScene.GetCubeFromGameTile(item, 1) as DCCube;
					if (cube != null)
						DiggyCubesGameScene.Instance.AdvancedBoardAnimation.AnimateColorBombCollection(
							focus, normalBoard, cube.Type,
								() => { // Line Bomb choosen orientation here
									// Range(0, 2) yields 0 or 1, so vertical and horizontal are
									// equally likely. The choice is made when the callback runs,
									// separately for each cube.
									bool isVertical = Random.Range(0, 2) == 0;
									cube.SetCubeStatus(isVertical ? CubeStatus.BombLineVertical : CubeStatus.BombLineHorizontal, true);
								},
								() => { cube.AssignParticle(); });
					targets.Add(item);
				}
			}
		}
	}
	public override float GetMaxExplosionTime() {
		return 1.5f;
	}
}
