// Stands in for the Umeng analytics SDK: records nothing and sends nothing.
namespace Umeng
{
	public static class GA
	{
		public enum PaySource { Source9 = 9, Source10 = 10 }

		public static void Pay(double cash, PaySource source, double coin)
		{
		}
	}

	public static class Analytics
	{
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
		}
	}
}
