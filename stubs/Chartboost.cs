// Stand-in for the Chartboost ad SDK, an ad service that is not rebuilt: each call prints one line, and an
// interstitial stays visible until the user closes it (the start's "close ad").
using System;

namespace Chartboost {
	public static class CBBinding {
		internal static bool visible;
		public static void init(string appId, string appSignature) => Console.WriteLine("ads: init");
		public static void pause(bool paused) => Console.WriteLine("ads: pause " + paused);
		public static void destroy() => Console.WriteLine("ads: destroy");
		public static void showInterstitial(string location) {
			visible = true;
			Console.WriteLine("ads: interstitial shown");
		}
		/// <summary>Silent, since the scripts ask every frame.</summary>
		public static bool isImpressionVisible() => visible;
	}
}
