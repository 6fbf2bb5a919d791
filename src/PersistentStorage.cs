/*
 * Thin static wrapper over PlayerPrefs. Only SetString saves to disk immediately and reports
 * failure; the integer setters wait for a later PlayerPrefs.Save.
 */
using UnityEngine;

public sealed class PersistentStorage {
	
	public static bool Exists(string key) {
		return PlayerPrefs.HasKey(key);
	}

	public static bool SetStringIfNotExist(string key, string value) {
		if (!Exists(key)) {
			return SetString(key, value);
		}
		// Returns false without writing when the key already exists.
		return false;
	}

	public static string GetString(string key) {
		return PlayerPrefs.GetString(key);
	}

	public static bool SetString(string key, string value) {
		try {
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		} catch(PlayerPrefsException e) {
			Debug.LogException(e);
			return false;
		}
		return true;
	}

	public static int GetInt(string key) {
		return PlayerPrefs.GetInt(key);
	}

	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}

	public static void IncreaseInt(string key, int value) {
		// A missing key reads as 0, so increasing it starts from zero.
		int currentValue = PlayerPrefs.GetInt(key);
		currentValue += value;
		PlayerPrefs.SetInt(key, currentValue);
	}

	public static bool DecreaseIntMinZero(string key, int value) {
		int currentValue = PlayerPrefs.GetInt(key);
		currentValue -= value;

		// Example: a stored 3 minus 5 gives -2, which is stored as 0 and returns false; landing
		// exactly on 0 returns true.
		if (currentValue < 0) {
			// zero is the minimum cap
			currentValue = 0;
			PlayerPrefs.SetInt(key, currentValue);
			return false;
		}

		PlayerPrefs.SetInt(key, currentValue);
		return true;
	}

	public static void DeleteKey(string key) {
		PlayerPrefs.DeleteKey(key);
	}
}
