// The app's first screen and its services (AssetsManager, AnalyticsManager), and what every screen has: a camera.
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

	public static void Services()
	{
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
	}
}
