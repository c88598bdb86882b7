// Stand-in for the AdMob ad service: no ads are fetched or shown; it prints what it would show and keeps
// whether the huge banner is loaded.
using System;

public class AdmobUtils {
	public static object hugeBannerView;

	public static void showAdmobBanner () {
		Console.WriteLine ("AdmobUtils: banner shown");
	}

	public static void loadHugeBanner () {
		hugeBannerView = new object ();
		Console.WriteLine ("AdmobUtils: huge banner loaded");
	}

	public static void destroyHugeBanner () {
		hugeBannerView = null;
	}
}
