using UnityEngine;
using System;

[Serializable]
public class StStorageLocal {
	public static void put(String key, String value) {		
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}
	
	public static String get(String key) {
		String ret = PlayerPrefs.GetString(key);
		if( !String.IsNullOrEmpty(ret) ) {
			return ret;
		}
		return ret;
	}
	public static bool exist(String key) {
		return PlayerPrefs.HasKey(key);
	}
}
