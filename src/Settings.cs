/*
 * Holds game state as static fields shared across scenes, along with constants for scene indices,
 * style types and modes, timings and the login URL. Menu and game code read and write these fields
 * directly, and they reset only when the process restarts. The audio helpers check the music and
 * sound flags before touching an AudioSource.
 */
using UnityEngine;
using System;

[Serializable]
public class Settings {
	public const string GAME_SERVER = "https://gameserver.example:8082";
	
	public static bool music = true;
	public static bool sound = true;
	public static bool full_active = true;
	
	public static int type = OLD_TYPE;
	public static int mode = 0;
	
	public static TimeSpan CACHED_TIME = new TimeSpan (48, 0, 0);//timespan 48h
	public static int COINS_PER_HINT = 5;
	public static int COINS_PER_FRIEND = 5;
	
	public static int EXCLUDE_SIZE_LIST = 20;

	public static int coins = 10;
	
	public static int classic_score = 0;
	public static int classic_high_score = 0;
	public static int classic_swap = 10;
	
	public static int marathon_score = 0;
	public static int marathon_high_score = 0;
	public static int marathon_swap = 10;
	
	public static DateTime expire_at = DateTime.MinValue;
	
	public static string[] excluded_ids = new string[0];
	
	public static bool opened = false;
	
	/// <summary>
	/// Scene indices passed to Application.LoadLevel; the style codes 0–3 are the four cases
	/// UpdateAllStyleIcons matches.
	/// </summary>
	public const int MENU = 0, GAME_CLASSIC = 1, GAME_MARATHON = 2;
	public const int OLD_TYPE = 0, HD_TYPE = 1, FRUIT_TYPE = 2, SHIT_TYPE = 3;
	public const int CLASSIC_MODE = 0, MARATHON_MODE = 1;
	public const float KILL_TIME = 0.4f;
	public const float TILE_MOVE_TIME = 0.07f;
	public const string LOGIN_URL = GAME_SERVER + "/login";
	
	/// <summary>
	/// Restores the same values the fields start with: score 0 and 10 swaps.
	/// </summary>
	public static void ClassicReset () {
		classic_score = 0;
		classic_swap = 10;
	}
	
	public static void MarathonReset () {
		marathon_swap = 10;
		marathon_score = 0;
	}
	
	public static void playSound (AudioSource au)
	{
		if (Settings.sound) {
			au.Play ();
		}
	}
	
	public static void playBgMusic (AudioSource au)
	{
		// Starts only when not already playing, so calling this on every scene load doesn't
		// restart the track.
		if (Settings.music && !au.isPlaying) {
			au.Play ();
		}
	}
	
	public static void stopBgMusic (AudioSource au)
	{
		if (!Settings.music && au.isPlaying) {
			au.Stop ();
		}
	}
}
