// Stands in for Unity Ads (UnityEngine.Advertisements): every ad is ready and is watched to the end.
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
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
		}

		public static bool IsReady()
		{
			return isInitialized;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
