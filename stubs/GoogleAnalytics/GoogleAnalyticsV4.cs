// Stand-in for Google Analytics for Unity (the GoogleAnalyticsV4 component): nothing is sent; events are written to the log.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public string androidTrackingCode;
	public string IOSTrackingCode;
	public string otherTrackingCode;

	public void StartSession() { Debug.Log("GA session start " + otherTrackingCode); }

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("GA event [" + eventCategory + "] [" + eventAction + "] [" + eventLabel + "] [" + value + "]");
	}
}
