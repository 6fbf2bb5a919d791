using UnityEngine;
using System.Collections.Generic;

public class AchievementInGameReporter : MonoBehaviour {

	private Dictionary<string, int> counterTable = new Dictionary<string, int>();

	//singleton
	private static AchievementInGameReporter sharedInstance = null;
	public static AchievementInGameReporter Instance{
		get{return sharedInstance;}
	}

    void Awake()
    {
        sharedInstance = this;
    }

	void Start () {
		ForceSetTally(CounterGameKeys.SAMPLE_TALLY_KEY, 5);
		IncrementTally(CounterGameKeys.SAMPLE_TALLY_KEY, 15);
	}

	/// <summary>
	/// Raises the application pause event.
	/// This function is called for triggers that result in exiting the application (ex. Home Button, Back Button on Android, and receiving a phone call)
	/// </summary>
	void OnApplicationPause(bool paused){
		if (paused) {
			TallyProgressToGameCenter();
			counterTable.Clear();
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// This function is called on application close.
	/// </summary>
	void OnDestroy(){
		TallyProgressToGameCenter();
		counterTable.Clear();
	}
	
	/// <summary>
	/// Increments the tally with the specified key and value.
	/// If key doesn't exist, this will create a new entry in the counter table.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void IncrementTally(string key, int value){
		if (counterTable.ContainsKey(key)) {
			//retrieve old value
			int oldValue = counterTable[key];

			//remove old entry
			counterTable.Remove(key);

			//increment old value
			oldValue += value;

			//create new entry
			counterTable.Add(key, oldValue);
		}
		else {
			counterTable.Add(key, value);
		}
	}

	/// <summary>
	/// Forces the set tally with the given key & value.
	/// This will overwrite existing data or add a new entry if key doesn't exist
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void ForceSetTally(string key, int value){
		if (counterTable.ContainsKey(key)) {
			//retrieve old value
			int oldValue = counterTable[key];
			
			//remove old entry
			counterTable.Remove(key);
			
			//assign new value
			oldValue = value;
			
			//create updated entry
			counterTable.Add(key, oldValue);
		}
		else {
			counterTable.Add(key, value);
		}
	}

	/// <summary>
	/// Gets the tally count for the given key.
	/// </summary>
	/// <returns>The tally count.</returns>
	/// <param name="key">Key.</param>
	public int GetTallyCount(string key){
		if (counterTable.ContainsKey(key)) {
			return counterTable[key];
		}
		return 0;
	}

     private void TallyProgressToGameCenter(){

    	if(counterTable.ContainsKey("SampleTally")){
			if(IxrarexGameCenter.Instance != null)
			{
	    		//Output to game center
	    		IxrarexGameCenter.Instance.IncrementProgress("ACHIEVEMENT_FINDING_NEMO", GetTallyCount("NumOrangeCubes"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumGreenCubes"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumBlueCubes"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumRedCubes"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumPurpleCubes"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumYellowCubes"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumKeysCollected"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumTorpedoCreated"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumBloatedFishCreated"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumRainbowCreated"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumSandTiles"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumFishNet"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumBoots"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumCorals"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumSlimes"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumAmoeba"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("NumIceCage"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("PuffBeardActivateTimes"), null);
			    IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("LittleRedActivateTimes"), null);
			    IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("PrincessGoldieActivateTimes"), null);
			    IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("SammyActivateTimes"), null);
			    IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("ShurikenActivateTimes"), null);
			    IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("ShurikenActivateTimes"), null);
				IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("ShurikenActivateTimes"), null);
			    IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("DollyActivateTimes"), null);
			    IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("ChiefActivateTimes"), null);
			    IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("BonnyActivateTimes"), null);
			    IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("TrishActivateTimes"), null);
			    IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("PeeweeActivateTimes"), null);
			    IxrarexGameCenter.Instance.IncrementProgress(string.Empty, GetTallyCount("SnowpopActivateTimes"), null);
			}
			else
			{
				Debug.Log("Ixrarex game center no longer exist! Skipping tallying");
			}
    	}


    }
}
