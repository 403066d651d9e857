/*
 * Keeps a game scene's completion fraction, from 0 to 1, and its trophy count, saves both in
 * PlayerPrefs and drives a StatusBar to show completion. Progress is stored per scene under
 * scene+"_Progress". Trophies are stored under gameName+"Trophy" and gameName+"TrophyCount", with
 * the count capped at kMaxTrophies.
 */
using UnityEngine;

public class BaseGame : MonoBehaviour {
	#region BASE
	public const int kMaxTrophies = 30;
	public int trophyCount {
		get;
		private set;
	}
	public float gameComplete;
	public bool roundOver;
	public StatusBar statusBar;

	// Use this for initialization
	void Start () {
		ResetSelf();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ResetSelf() {
		roundOver = false;
	}
	#endregion
	
	// public functions that are likely to be shared across games
	
	public bool CanEarnTrophy() {
		// True only once progress is full and fewer than 30 trophies are counted.
		return gameComplete >= 1 && trophyCount < kMaxTrophies;
	}
	
	public void EarnTrophy (string gameName) {
		print("Earned: "+ gameName +"Trophy");
		PlayerPrefs.SetInt(gameName+"Trophy", 1);
		// Reads the stored count rather than the cached one. At the cap the trophy flag is still
		// set, but the count and progress stay unchanged.
		trophyCount = PlayerPrefs.GetInt(gameName+"TrophyCount");
		if (trophyCount < kMaxTrophies) {
			trophyCount++;
			gameComplete = 0;
			PlayerPrefs.SetInt(gameName+"TrophyCount", trophyCount);
			print("Earned trophy for "+ gameName +": "+ trophyCount);
		}
		PlayerPrefs.Save();
	}
	
	public void AddStatusComplete(float addAmount) {
		// Clamped, so 0.8 + 0.5 stores 1.
		gameComplete = Mathf.Clamp01(gameComplete + addAmount);
		statusBar.SetPercent(gameComplete, true);
	}
	
	public void LoadGameProgress() {
		string scene;
		if (ScreenFader.instance != null && ScreenFader.loadedScreen != null) {
			scene = ScreenFader.loadedScreen;
		}
		else {
			scene = Application.loadedLevelName;
		}
		// The game name is the scene name without "Game", so a scene called "ArtGame" reads
		// ArtTrophyCount.
		string character = scene.Replace("Game",string.Empty);
		
		string sceneKey = scene+"_Progress";
		
		gameComplete = PlayerPrefs.GetFloat(sceneKey);
		trophyCount = PlayerPrefs.GetInt(character+"TrophyCount");
		
		print("LOADED: "+ sceneKey);
		
		if (statusBar == null) {
			statusBar = FindObjectOfType<StatusBar>();
		}
		
		// Resets the bar to 0 first, then applies the loaded value.
		statusBar.SetPercent(0, false);
		statusBar.SetPercent(gameComplete, true);
		
		Utilities_ZB.PrintColor("Red", Color.red);
		Utilities_ZB.PrintColor("Green", Color.green);
		Utilities_ZB.PrintColor("Blue", Color.blue);
		Utilities_ZB.PrintColor("Cyan", Color.cyan);
		Utilities_ZB.PrintColor("Magenta", Color.magenta);
		Utilities_ZB.PrintColor("Yellow", Color.yellow);
	}
	
	public void SaveGameProgress() {
		// Uses the same key rule as LoadGameProgress, so a save is read back by the next load of
		// that scene.
		string sceneKey = (ScreenFader.instance != null && ScreenFader.loadedScreen != null ? ScreenFader.loadedScreen : Application.loadedLevelName)+"_Progress";
		PlayerPrefs.SetFloat(sceneKey, gameComplete);
		PlayerPrefs.Save();
		print("SAVED: "+ sceneKey);
	}
}
