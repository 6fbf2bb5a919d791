/*
 * Before the bomb animations run, walks every tile covered by the bombs that DCDetermineRemovables
 * found. For each tile it records whether the cube will be collected and how many hits the
 * breakable tile and the blocker will take. The results live in a dictionary keyed by game tile,
 * cleared on each entry and read back through GetGameTileCollectionData. GameTileCollection holds
 * the counts, with Damage methods to raise them and Deal methods to consume them one at a time.
 * The state then always moves on to BombAnimation.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pre-determine collections along with tracking damage of tiles.
/// </summary>
public class DCPreDetermineCollections : DCBaseState
{
	/// <summary>
	/// Fetched from the flow on first entry and kept for later entries; its bombs list is the input
	/// of every pass.
	/// </summary>
	private DCDetermineRemovables determiner;
	private Dictionary<GameTile<UnityEngine.Transform>, GameTileCollection> cubesToCollect;

	public DCPreDetermineCollections(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow,scene,stateId)
	{	
		cubesToCollect = new Dictionary<GameTile<UnityEngine.Transform>, GameTileCollection>(); 
	}

	/// <summary>
	/// Returns null for tiles not recorded in the current pass.
	/// </summary>
	public GameTileCollection GetGameTileCollectionData(GameTile<UnityEngine.Transform> gameTile)
	{
		if(cubesToCollect.ContainsKey(gameTile))
		{
			var data = cubesToCollect[gameTile];
			return data;
		}

		return null;
	}

	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter( fromState );

		if(determiner == null)
		{
			determiner = GetGameFlow().GetBaseState(DiggyCubesFlow.GameState.DetermineRemovables) as DCDetermineRemovables;
		}

		cubesToCollect.Clear();
		PreDetermineCollections();
		
	}
	
	public override GameFlow.State OnUpdate() 
	{
		return GetGameFlow().GetState(DiggyCubesFlow.GameState.BombAnimation);
	}
	
	public override void OnExit() 
	{ 
		base.OnExit();
	}

	// === Pre Determine Collections ===

	private void PreDetermineCollections()
	{
		var movableBombs = determiner.bombs;
		
		if(movableBombs != null && movableBombs.Count > 0)
		{
			foreach(var bomb in movableBombs)
			{
				CheckDamagesAndCollection(bomb);
			}
		}
	}

	/// <summary>
	/// fromBlast defaults to false, so bomb tiles are treated as a combine: only tiles with
	/// CollectOnCombine and blockers with BreakableByCombine take damage here. A tile listed by
	/// several bombs reuses its entry, so each further hit adds one point, capped at the tile or
	/// blocker Level; for example, a level-2 breakable tile listed by three bombs ends with
	/// TileDamage 2.
	/// </summary>
	private void CheckDamagesAndCollection(IRemovalBehaviour behaviour, bool fromBlast = false) 
	{
		for(int i = 0; i < behaviour.Count; i++)
		{
			GameTile<UnityEngine.Transform> gameTile = behaviour.GetTileAt(i);

			if(gameTile == null) continue;

			// get or create collection
			var collection = GetGameTileCollectionData(gameTile);
			if(collection == null) 
			{ 
				collection = new GameTileCollection(gameTile);
				cubesToCollect.Add(gameTile, collection);			
			}

			// state -- true if we should do the work of damages and collections

			var shouldAddDamagesAndCollections = true;

			// check if there's a blocker there, it will take priority in collections

			var blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
			
			// A blocker on the tile shields both the cube and the breakable tile beneath it; only
			// the blocker itself is damaged.
			shouldAddDamagesAndCollections = blocker == null;

			// check if there's a cube there

			var cubeInGameTile = DiggyCubesGameScene.GetCubeFromGameTile(gameTile) as DCCube;

			if(cubeInGameTile != null && shouldAddDamagesAndCollections)
			{
				collection.FlagCollectCube();
			}

			// check if there's a tile there

			DCTile DCTile = DiggyCubesGameScene.GetTileFromObject(gameTile.UserData) as DCTile;

			if(shouldAddDamagesAndCollections && DCTile != null && DCTile is DCBreakableTile)
			{
				var breakableTile = DCTile as DCBreakableTile;

				if(breakableTile != null && collection.TileDamage < breakableTile.Level)
				{
					if((breakableTile.CollectOnCombine && !fromBlast) || (breakableTile.CollectOnBlast && fromBlast))
					{
						collection.DamageTile();
					}
				}
			}
			
			// add blocker damages

			if( blocker != null )
			{
				if((blocker.BreakableByCombine && !fromBlast) || (blocker.BreakableByBlast && fromBlast))
				{
					if( collection.BlockerDamage < blocker.Level )
					{
						collection.DamageBlocker();
					}
				}
			}
		}
	}
}

public class GameTileCollection
{
	private GameTile<UnityEngine.Transform> gameTile;
	public GameTileCollection(GameTile<UnityEngine.Transform> gameTile)
	{
		this.gameTile = gameTile;
	}
	
	public int BlockerDamage { get { return blockerDamage; } }
	public int TileDamage { get { return tileDamage; } }
	public bool CollectCube { get { return collectCube; } }
	
	private int blockerDamage;
	private int tileDamage;
	private bool collectCube;		// can only collect 1 cube!
	
	public void DamageBlocker() { blockerDamage++; }
	public void DamageTile() { tileDamage++; }
	
	public void FlagCollectCube()
	{
		collectCube = true;
	}
	
	/// <summary>
	/// The Deal methods count down what the Damage methods counted up and stop at zero, so extra
	/// calls leave the count at zero.
	/// </summary>
	public void DealBlockerDamage()
	{
		if(blockerDamage > 0) blockerDamage--;
	}
	
	public void DealTileDamage()
	{
		if(tileDamage > 0) tileDamage--;
	}
}
