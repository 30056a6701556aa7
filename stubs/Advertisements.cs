// Stand-in for Unity Ads (UnityEngine.Advertisements): always ready; it prints the ad it shows and
// reports it watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool IsReady(string placementId) => true;

		public static void Show(string placementId) { Show(placementId, null); }

		public static void Show(string placementId, ShowOptions options)
		{
			Engine.Output("ad: " + placementId);
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
