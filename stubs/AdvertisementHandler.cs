/*
 * Stand-in for the ad service that GameBehaviour shows and hides: it only prints what it would do.
 */
using System;

public static class AdvertisementHandler {
	public static void ShowAds() { Console.WriteLine("ads shown"); }
	public static void HideAds() { Console.WriteLine("ads hidden"); }
}
