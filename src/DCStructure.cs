using UnityEngine;

public class DCStructure : MonoBehaviour
{
	#region Exposed Variables


	#region Public Variables
	/// <summary>
	/// The unique structure identifier specified in the JSON data for structures.
	/// </summary>
	[SerializeField]
	string structureId;
	/// <summary>
	/// The animator for the structure model.
	/// </summary>
	[SerializeField]
	Animator structureAnimator;

	public DCStructureData StructureData {
		get {
			return structureData;
		}
	}
	#endregion


	#endregion

	#region Public Methods
	#endregion

	#region Private Methods

	/// <summary>
	/// Structure data that contains necessary information to construct a structure.
	/// </summary>
	DCStructureData structureData;

	// Use this for initialization
	void Awake () {
		structureData = DCStructureDataManager.GetInstance().GetStructureData(structureId);
	}

	// Update this for checking affordability
	void Start()
	{
		if (TutorialSystem.Instance != null) {
			if (!PlayerProfile.GetInstance ().IsTutorialComplete ("OnStructureAffordable")) {
				if (CheckIfAffordable () && structureData.unlockingLevel <= PlayerProfile.GetInstance ().GetLastUnlockedLevel ()) {
					MapTutorialData tutData = TutorialPool.Instance.GetMapTutorial ("OnStructureAffordable");
					if (tutData != null) {
						if (this.gameObject.name == tutData.map_target) {
							TutorialSystem.Instance.CheckForTutorial (TutorialType.MAP, "OnStructureAffordable");
							TutorialSystem.Instance.StartTutorial ();
						}
					}
				}
			}
		}

	}

	/// <summary>
	/// Performs animation action for under construction.
	/// </summary>
	public void SetUnderConstruction(){
		if(PUBDialogHandler.Instance!= null){
			PUBDialogHandler.Instance.UpdateActivatedDialogs();
		}
		structureAnimator.SetBool("isUnderConstruction", true);
	}
	/// <summary>
	/// Performs animation action for built.
	/// </summary>
	public void SetIsAlreadyBuilt(){
		if(PUBDialogHandler.Instance!= null){
			PUBDialogHandler.Instance.UpdateActivatedDialogs();
		}
		structureAnimator.SetBool("isAlreadyBuilt", true);
	}
	/// <summary>
	/// Performs animation action for free but expired.
	/// </summary>
	public void SetFreePub(){
		if(PUBDialogHandler.Instance!= null){
			PUBDialogHandler.Instance.UpdateActivatedDialogs();
		}
		if (PlayerProfile.GetInstance ().IsStructureOwnerFreed (structureId) == false) {
			PlayerProfile.GetInstance ().SetStructureOwnerFreed (this.structureId, 1);
            DCSoundManager.GetInstance().PlaySfx("SFXMapGachaIdle", true);
		}
		structureAnimator.SetBool("isPetFree", true);
	}

	private bool CheckIfAffordable()
	{
		int curAmount = structureData.pearlCost;
		return (PlayerProfile.GetInstance().Pearls >= curAmount)? true : false;
	}

	#endregion
}
