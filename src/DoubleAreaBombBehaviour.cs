/*
 * Builds and plays a double-area bomb blast that hits a 5x5 square centred on the focus tile,
 * clipped to the board edges. DetermineTargets fills the shared targets list, which
 * GetMaxExplosionTime and ExplosionEffect both read. DetermineTargets must therefore run first, or
 * those loops throw on a null list. Delays grow with Chebyshev distance: the larger of the column
 * and row gaps times 0.15, plus 0.35. The longest delay is 2*0.15+0.35 = 0.65.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoubleAreaBombBehaviour : GenericBombBehaviour
{
	public DoubleAreaBombBehaviour()
	{
	}

	public override int BombExplosionScore()
	{
		return 500;
	}

	public override void DetermineTargets(GameTile<Transform> focus, IRemovalBehaviour.DetermineTargetCheck targetChecker = null)
	{
		if (!(DiggyCubesGameScene.Instance == null))
		{
			DCGameBoard<Transform> dCGameBoardProperty = DiggyCubesGameScene.Instance.DCGameBoardProperty;
			base.DetermineTargets(focus, targetChecker);
			targets = new List<GameTile<Transform>>();
			targets.Add(focus);
			// These clamps keep the square inside the board. Example: focus X=1 on a board of
			// width 8 gives columns clamp(-1)=0 through clamp(3)=3, so only 4 columns are used.
			int num = Mathf.Clamp((int)focus.X - 2, 0, dCGameBoardProperty.Width - 1);
			int num2 = Mathf.Clamp((int)focus.X + 2, 0, dCGameBoardProperty.Width - 1);
			int num3 = Mathf.Clamp((int)focus.Y - 2, 0, dCGameBoardProperty.Height - 1);
			int num4 = Mathf.Clamp((int)focus.Y + 2, 0, dCGameBoardProperty.Height - 1);
			for (int i = num3; i <= num4; i++)
			{
				for (int j = num; j <= num2; j++)
				{
					// The board indexer takes column first, then row (j is X, i is Y).
					GameTile<Transform> gameTile = dCGameBoardProperty[j, i];
					// The focus is skipped here because it was already added first. Item cubes are
					// excluded.
					if (gameTile == focus || DCDetermineRemovables.IsCubeInTileAnItem(gameTile))
					{
						continue;
					}
					targets.Add(gameTile);
				}
			}
		}
		else
		{
			Debug.LogError("Determining Double Area Bomb Targets without Game Scene instance");
		}
	}

	public override float GetMaxExplosionTime()
	{
		float num = 0f;
		foreach (GameTile<Transform> target in targets)
		{
			// Tiles holding a blocker are left out of the timing here, although ExplosionEffect
			// still schedules their effects with the same distance delay.
			if (target != Focus && !(DiggyCubesGameScene.GetBlockerFromGameTile(target) != null))
			{
				DCCube dCCube = GameScene.GetCubeFromGameTile(target, 1) as DCCube;
				if (dCCube != null && dCCube.CubeStatusProperty == CubeStatus.Normal)
				{
					int num2 = Mathf.Abs((int)(target.X - Focus.X));
					int num3 = Mathf.Abs((int)(target.Y - Focus.Y));
					// Example: a cube 2 columns and 1 row away gives max(2,1)*0.15+0.35 = 0.65.
					float num4 = (num2 > num3) ? (num2 * 0.15f) : (num3 * 0.15f);
					float num5 = num4 + 0.35f;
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
			// Tiles with no collection data are skipped.
			GameTileCollection gameTileCollectionData = preCollection.GetGameTileCollectionData(target);
			if (gameTileCollectionData == null)
			{
				continue;
			}
			int num = Mathf.Abs((int)(target.X - Focus.X));
			int num2 = Mathf.Abs((int)(target.Y - Focus.Y));
			float num3 = (num > num2) ? (num * 0.15f) : (num2 * 0.15f);
			float num4 = num3 + 0.35f;
			DCBlocker blockerFromGameTile = DiggyCubesGameScene.GetBlockerFromGameTile(target);
			if (blockerFromGameTile != null && gameTileCollectionData.BlockerDamage > 0)
			{
				gameTileCollectionData.DealBlockerDamage();
				DiggyCubesGameScene.Instance.StartCoroutine(DelayBlockerDamage(target, blockerFromGameTile, num4));
			}
			DCCube dCCube = GameScene.GetCubeFromGameTile(target, 1) as DCCube;
			// The focus cube is excluded from collection. A cube is collected only if it is still
			// Normal and its collection data allows it.
			if (!flag && dCCube != null && dCCube.CubeStatusProperty == CubeStatus.Normal && gameTileCollectionData.CollectCube)
			{
				DiggyCubesGameScene.Instance.StartCoroutine(DelayCollection(dCCube, num4));
			}
			DCTile dCTile = GameScene.GetTileFromObject(target.UserData) as DCTile;
			if (gameTileCollectionData.TileDamage > 0 && dCTile != null && dCTile is DCBreakableTile)
			{
				DCBreakableTile dCBreakableTile = dCTile as DCBreakableTile;
				if (dCBreakableTile != null)
				{
					gameTileCollectionData.DealTileDamage();
					// DealTileDamage updates the data right away. The break animation waits num4
					// seconds.
					DiggyCubesGameScene.Instance.StartCoroutine(DelayTileDamage(dCBreakableTile, num4));
				}
			}
		}
		CheckForBasicBlastParticles();
	}
}
