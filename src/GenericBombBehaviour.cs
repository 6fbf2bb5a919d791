/*
 * Base for bomb removal behaviours. It tags itself as BehaviourType.BOMB and by default scores 0
 * and takes no time. DetermineTargets here only records the focus. Subclasses call it and then
 * build their own targets list. The protected coroutines delay visual effects. Subclasses start
 * them on DiggyCubesGameScene.Instance, because this class has no coroutine runner of its own.
 * CheckForBasicBlastParticles triggers the focus cube's own explosion after the targets have been
 * handled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenericBombBehaviour : IRemovalBehaviour
{
	public GenericBombBehaviour()
	{
		behaviour = BehaviourType.BOMB;
	}

	public virtual int BombGenerationScore()
	{
		return 0;
	}

	public virtual int BombExplosionScore()
	{
		return 0;
	}

	public override void DetermineTargets(GameTile<Transform> focus, IRemovalBehaviour.DetermineTargetCheck targetChecker = null)
	{
		currentFocus = focus;
	}

	public override void DoBehavior(System.Action<GameTile<Transform>> todo)
	{
		if (targets == null || targets.Count == 0)
		{
			return;
		}
		foreach (GameTile<Transform> item in targets)
		{
			if (todo != null)
			{
				todo(item);
			}
		}
	}

	public virtual void ExplosionEffect(DCPreDetermineCollections preCollection)
	{
		CheckForBasicBlastParticles();
	}

	protected void CheckForBasicBlastParticles()
	{
		if (Focus == null)
		{
			return;
		}
		DCCube dCCube = GameScene.GetCubeFromGameTile(Focus, 1) as DCCube;
		// The explosion fires only when the focus cube has some non-Normal status other than the
		// three colour-combined bomb statuses listed here.
		if (!(dCCube == null) && dCCube.CubeStatusProperty != CubeStatus.Normal && dCCube.CubeStatusProperty != CubeStatus.BombColorAreaBomb && dCCube.CubeStatusProperty != CubeStatus.BombColorLineBombHorizontal && dCCube.CubeStatusProperty != CubeStatus.BombColorLineBombVertical)
		{
			// The row is passed negated, while the column is passed as is.
			dCCube.TriggerExplosion((int)Focus.X, -(int)Focus.Y);
			if (dCCube.CubeStatusProperty == CubeStatus.BombColor)
			{
				// For a plain colour bomb, each target tile that still holds a cube starts a
				// collection animation toward the focus, passing that cube's Type.
				DoBehavior(delegate(GameTile<Transform> target)
				{
					DCCube dCCube2 = GameScene.GetCubeFromGameTile(target, 1) as DCCube;
					if (dCCube2 != null)
					{
						DiggyCubesGameScene.Instance.AdvancedBoardAnimation.AnimateColorBombCollection(Focus, DiggyCubesGameScene.Instance.DCGameBoardProperty, dCCube2.Type);
					}
				});
			}
		}
	}

	public virtual float GetMaxExplosionTime()
	{
		return 0f;
	}

	/// <summary>
	/// The blocker's damage has already been dealt by the caller. This only waits, then plays a
	/// particle at the tile's floored local position, offset by the board's Y offset.
	/// </summary>
	protected IEnumerator DelayBlockerDamage(GameTile<Transform> gameTile, DCBlocker blocker, float delay)
	{
		yield return new WaitForSeconds(delay);
		if (blocker.BreakParticle != null)
		{
			ParticleManager.Instance.PlayParticle(blocker.BreakCageParticle, Mathf.FloorToInt(gameTile.UserData.localPosition.x), Mathf.FloorToInt(gameTile.UserData.localPosition.y), DiggyCubesGameScene.Instance.BoardYOffset, blocker.BreakParticle);
		}
	}

	/// <summary>
	/// Waits delay seconds, then animates the cube's collection.
	/// </summary>
	protected IEnumerator DelayCollection(DCCube cube, float delay)
	{
		yield return new WaitForSeconds(delay);
		cube.AnimateCollection();
	}

	/// <summary>
	/// Waits delay seconds, then plays the breakable tile's collection animation.
	/// </summary>
	protected IEnumerator DelayTileDamage(DCBreakableTile breakableTile, float delay)
	{
		yield return new WaitForSeconds(delay);
		breakableTile.PlayCollectionGameObjectAnimation();
	}
}
