// Stand-in for the ad service: an interstitial ad is "shown" by printing that it was.
using System;

namespace Ads
{
	public static class Interstitial
	{
		public static void Show()
		{
			Console.WriteLine("ad interstitial shown");
		}
	}
}
