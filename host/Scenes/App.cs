// The app's first screen (with the language example and its strings) and its services (AssetsManager, AnalyticsManager), and what every screen has: a camera.
using System.IO;
using UnityEngine;

public static partial class Scenes
{
	public static Camera Camera()
	{
		GameObject go = Obj("Main Camera", null, 0f, 0f, -1000f);
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = UnityEngine.Screen.height / 2f;
		return cam;
	}

	static readonly string[] sharedSounds = {
		"SFX/All/intro_eggsplode_01", "SFX/All/sfx_UI_home_button_01", "SFX/All/sfx_UI_game_button_01", "SFX/All/sfx_victory",
		"SFX/All/sfx_UI_page_flip_01", "SFX/All/sfx_UI_info_card_slide_in_02", "SFX/All/sfx_UI_info_card_slide_out_01",
		"VoiceOver/All/Sorry Thats Not the Right Code_1_Crumbsters", "VoiceOver/All/Congratulations You Did a Great Job_1_Crumbsters",
		"VoiceOver/All/Congratulations You Earned a Trophy_3_Crumbsters", "VoiceOver/All/Look At Your Trophys_3_Crumbsters",
		"VoiceOver/All/Unlock_Noodle", "VoiceOver/All/Unlock_Goobert", "VoiceOver/All/Unlock_Art", "VoiceOver/All/Unlock_Oops", "VoiceOver/All/Unlock_Pet"
	};

	public static void Services()
	{
		foreach (string sound in sharedSounds)
			Resources.Add("Sounds/" + sound, new AudioClip(sound.Substring(sound.LastIndexOf('/') + 1), 1f));
		ArtSounds();
		GoobertStorySounds();
		NoodleSounds();
		OopsSounds();
		OopsStorySounds();
		AssetsManager assets = Obj("AssetsManager").AddComponent<AssetsManager>();
		assets.baseURL = Player.ContentURL;
		assets.defaultManifest = new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Content", assets.appVersion, assets.manifestName)));
		GoogleAnalyticsV3 ga = Engine.Prefab(new GameObject("GoogleAnalytics")).AddComponent<GoogleAnalyticsV3>();
		Obj("AnalyticsManager").AddComponent<AnalyticsManager>().googleAnalyticsPrefab = ga;
	}

	static void HomeScreen()
	{
		Camera();
		Services();
		Obj("HomeScreen").AddComponent<HomeScreen>();
		foreach (string language in new[] { "en", "es-MX" })
			Resources.Add("Localization/" + language + "_strings", new TextAsset(""));
		Obj("CuriousLocalization").AddComponent<Example_CuriousLocalization>();
	}
}
