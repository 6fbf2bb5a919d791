/*
 * A lazily created singleton that carries the chosen gachapon, egg type and tutorial state between
 * scenes. Setting GachaponId looks up that gachapon's data and caches its display name and rarity.
 */
using UnityEngine;

public class EggHatchingScreenCommunicator{

	private static EggHatchingScreenCommunicator _INSTANCE;


	/// <summary>
	/// Set directly by callers; the hatching screen reads it to choose the super or normal egg
	/// animations.
	/// </summary>
	public bool isSuperEgg;
	private GachaponRarity rarity;
	private string gachaponName;
	private string gachaponId;
	private int mapTriggerProgress;

	public bool isFromHatchingScreen;

	public bool isInTutorial;

	private EggHatchingScreenCommunicator(){}

	public static EggHatchingScreenCommunicator GetInstance(){
		if(_INSTANCE == null){
			_INSTANCE = new EggHatchingScreenCommunicator();
		}
		return _INSTANCE;
	}

	public GachaponRarity Rarity{
		get{
			return rarity;
		}
	}

	public string GachaponName{
		get{
			return gachaponName;
		}
	}

	public string GachaponId{
		// Name and Rarity have no setters, so they change only through this setter, which repeats
		// the data lookup on every assignment.
		set{
			gachaponId = value;
			LoadGachaponData();
		}
		get{
			return gachaponId;
		}
	}

	void LoadGachaponData(){
		DCGachaponData data = DCGachaponDataManager.GetInstance().GetGachaponData(gachaponId);

		gachaponName = data.displayName;
		rarity = data.rarity;
	}

	public int MapTriggerProgress{
		get{
			return mapTriggerProgress;
		}
	}

	public void ProgressMapTutorial(){
		// The counter only ever increases; nothing shown here resets it.
		mapTriggerProgress++;
	}



}
