/*
 * Mirrors four settings between Settings and the saved keys. Init reads each key, falls back to
 * the current Settings value when the key is absent, and writes the result to both the static copy
 * and Settings. Save writes the static copies, not Settings. Booleans are stored as 1 or 0, and
 * any value above 0 reads as true.
 */
using UnityEngine;
using System;

[Serializable]
public class LocalStorage {
	public static LocalStorage instance = new LocalStorage ();

	public static int type = Settings.type;
	public static bool music = Settings.music;
	public static bool sound = Settings.sound;
	public static bool full_active = Settings.full_active;

	public string this [string key] {
		get { return Utils.LocalGetString (key); }
		set { Utils.LocalSaveString (key, value); }
	}

	public static void Init () {
		Settings.type = type = Load ("type", Settings.type);
		Settings.music = music = Load ("music", Settings.music ? 1 : 0) > 0;
		Settings.sound = sound = Load ("sound", Settings.sound ? 1 : 0) > 0;
		Settings.full_active = full_active = Load ("full_active", Settings.full_active ? 1 : 0) > 0;
	}

	static int Load (string key, int defaultValue) {
		if (!PlayerPrefs.HasKey (key))
			return defaultValue;
		return Utils.LocalGetInt (key);
	}

	public static void Save () {
		Utils.LocalSaveInt ("type", type);
		Utils.LocalSaveInt ("music", music ? 1 : 0);
		Utils.LocalSaveInt ("sound", sound ? 1 : 0);
		Utils.LocalSaveInt ("full_active", full_active ? 1 : 0);
	}
}
