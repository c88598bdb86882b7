// The engine's part, as Unity does it in the game: builds the menu scene, wires MenuController's public fields,
// runs frames and turns typed commands into clicks and keys. Commands, one a line: a button's name (see Buttons),
// tap (an empty spot), esc (Escape), login USER TOKEN (MenuController.LoginServer).
using System;
using System.Threading;
using UnityEngine;

public class MenuScene {
	/// <summary>
	/// Parallel to ButtonFields: the command at index i clicks the field at the same index, so both
	/// arrays must keep one order.
	/// </summary>
	public static readonly string[] Buttons = { "classic", "marathon", "connectfb", "old", "hd", "fruit", "other", "corner", "music", "sound", "help", "fb", "rate", "settings" };
	static readonly string[] ButtonFields = { "classicBt", "marathonBt", "connectFbBt", "oldStyleBt", "hdStyleBt", "fruitStyleBt", "otherStyleBt", "cornerBt", "musicBt", "soundBt", "helpBt", "FBBt", "rateBt", "settingsBt" };
	/// <summary>
	/// Each is a MenuController Sprite field, filled with a Sprite named after it so State can
	/// report icons by name.
	/// </summary>
	static readonly string[] Icons = { "oldStyleOn", "oldStyleOff", "hdStyleOn", "hdStyleOff", "fruitStyleOn", "fruitStyleOff", "otherStyleOn", "otherStyleOff", "musicOn", "musicOff", "soundOn", "soundOff" };

	public MenuController menu;

	public MenuScene () {
		// Clears the objects, behaviours and coroutines of any earlier scene before the new
		// objects register themselves.
		Engine.NewScene ();
		Camera.main = new GameObject ("Main Camera").AddComponent<Camera> ();
		GameObject controller = new GameObject ("MenuController");
		controller.AddComponent<AudioSource> ();
		// Awake runs here, before the fields below are wired; Start waits for the Engine.Frame at
		// the end.
		menu = controller.AddComponent<MenuController> ();
		for (int i = 0; i < ButtonFields.Length; i++) {
			GameObject button = Wire (ButtonFields [i]);
			button.AddComponent<SpriteRenderer> ();
			button.AddComponent<BoxCollider2D> ();
			// Three buttons a row, 2 apart, with rows 1.5 apart from y = 3: settingsBt, index 13,
			// lands at (0, -3, -1).
			button.transform.position = new Vector3 (-2 + 2 * (i % 3), 3 - 1.5f * (i / 3), -1);
		}
		foreach (string icon in Icons)
			typeof (MenuController).GetField (icon).SetValue (menu, new Sprite { name = icon });
		menu.homeBgSpr = new Sprite { name = "homeBgSpr", bounds = new Bounds { size = new Vector3 (7.2f, 12.8f, 0) } };
		Wire ("homeBg").AddComponent<SpriteRenderer> ().sprite = menu.homeBgSpr;
		Wire ("cornerBg").transform.localScale = new Vector3 (0, 0, 1);
		Wire ("guideLayer").SetActive (false);
		Wire ("logText").AddComponent<TextMesh> ();
		Engine.Frame ();
	}

	GameObject Wire (string field) {
		GameObject o = new GameObject (field);
		typeof (MenuController).GetField (field).SetValue (menu, o);
		return o;
	}

	/// <summary>
	/// An unknown name gives index -1 and throws; Run checks membership first.
	/// </summary>
	public GameObject Button (string name) {
		return (GameObject)typeof (MenuController).GetField (ButtonFields [Array.IndexOf (Buttons, name)]).GetValue (menu);
	}

	public void Run (string command) {
		string[] words = command.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		if (words [0] == "esc") {
			Input.keyDown = KeyCode.Escape;
			Engine.Frame ();
		} else if (words [0] == "tap") {
			// The top-right pixel, (479, 799).
			Click (new Vector3 (Screen.width - 1, Screen.height - 1, 0));
		} else if (words [0] == "login") {
			menu.LoginServer (words.Length > 1 ? words [1] : "", words.Length > 2 ? words [2] : "");
		} else if (Array.IndexOf (Buttons, words [0]) >= 0) {
			// The button's centre in screen coordinates: with the camera at the origin, a button
			// at (0, 0) gives (240, 400).
			Click (Camera.main.WorldToScreenPoint (Button (words [0]).transform.position));
		} else {
			Console.WriteLine ("unknown command; try: " + string.Join (" ", Buttons) + " tap esc login");
			return;
		}
		// Runs frames 10 ms apart, so Time advances, until every coroutine has ended; one that
		// never ends keeps Run from returning.
		while (Engine.CoroutinesPending) {
			Thread.Sleep (10);
			Engine.Frame ();
		}
	}

	/// <summary>
	/// Down and up go in separate frames, and Frame clears each after its frame, so one Update sees
	/// each.
	/// </summary>
	void Click (Vector3 screenPoint) {
		Input.mousePosition = screenPoint;
		Input.mouseDown = true;
		Engine.Frame ();
		Input.mouseUp = true;
		Engine.Frame ();
	}

	public string Sprite (string button) {
		return Button (button).GetComponent<SpriteRenderer> ().sprite?.name;
	}

	public string State () {
		return "log=\"" + menu.logText.GetComponent<TextMesh> ().text.Replace ("\n", "\\n") + "\" old=" + Sprite ("old") + " hd=" + Sprite ("hd")
			+ " fruit=" + Sprite ("fruit") + " other=" + Sprite ("other") + " music=" + Sprite ("music") + " sound=" + Sprite ("sound")
			+ " guide=" + (menu.guideLayer.activeSelf ? "shown" : "hidden") + " cornerBg=" + menu.cornerBg.transform.localScale
			+ " mode=" + Settings.mode + " level=" + Application.loadedLevel;
	}

	public static void Main () {
		MenuScene scene = new MenuScene ();
		Console.WriteLine (scene.State ());
		string line;
		// Stops at end of input or once Application.Quit has set quitting.
		while (!Application.quitting && (line = Console.ReadLine ()) != null) {
			scene.Run (line);
			Console.WriteLine (scene.State ());
		}
	}
}
