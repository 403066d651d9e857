// The app's first screen (with the language example and its strings) and its services (AssetsManager, AnalyticsManager), and what every screen has: a camera.
using System.IO;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	public static Camera Camera()
	{
		// The camera sits at z -1000 in front of the scene, and the MainCamera tag is what lets
		// Camera.main, and so Player.PointerAt, find it.
		GameObject go = Obj("Main Camera", null, 0f, 0f, -1000f);
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		// Half the screen height as orthographic size makes one world unit one pixel on screen.
		cam.orthographicSize = UnityEngine.Screen.height / 2f;
		return cam;
	}

	// Blank clips handed in under Resources/Sounds/<folder>, each name once: "name_0#3" stands for name_01..name_03; loops and voice-overs last 2 seconds.
	static void Sounds(string folder, string names)
	{
		// Only the final character is read as the count, so "#" expands to between 1 and 9 names:
		// Substring drops the last two characters "#3" from "name_0#3" and appends 1, 2 and 3.
		foreach (string s in names.Split('|').SelectMany(s => s.Contains('#') ? Enumerable.Range(1, s[s.Length - 1] - '0').Select(i => s.Substring(0, s.Length - 2) + i) : new[] { s }))
			if (Resources.Load("Sounds/" + folder + "/" + s) == null)
				Resources.Add("Sounds/" + folder + "/" + s, new AudioClip(s, s.Contains("loop") || s.Contains("Snoring") || folder.StartsWith("VoiceOver") ? 2f : 1f));
	}

	public static void Services()
	{
		Sounds("SFX/All", "intro_eggsplode_01|sfx_UI_home_button_01|sfx_UI_game_button_01|sfx_victory|sfx_UI_page_flip_01|sfx_UI_info_card_slide_in_02|sfx_UI_info_card_slide_out_01"
			+ "|sfx_slice_01|sfx_chomp|sfx_gulp");
		Sounds("VoiceOver/All", "Sorry Thats Not the Right Code_1_Crumbsters|Congratulations You Did a Great Job_1_Crumbsters|Congratulations You Earned a Trophy_3_Crumbsters"
			+ "|Look At Your Trophys_3_Crumbsters|Unlock_Noodle|Unlock_Goobert|Unlock_Art|Unlock_Oops|Unlock_Pet");
		Sounds("Music/All", "NoodleStory|GoobertStory|OopsStory|PetStory");
		ArtSounds();
		GoobertStorySounds();
		NoodleSounds();
		OopsSounds();
		OopsStorySounds();
		PetSounds();
		// The manifest is read at once from Content/<appVersion>/<manifestName> beside the
		// executable, so File.ReadAllText throws if that file is missing.
		AssetsManager assets = Obj("AssetsManager").AddComponent<AssetsManager>();
		assets.baseURL = Player.ContentURL;
		assets.defaultManifest = new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Content", assets.appVersion, assets.manifestName)));
		// The analytics object is turned into a prefab through Engine.Prefab and handed to
		// AnalyticsManager as its prefab.
		GoogleAnalyticsV3 ga = Engine.Prefab(new GameObject("GoogleAnalytics")).AddComponent<GoogleAnalyticsV3>();
		Obj("AnalyticsManager").AddComponent<AnalyticsManager>().googleAnalyticsPrefab = ga;
	}

	static void HomeScreen()
	{
		// HomeScreen is loaded through LoadLevel rather than Player.Start's Engine.Build path, so
		// it builds the camera and services itself.
		Camera();
		Services();
		Obj("HomeScreen").AddComponent<HomeScreen>();
		// Both languages get an empty string table, so the localization example finds a resource
		// for each.
		foreach (string language in new[] { "en", "es-MX" })
			Resources.Add("Localization/" + language + "_strings", new TextAsset(""));
		Obj("CuriousLocalization").AddComponent<Example_CuriousLocalization>();
	}
}
