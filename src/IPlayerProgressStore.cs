/*
 * Store of player progress: level unlocks, scores and play counts, gates, permanent boosters, and
 * map pieces bought or gained from friends, with PlayerProgressChanged as the change event.
 * MergePlayerProgress combines another ILocalStorage into the stored progress and reports a bool
 * to its callback. UseLocalData is a switch that can be read and set.
 */
using System;

public interface IPlayerProgressStore
{
	event Action PlayerProgressChanged;
	void MergePlayerProgress(ILocalStorage playerProgress, Action<bool> MergeCompleteDelegate);
	void UnlockLevel(int levelNumber);
	void SetLevelScore(int levelNumber, int score);
	void IncreasePlayCount(int levelNumber);
	void UnlockGate(int gateId);
	void AddPermanentBooster(string permanentBoosterName);
	bool AddFriendMapPiece(int gateId, string friendId);
	void BuyMapPieces(int gateId, int mapPieces, bool reportToServer);
	bool UseLocalData { get; set; }
	void Reset();
	LevelProgressData GetLevelProgressData(int levelNumber);
	ILocalStorage GetLocalStorage();
	SerializableDictionary<int, LevelProgressData> GetAllLevelProgressData();
	PlayerProgress GetPlayerProgress();
}
