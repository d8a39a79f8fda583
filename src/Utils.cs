using System.Text;

public class Utils
{
	// Lowercase hex MD5 of the UTF-8 text
	public static string getMD5(string text)
	{
		return System.Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	// The last `parts` fields of hh:mm:ss, the first one unbounded: (125, 2) -> "02:05", (3725, 3) -> "01:02:05"
	public static string getTimeFormat(int seconds, int parts)
	{
		if (seconds < 0)
			seconds = 0;
		if (parts >= 3)
			return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
		if (parts == 2)
			return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
		return seconds.ToString("00");
	}

	public static string getTimeFormatHMS(int seconds)
	{
		return getTimeFormat(seconds, 3);
	}
}
