// Stand-in for the ad service: loading or showing an interstitial ad is written to the console.
using System;

public class AndroidAdMobController {
	public static AndroidAdMobController instance = new AndroidAdMobController();

	public void LoadInterstitialAd() {
		Console.WriteLine("Interstitial ad loaded");
	}

	public void ShowInterstitialAd() {
		Console.WriteLine("Interstitial ad shown");
	}
}
