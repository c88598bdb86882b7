/*
 * Checks the pieces that need no scene: the Utils save helpers, StStorageLocal, Vec2.FastDistance,
 * the Settings resets and sound switches, and LocalStorage. Tests on saved keys start with
 * MenuTests.Launch(true) for an empty prefs file.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The parts that need no scene.
public class PartsTests {
	[Fact]
	public void LocalSaveReadsBackAndRefusesATamperedValue () {
		MenuTests.Launch (true);
		Utils.LocalSaveInt ("coins", 42);
		Utils.LocalSaveString ("name", "bob");
		Assert.Equal ((42, "bob"), (Utils.LocalGetInt ("coins"), Utils.LocalGetString ("name")));
		// Underscores in a value read back unchanged.
		Utils.LocalSaveString ("pair", "x__y_");
		Assert.Equal ("x__y_", Utils.LocalGetString ("pair"));
		// Editing the stored text, or writing a raw value past LocalSaveString, makes the reads
		// give 0 and null.
		PlayerPrefs.SetString ("coins", PlayerPrefs.GetString ("coins").Replace ("42", "99"));
		PlayerPrefs.SetString ("name", "bob");
		Assert.Equal ((0, null), (Utils.LocalGetInt ("coins"), Utils.LocalGetString ("name")));
		Utils.RemoveKey ("coins");
		Assert.Equal ((0, null), (Utils.LocalGetInt ("coins"), Utils.LocalGetString ("absent")));
	}

	[Fact]
	public void StorageKeepsItsKeysAcrossALaunch () {
		MenuTests.Launch (true);
		Assert.False (StStorageLocal.exist ("k"));
		StStorageLocal.put ("k", "v");
		// Reassigning the path drops the cached keys, so the reads below come from the file, as
		// after a relaunch.
		PlayerPrefs.path = PlayerPrefs.path;
		Assert.Equal ((true, "v"), (StStorageLocal.exist ("k"), StStorageLocal.get ("k")));
	}

	[Fact]
	public void FastDistanceIsTheLargerOfRowAndColumnDistance () {
		// Differences of 3 and 2 give 3; in the next case, differences of 5 and 1 give 5.
		Assert.Equal (3, Vec2.FastDistance (new Vec2 (1, 2), new Vec2 (4, 0)));
		Assert.Equal (5, Vec2.FastDistance (new Vec2 (new Vector2 (7, 1)), new Vec2 (2, 2)));
	}

	[Fact]
	public void ResetsAndSoundsObeyTheSettings () {
		Settings.classic_score = Settings.marathon_score = 7;
		Settings.classic_swap = Settings.marathon_swap = 0;
		Settings.ClassicReset ();
		Settings.MarathonReset ();
		Assert.Equal ((0, 10, 0, 10), (Settings.classic_score, Settings.classic_swap, Settings.marathon_score, Settings.marathon_swap));
		AudioSource au = new GameObject ("audio").AddComponent<AudioSource> ();
		Settings.sound = Settings.music = false;
		Settings.playSound (au);
		Settings.playBgMusic (au);
		Assert.False (au.isPlaying);
		Settings.music = true;
		Settings.playBgMusic (au);
		// stopBgMusic leaves it playing while music is on and stops it once music is off.
		Settings.stopBgMusic (au);
		Assert.True (au.isPlaying);
		Settings.music = false;
		Settings.stopBgMusic (au);
		Assert.False (au.isPlaying);
		Settings.sound = true;
		Settings.playSound (au);
		Assert.True (au.isPlaying);
	}

	[Fact]
	public void LocalStorageRestoresSavedValuesAndKeepsDefaults () {
		MenuTests.Launch (true);
		LocalStorage.Init ();
		Assert.Equal ((Settings.OLD_TYPE, true, true, true), (Settings.type, Settings.music, Settings.sound, Settings.full_active));
		LocalStorage.type = Settings.FRUIT_TYPE;
		LocalStorage.music = false;
		LocalStorage.sound = true;
		LocalStorage.Save ();
		// The relaunch resets Settings to defaults, so the saved FRUIT_TYPE and music off must
		// come back from the keys.
		MenuTests.Launch ();
		Assert.Equal ((Settings.FRUIT_TYPE, false, true), (Settings.type, Settings.music, Settings.sound));
	}
}
