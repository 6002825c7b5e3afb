// Stand-in for the Chartboost ads SDK (namespace ChartboostSDK), written for this project from the game's calls in
// src/DragRaceGame.RaceTouchAndResults.cs, .ShopBracketTouchAndAds.cs and .ScreenStates.cs; not the maker's SDK.
// It shows nothing: showInterstitial raises didDisplayInterstitial and then didDismissInterstitial at once (an ad
// that opens and is closed straight away). The game pauses time on display (Time.timeScale = 0) and resumes it on
// dismiss, so raising display alone would leave the game paused for good; both events, in that order, leave it
// running as before.
using System;

namespace ChartboostSDK {
	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public static class Chartboost {
		public static event Action<CBLocation> didDisplayInterstitial, didDismissInterstitial;
		/// <summary>Test-only reading: how many interstitials were asked for in this process.</summary>
		public static int InterstitialsShown { get; set; }
		public static void showInterstitial(CBLocation location) {
			InterstitialsShown++;
			if (didDisplayInterstitial != null) didDisplayInterstitial(location);
			if (didDismissInterstitial != null) didDismissInterstitial(location);
		}
	}
}
