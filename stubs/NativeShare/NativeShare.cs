// Stand-in for the NativeShare plugin (the platform's share sheet): nothing is shown; what would be shared is written to the log.
using UnityEngine;

public static class NativeShare
{
	public static void Share(string body, string filePath, string url, string subject)
	{
		Debug.Log("NativeShare subject=[" + subject + "] body=[" + body + "] file=[" + filePath + "] url=[" + url + "]");
	}
}
