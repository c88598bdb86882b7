/*
 * Drives the menu through MenuScene commands and checks what each click leaves behind: log text,
 * icon names, Settings, loaded level and console output. Launch gives each test the static state
 * of a fresh process and one temp prefs file, so a later Launch in the same test reads back what
 * was saved. Tests share that file and the statics, so the assembly attribute runs them one at a
 * time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Facebook;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each job of the menu, clicked through the example's own scene as a user does.
public class MenuTests {
	static readonly string prefs = Path.Combine (Path.GetTempPath (), "menu-tests-playerprefs.json");

	// A new launch of the game: static state back to its defaults, the saved keys read afresh.
	public static MenuScene Launch (bool firstTime = false) {
		// Without the delete, keys saved by an earlier test would be read back.
		if (firstTime)
			File.Delete (prefs);
		// Setting the path, even to the same file, drops the cached keys so they are read from
		// disk again.
		PlayerPrefs.path = prefs;
		Settings.opened = false;
		Settings.type = Settings.OLD_TYPE;
		Settings.music = Settings.sound = true;
		Settings.mode = 0;
		Application.loadedLevel = 0;
		AdmobUtils.hugeBannerView = null;
		return new MenuScene ();
	}

	static string Output (Action action) {
		StringWriter output = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (output);
		try {
			action ();
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	static string Log (MenuScene scene) {
		return scene.menu.logText.GetComponent<TextMesh> ().text;
	}

	[Fact]
	public void StartShowsAdsRestoresDefaultsAndLaysOutTheScreen () {
		MenuScene scene = Launch (true);
		Assert.NotNull (AdmobUtils.hugeBannerView);
		Assert.Equal ((Settings.OLD_TYPE, true, true), (Settings.type, Settings.music, Settings.sound));
		Vector3 corner = scene.Button ("corner").transform.position;
		// With the camera at the origin the view spans x from -3 to 3 and y from -5 to 5, so the
		// corner button sits 0.3 inside the top-left corner.
		Assert.Equal (-2.7f, corner.x, 4);
		Assert.Equal (4.7f, corner.y, 4);
		Assert.Equal (corner.x, scene.menu.cornerBg.transform.position.x);
		// 6 equals the view's world width, 2 * 5 * 480 / 800, and 7.2 is the homeBg sprite's
		// width: about 0.833.
		Assert.Equal (6 / 7.2f, scene.menu.homeBg.transform.localScale.x, 4);
		Assert.Equal (new[] { "oldStyleOn", "hdStyleOff", "musicOn", "soundOn" }, new[] { "old", "hd", "music", "sound" }.Select (scene.Sprite));
	}

	[Fact]
	public void StyleIsChosenShownAndKeptForTheNextLaunch () {
		// After styles[type] is clicked, Settings.type must equal type, so both arrays follow the
		// type numbers.
		string[] styles = { "old", "hd", "fruit", "other" }, names = { "Old", "HD", "Fruit", "Shit" };
		for (int type = 3; type >= 0; type--) {
			MenuScene scene = Launch (true);
			scene.Run (styles [type]);
			Assert.Equal ("Mode: " + names [type] + " Type", Log (scene));
			for (int i = 0; i < 4; i++)
				Assert.EndsWith (i == type ? "On" : "Off", scene.Sprite (styles [i]));
			scene = Launch ();
			Assert.Equal (type, Settings.type);
			Assert.EndsWith ("On", scene.Sprite (styles [type]));
		}
	}

	[Fact]
	public void MusicAndSoundFlipAndAreKept () {
		MenuScene scene = Launch (true);
		scene.Run ("music");
		scene.Run ("sound");
		Assert.Equal ((false, false, "musicOff", "soundOff"), (Settings.music, Settings.sound, scene.Sprite ("music"), scene.Sprite ("sound")));
		scene = Launch ();
		Assert.Equal ((false, false, "musicOff", "soundOff"), (Settings.music, Settings.sound, scene.Sprite ("music"), scene.Sprite ("sound")));
		AudioSource click = scene.menu.GetComponent<AudioSource> ();
		// The stub's Play sets isPlaying and only Stop clears it, so clearing it here lets the
		// next click show whether it played.
		click.Stop ();
		scene.Run ("old");
		Assert.False (click.isPlaying);
		scene.Run ("sound");
		Assert.True (Settings.sound);
		scene.Run ("settings");
		Assert.True (click.isPlaying);
	}

	[Fact]
	public void CornerMenuGrowsOverAFifthOfASecondThenShrinks () {
		MenuScene scene = Launch (true);
		Stopwatch clock = Stopwatch.StartNew ();
		scene.Run ("corner");
		// Run drains coroutines with real sleeps, so the grow animation takes wall-clock time.
		Assert.True (clock.Elapsed.TotalSeconds >= 0.19);
		Assert.Equal (1.747727f, scene.menu.cornerBg.transform.localScale.x);
		scene.Run ("corner");
		Assert.Equal (0f, scene.menu.cornerBg.transform.localScale.y);
	}

	[Fact]
	public void HelpShowsTheGuideUntilATapOrEscapeAndEscapeThenQuits () {
		MenuScene scene = Launch (true);
		scene.Run ("help");
		Assert.True (scene.menu.guideLayer.activeSelf);
		scene.Run ("tap");
		Assert.False (scene.menu.guideLayer.activeSelf);
		scene.Run ("help");
		scene.Run ("esc");
		Assert.False (scene.menu.guideLayer.activeSelf || Application.quitting);
		scene.Run ("esc");
		Assert.True (Application.quitting);
	}

	[Fact]
	public void ClassicAndMarathonLoadTheirLevel () {
		MenuScene scene = Launch (true);
		scene.Run ("marathon");
		Assert.Equal ((Settings.MARATHON_MODE, 2), (Settings.mode, Application.loadedLevel));
		scene.Run ("classic");
		Assert.Equal ((Settings.CLASSIC_MODE, 1), (Settings.mode, Application.loadedLevel));
	}

	[Fact]
	public void RateOpensTheStorePageAndTheFacebookPageButtonClicks () {
		MenuScene scene = Launch (true);
		Assert.Contains (RateUtils.RateUrl, Output (() => scene.Run ("rate")));
		Assert.Contains ("(sound", Output (() => scene.Run ("fb")));
	}

	[Fact]
	public void ConnectWithFacebookLogsInShowsTheAnswerAndPostsTheFeed () {
		MenuScene scene = Launch (true);
		string output = Output (() => scene.Run ("connectfb"));
		Assert.True (FB.IsLoggedIn);
		// FB.Login in the stub calls the hide delegate with false, then true.
		Assert.Contains ("Is game showing? False", output);
		Assert.Equal ((1f, true), (Time.timeScale, scene.Button ("connectfb").collider2D.enabled));
		string[] lines = Log (scene).Split ('\n');
		// The login JSON is wrapped into lines of at most 80 characters; joined again, they start
		// with the JSON.
		Assert.True (lines.Length > 1 && lines.All (l => l.Length <= 80));
		Assert.StartsWith ("{\"is_logged_in\":true", string.Concat (lines));
		Assert.Contains ("FB.Feed", output);
		Assert.Contains ("FB.Feed", Output (() => scene.Run ("connectfb")));
	}

	// The trusted certificates are read by OpenSSL, which sees only the native environment.
	[System.Runtime.InteropServices.DllImport ("libc")]
	static extern int setenv (string name, string value, int overwrite);

	[Fact]
	public async System.Threading.Tasks.Task LoginServerKeepsTheSessionOrFails () {
		// Set before any TLS handshake; GameServer.Create writes the self-signed certificate to
		// that file.
		setenv ("SSL_CERT_FILE", GameServer.CertificateFile, 1);
		var server = GameServer.Create (new[] { "--urls", "http://127.0.0.1:0" });
		await server.StartAsync ();
		try {
			// The proxy is named with http: because the client opens it with a plain CONNECT
			// before TLS starts.
			Environment.SetEnvironmentVariable ("HTTPS_PROXY", server.Urls.First ().Replace ("https:", "http:"));
			MenuScene scene = Launch (true);
			scene.Run ("login bob token");
			string session = LocalStorage.instance ["session"];
			Assert.Equal ("Login OK! Session=" + session + "; user_id=bob", Log (scene));
			// The stub server's session is a Guid in format N, 32 hex digits.
			Assert.Equal ((32, "bob"), (session.Length, LocalStorage.instance ["user_id"]));
			// No user or token: both go as empty strings, and the stub server answers code 1.
			scene.Run ("login");
			Assert.Equal ("Login Failed!", Log (scene));
		} finally {
			await server.StopAsync ();
		}
	}
}
