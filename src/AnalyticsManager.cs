/*
 * Keeps a single persistent analytics object alive across scene loads and routes static logging
 * calls to the GoogleAnalyticsV3 instance it creates from a prefab. Every static method does
 * nothing until Awake has set the instance.
 */
using UnityEngine;

public class AnalyticsManager : MonoBehaviour 
{
	private GoogleAnalyticsV3 googleAnalytics;
	public GoogleAnalyticsV3 googleAnalyticsPrefab;

	private static AnalyticsManager _instance;

	void Awake()
	{
		// The first AnalyticsManager to wake becomes the instance, and any later copy, such as one
		// in a reloaded scene, destroys itself.
		if (_instance == null)
		{
			_instance = this;
			
			DontDestroyOnLoad(gameObject);
			googleAnalytics = Instantiate(googleAnalyticsPrefab) as GoogleAnalyticsV3;
			googleAnalytics.transform.SetParent(this.transform);

			StartSession();
		}
		else
		{
			Destroy (gameObject);
		}
		
	}
	
	public static void StartSession()
	{
		if (_instance != null)  
		{
			_instance.googleAnalytics.StartSession();
		}
	}
	
	public static void StopSession()
	{
		if (_instance != null)  
		{
			_instance.googleAnalytics.StopSession();
		}
	}
	
	public static void LogScreen(string title)
	{
		if (_instance != null)  
		{
			_instance.googleAnalytics.LogScreen(title);
		}
	}
	
	public static void LogEvent(string eventCategory = "", string eventAction = "", string eventLabel = "", long value = 0)
	{
		if (_instance != null)  
		{
			_instance.googleAnalytics.LogEvent(eventCategory, eventAction, eventLabel, value);
		}
	}
}
