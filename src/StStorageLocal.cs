/*
 * Wraps PlayerPrefs string storage: put writes and flushes at once, get returns an empty string
 * for an absent key, and exist tells an absent key from a stored empty string.
 */
using UnityEngine;
using System;

[Serializable]
public class StStorageLocal {
	public static void put(String key, String value) {		
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}
	
	public static String get(String key) {
		return PlayerPrefs.GetString(key);
	}
	public static bool exist(String key) {
		return PlayerPrefs.HasKey(key);
	}
}
