using UnityEngine;

public class DCLocalMapPieceTransactionSimulator {

	//------------------------------------------
	// CLASS CONSTANTS
	//------------------------------------------

	private const float WAIT_TIME = 1000;
	
	//------------------------------------------
	// MEMBER METHODS
	//------------------------------------------

	private static float timeRemainingForSearch = 0;

	/// <summary>
	/// Ask friends for a map piece.
	/// </summary>
	public static void AskFriendsForMapPiece() {
	}

	private static void BeginSearch() {
		timeRemainingForSearch = WAIT_TIME;
	}

	/// <summary>
	/// Searches for help.
	/// </summary>
	public static void SearchForHelp() {
		BeginSearch();
	}
	
	/// <summary>
	/// Buys with gold.
	/// </summary>
	public static void UnlockWithGold() {
	}

	public static bool IsCurrentlySearching() {
		return timeRemainingForSearch > 0f;
	}
}
