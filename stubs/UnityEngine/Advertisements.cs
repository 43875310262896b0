// Stand-in for Unity's UnityEngine.Advertisements (an ad service, not rebuilt here): it prints what
// it would show; a rewarded video is watched to the end at once.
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
		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("[ads] video " + placementId + " shown");
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}

		public static class Banner
		{
			internal static bool showing;
			public static void Show(string placementId)
			{
				if (!showing) Debug.Log("[ads] banner shown (placement " + placementId + ")");
				showing = true;
			}
			public static void Hide()
			{
				if (showing) Debug.Log("[ads] banner hidden");
				showing = false;
			}
		}
	}
}
