/*
 * Fires one ready power-up (gachapon) by starting at a random slot, and sends the flow to Gacha
 * when it finds targets, otherwise to DetermineRemovables. Readiness means the mana requirement is
 * met, the target type is not None and the action is not ForceShuffle. CheckIfHasPUBForTrigger
 * caches that result once. OnUpdate clears it after a full pass fires nothing, so later visits
 * skip the search.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCTriggerGachaState : DCBaseState
{
	/// <summary>
	/// Latch for CheckIfHasPUBForTrigger; nothing here resets it, so the readiness check runs at
	/// most once per object.
	/// </summary>
	private bool checkedPUBs;
	/// <summary>
	/// Defaults to true so OnUpdate still searches when CheckIfHasPUBForTrigger was never called.
	/// </summary>
	private bool hasPUBForTrigger=true;
	
	public DCTriggerGachaState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
	{
	}
	
	public bool HasPUBForTrigger
	{
		get { return hasPUBForTrigger; }
	}
	
	public void CheckIfHasPUBForTrigger()
	{
		if(!checkedPUBs)
		{
			checkedPUBs = true;
			hasPUBForTrigger = CheckForActivePUB();
		}
	}
	
	public override GameFlow.State OnUpdate()
	{
		int size = PlayerProfile.GetInstance().GetNumberOfPubSlots();
		if(hasPUBForTrigger) 
		{

			// j starts at a random slot and wraps modulo the slot count, while i bounds the pass
			// to the view count. For example, size 3 starting at 2 visits 2, 0, 1. The slot count
			// must be positive, or the modulo divides by zero.
			for(int i=0,j = UnityEngine.Random.Range(0,size)%size;i<gameScene.UGuiHUD.GachaponViewCount();j++,i++)
			{
				j = j % size;
				
				if (gameScene.UGuiHUD.GetGachaponView(j).Gachapon != null
				    && gameScene.UGuiHUD.GetGachaponView(j).Gachapon.IsManaRequirementMet) 
				{
					// Recorded before the target check; if the loop ends without firing, the code
					// after the loop sets it back to null.
					gameScene.usedGachaponView = gameScene.UGuiHUD.GetGachaponView(j);
					
					if(gameScene.UGuiHUD.GetGachaponView(j).Gachapon.GetCurrentTargetType() != GachaponTargetType.None
					   && gameScene.UGuiHUD.GetGachaponView(j).Gachapon.GachaponActionProperty != GachaponAction.ForceShuffle ) 
					{
						// A fresh list is filled by the target system. If it stays empty, the next
						// slot is tried and no mana is spent.
						gameScene.usedGachaponView.Gachapon.targets = new List<GameTile<Transform>>();
						IdentifyRandomTargets();
						int count = gameScene.usedGachaponView.Gachapon.targets.Count;
						if(count <= 0)
							continue;
						// Net change is return minus cost: for example, a cost of 10 and a return
						// of 2 lowers Mana by 8.
						DiggyCubesGameScene.Instance.Mana -= gameScene.UGuiHUD.GetGachaponView(j).Gachapon.GetCurrentManaCost();
						DiggyCubesGameScene.Instance.Mana += gameScene.UGuiHUD.GetGachaponView(j).Gachapon.GetCurrentManaReturn();
						DCDetermineRemovables dr = GetGameFlow().GetBaseState(DiggyCubesFlow.GameState.DetermineRemovables) 
							as DCDetermineRemovables;
						// Tells DetermineRemovables that this round came from a power-up.
						dr.gachaponActivated = true;
						return GetGameFlow().GetState(DiggyCubesFlow.GameState.Gacha);
					}		
				}	
				
			}
			// Nothing fired in a full pass, so later visits go straight to DetermineRemovables.
			hasPUBForTrigger = false;
			gameScene.usedGachaponView = null;
			return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);

		}
		return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
	}
	
	private void IdentifyRandomTargets()
	{
		gameScene.usedGachaponView.Gachapon.TargetSystem.IdentifyRandomTargets(true);
	}
	
	private bool CheckForActivePUB()
	{
		for(int i=0;i<gameScene.UGuiHUD.GachaponViewCount();i++)
		{
			DCGachapon gachapon = gameScene.UGuiHUD.GetGachaponView(i).Gachapon;
			if (gachapon != null
			    && gachapon.IsManaRequirementMet
			    && gachapon.GetCurrentTargetType() != GachaponTargetType.None
			    && gachapon.GachaponActionProperty != GachaponAction.ForceShuffle) 
			{
				return true;
			}
		}
		return false;
	}
}
