// Stand-in for GoogleAnalyticsV3 (Google Analytics Unity plugin): logs "GA: ..." for each hit it would send; no network.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void StartSession() { Debug.Log("GA: start session"); }
	public void StopSession() { Debug.Log("GA: stop session"); }
	public void LogScreen(string title) { Debug.Log("GA: screen " + title); }
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) { Debug.Log("GA: event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value); }
}
