/*
 * Opens store pages through the platform URL handler: Rate opens this app's listing and OtherGames
 * opens a publisher search.
 */
using UnityEngine;
using System;

[Serializable]
public class RateUtils {
	public const string RateUrl = "market://details?id=com.connect.animalonet";
	public const string OtherGamesUrl = "market://search?q=pub:onet";
	public static void Rate(){
		Application.OpenURL (RateUrl);
	}

	public static void OtherGames() {
		Application.OpenURL (OtherGamesUrl);
	}
}
