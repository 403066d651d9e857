/*
 * Downloads a JSON manifest, then downloads the asset bundles each character in it needs, one
 * character at a time. It keeps the list of playable StoryCharacter values and a per-character
 * progress record that other code polls. A single instance survives scene loads. StartDownload
 * clears earlier bundles and launches the DownloadBundles coroutine, while Update watches
 * whichever WWW request is active and marks the current character failed if its progress stalls.
 * The parsed manifest stays in memory, so the query methods can look up code, sponsor and
 * release-date fields by character name, and status lines build up in a log that OnGUI draws on
 * the home screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class AssetsManager : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake. The static IsCharacterAvailable reads it and returns false while it
	/// is null.
	/// </summary>
	public static AssetsManager instance;
	
	public string baseURL = "https://assets.example/game-app/";
	public string appVersion = "1_0_0";
	public string manifestName = "manifest.json";
	public Dictionary<string,AssetBundle> addonBundles;
	public Dictionary<string,AssetBundle> characterBundles;
	private bool downloading = false;
	private bool downloaded = false;
	private WWW download;
	/// <summary>
	/// When true, and buildIncludesContent is false, DownloadBundles parses defaultManifest instead
	/// of fetching a manifest from the network.
	/// </summary>
	public bool forceDefault;
	public TextAsset defaultManifest;
	/// <summary>
	/// Takes priority over forceDefault and the network: the manifest is then parsed from
	/// buildIncludesContentManifest.
	/// </summary>
	public bool buildIncludesContent = false;
	public TextAsset buildIncludesContentManifest;
	public string bundlesPath = "/Bundles";
	/// <summary>
	/// Invoked at most once, by InitComplete.
	/// </summary>
	public System.Action OnInitComplete;

	public bool guiShow = true;
	
	/// <summary>
	/// Seconds of unchanged progress, compared to two decimals, before Update fails the current
	/// download.
	/// </summary>
	private float timeout = 10;
	
	public List<CustomBundle> bundleList = new List<CustomBundle>(4);
	[Serializable]
	public class CustomBundle {
		public string name;
		public List<UnityEngine.Object> scenes;
		
		public CustomBundle() {
			name = "Untitled";
			scenes = new List<UnityEngine.Object>();
		}
	}
	
	// hold paths of assets
	public List<UnityEngine.Object> bundleAddonPaths = new List<UnityEngine.Object>();
	public List<UnityEngine.Object> bundleMusicPaths = new List<UnityEngine.Object>();
	public List<UnityEngine.Object> bundleSFXPaths = new List<UnityEngine.Object>();
	public List<UnityEngine.Object> bundleVOPaths = new List<UnityEngine.Object>();

	/// <summary>
	/// Holds one entry per manifest character, added in manifest order. Entries are structs, so the
	/// helper methods copy an entry, edit it and write it back.
	/// </summary>
	private List<CharacterDownloadProgress> charactersDownloading;
	/// <summary>
	/// Name of the character the coroutine is working on. Update shares it, so a timeout marks the
	/// right entry.
	/// </summary>
	private string currentCharacter;
	private float timeoutTimer;
	/// <summary>
	/// Last progress seen, as a two-decimal string. An equal value on the next frame means the
	/// request made no visible progress.
	/// </summary>
	private string lastProgress;
	/// <summary>
	/// Every Log line is appended here without limit and shown by OnGUI.
	/// </summary>
	private string log = string.Empty;
	private WWW characterDownload;
	private WWW addonDownload;
	private WWW manifestDownload;
	/// <summary>
	/// Stays null until DownloadBundles parses a manifest. Until then every lookup method returns
	/// its default value.
	/// </summary>
	private SimpleJSON.JSONNode manifestData;
	
	[HideInInspector]
	public List<StoryCharacter> availableCharacters;
	
	private bool initCompleted;
	
	void Awake() {
		if (instance == null) {
			instance = this;
			// Keeps the first manager alive across scene loads so downloads and availability
			// persist.
			DontDestroyOnLoad(gameObject);
		}
		else {
			// kind of hacky. restart the bundle downloads after the HomeScreen loads
			instance.StartDownload();
			Destroy(gameObject);
		}
	}
	
	void Start() {
		if (instance == this) {
			// Start runs InitComplete before any download, so OnInitComplete fires here and the
			// later InitComplete calls in DownloadBundles find initCompleted already set.
			InitComplete();
			StartDownload();
		}
	}
	
	void InitComplete() {
		// Guarded by initCompleted, so subscribers hear the event at most once per manager.
		if (!initCompleted) {
			if (OnInitComplete != null) {
				OnInitComplete();
			}
			initCompleted = true;
		}
	}
	
	public bool IsInitComplete() {
		return initCompleted;
	}
	
	void LogWarning(string line) {
		Log(line, "warning");
	}
	
	void LogError(string line) {
		Log(line, "error");
	}
	
	/// <summary>
	/// Every level is appended to the on-screen log. The level only picks which Unity console
	/// method prints the line, and any unknown level goes to Debug.Log.
	/// </summary>
	void Log(string line, string level = "") {
		log += line +"\n";
		switch (level) {
		case "error":
			Debug.LogError("AssetsManager: "+ line);
			break;
		case "warning":
			Debug.LogWarning("AssetsManager: "+ line);
			break;
		default:
			Debug.Log("AssetsManager: "+ line);
			break;
		}
	}
	
	private Vector2 scrollPosition;
	
	void OnGUI() {
		if(!guiShow)
				return;
		
		if (Application.loadedLevelName == "HomeScreen" || ScreenFader.loadedScreen == "HomeScreen") {
			// Lays out against a 1024-wide reference. On a 2048-pixel-wide screen the scale is 2,
			// so the 1024×500 scroll view spans the whole width.
			float scale = Screen.width / 1024f;
			Matrix4x4 guiMatrix = Matrix4x4.Scale(new Vector3(scale, scale, scale));
			GUI.matrix = guiMatrix;
			
			scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(1024), GUILayout.Height(500));
			
			string logText = string.Empty;
			if (manifestDownload != null) {
				logText += "Manifest Progress: "+ (manifestDownload.progress * 100).ToString("0") +"%";
			}
			if (characterDownload != null) {
				logText += "Character Progress: "+ (characterDownload.progress * 100).ToString("0") +"%";
			}
			if (addonDownload != null) {
				logText += "\nAddon Progress: "+ (addonDownload.progress * 100).ToString("0") +"%";
			}
			
			// Live percentages of the active requests come first, followed by the full log.
			GUILayout.TextArea(logText +"\n\n"+ log);
			
			GUILayout.EndScrollView();
		}
		if (Application.loadedLevelName == "SelectScreen" || ScreenFader.loadedScreen == "SelectScreen") {
			float scale = Screen.width / 1024f;
			Matrix4x4 guiMatrix = Matrix4x4.Scale(new Vector3(scale, scale, scale));
			GUI.matrix = guiMatrix;
			// These buttons only display each character's availability flag.
			GUILayout.Space(150);
			GUILayout.Button("Noodle: "+ IsCharacterAvailable(StoryCharacter.Noodle), GUILayout.Width(100), GUILayout.Height(50));
			GUILayout.Button("Goobert: "+ IsCharacterAvailable(StoryCharacter.Goobert), GUILayout.Width(100), GUILayout.Height(50));
			GUILayout.Button("Art: "+ IsCharacterAvailable(StoryCharacter.Art), GUILayout.Width(100), GUILayout.Height(50));
			GUILayout.Button("Oops: "+ IsCharacterAvailable(StoryCharacter.Oops), GUILayout.Width(100), GUILayout.Height(50));
			GUILayout.Button("Pet: "+ IsCharacterAvailable(StoryCharacter.Pet), GUILayout.Width(100), GUILayout.Height(50));
		}
	}
	
	void Update() {
		// Addon requests are checked first because characterDownload stays non-null while its
		// addons load. Only the active request feeds progress and the stall timer.
		if (addonDownload != null) {
			AddProgress(currentCharacter, addonDownload.progress);
			// Any change in the rounded progress resets the stall timer. If it stays at 0.41 for
			// ten seconds of frames, the timer reaches timeout and the character is marked failed.
			if (lastProgress != addonDownload.progress.ToString("0.00")) {
				lastProgress = addonDownload.progress.ToString("0.00");
				timeoutTimer = 0;
			}
			else {
				timeoutTimer += Time.deltaTime;
				if (timeoutTimer >= timeout) {
					CharacterDownloadFailed(currentCharacter, "Addon Time Out");
					// Both requests are disposed and cleared together once the current character
					// is marked failed.
					if (characterDownload != null) characterDownload.Dispose();
					if (addonDownload != null) addonDownload.Dispose();
					characterDownload = null;
					addonDownload = null;
				}
			}
		}
		else if (characterDownload != null) {
			AddProgress(currentCharacter, characterDownload.progress);
			if (lastProgress != characterDownload.progress.ToString("0.00")) {
				lastProgress = characterDownload.progress.ToString("0.00");
				timeoutTimer = 0;
			}
			else {
				timeoutTimer += Time.deltaTime;
				if (timeoutTimer >= timeout) {
					CharacterDownloadFailed(currentCharacter, "Character Time Out");
					if (characterDownload != null) characterDownload.Dispose();
					if (addonDownload != null) addonDownload.Dispose();
					characterDownload = null;
					addonDownload = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Maps one request's 0–1 progress into the character's overall share. With 3 parts and
	/// currentPart 1, an amount of 0.5 gives 1/3 + 0.5/3 = 0.5. Names not in the list are ignored.
	/// </summary>
	void AddProgress(string character, float amount) {
		for (int i = 0; i < charactersDownloading.Count; i++) {
			CharacterDownloadProgress info = charactersDownloading[i];
			if (info.characterName == character) {
				float progressStart = info.currentPart/info.totalParts;
				float progressAmount = amount * (1.0f/info.totalParts);
				info.progress = progressStart + progressAmount;
				// Writes the edited copy back, because the struct read from the list is not the
				// stored element.
				charactersDownloading[i] = info;
				break;
			}
		}
	}
	
	/// <summary>
	/// Called after each request finishes, whether it succeeded or not, so the next AddProgress
	/// starts from the following part.
	/// </summary>
	void CompleteProgressPart(string character) {
		for (int i = 0; i < charactersDownloading.Count; i++) {
			CharacterDownloadProgress info = charactersDownloading[i];
			if (info.characterName == character) {
				info.currentPart++;
				charactersDownloading[i] = info;
				break;
			}
		}
	}
	
	void CharacterDownloadComplete(string character) {
		for (int i = 0; i < charactersDownloading.Count; i++) {
			CharacterDownloadProgress info = charactersDownloading[i];
			if (info.characterName == character) {
				info.completed = true;
				charactersDownloading[i] = info;
				break;
			}
		}
	}
	
	/// <summary>
	/// Logs a warning and sets failed on the first matching entry. A character without an entry is
	/// only logged.
	/// </summary>
	void CharacterDownloadFailed(string character, string reason) {
		LogWarning("CharacterDownloadFailed: "+ character +", reason: " + reason);
		for (int i = 0; i < charactersDownloading.Count; i++) {
			CharacterDownloadProgress info = charactersDownloading[i];
			if (info.characterName == character) {
				info.failed = true;
				charactersDownloading[i] = info;
				break;
			}
		}
	}
	
	public bool IsCharacterDownloadStarted(string characterName) {
		foreach (CharacterDownloadProgress info in charactersDownloading) {
			if (info.characterName == characterName) {
				return true;
			}
		}
		return false;
	}
	
	public bool DidCharacterDownloadComplete(string characterName) {
		foreach (CharacterDownloadProgress info in charactersDownloading) {
			if (info.characterName == characterName) {
				return info.completed;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Unlike the other queries, a name with no progress entry counts as failed rather than
	/// returning false.
	/// </summary>
	public bool DidCharacterDownloadFail(string characterName) {
		foreach (CharacterDownloadProgress info in charactersDownloading) {
			if (info.characterName == characterName) {
				return info.failed;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Returns the last stored value. Characters that need no download get an entry at 1.
	/// </summary>
	public float GetCharacterDownloadProgress(string characterName) {
		foreach (CharacterDownloadProgress info in charactersDownloading) {
			if (info.characterName == characterName) {
				return info.progress;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// A missing requiresCode field counts as requiring a code. A false value, an unknown name or
	/// no manifest yet gives false.
	/// </summary>
	public bool DoesRequireCode(string character) {
		if (manifestData != null) {
			var charactersArray = manifestData["characters"];
			int numCharacters = charactersArray.Count;
			for (int k = 0; k < numCharacters; k++) {
				var charactersData = charactersArray[k];
				if (charactersData == null) continue;
				
				string characterName = null;
				if (charactersData["name"] != null) {
					characterName = (string)charactersData["name"];
				}
				
				if (characterName != null && characterName == character) {
					if (charactersData["requiresCode"] == null || charactersData["requiresCode"].AsBool) {
						Log(characterName +" does require code.", string.Empty);
						return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the sponsor string of the first manifest entry with that name, or an empty string.
	/// </summary>
	public string SponsorForCharacter(string character) {
		Log("SponsorForCharacter: "+ character, string.Empty);
		if (manifestData != null) {
			var charactersArray = manifestData["characters"];
			int numCharacters = charactersArray.Count;
			for (int k = 0; k < numCharacters; k++) {
				var charactersData = charactersArray[k];
				if (charactersData == null) continue;
				
				string characterName = null;
				if (charactersData["name"] != null) {
					characterName = (string)charactersData["name"];
				}
				
				if (characterName != null && characterName == character) {
					if (charactersData["sponsor"] != null) {
						string sponsor = (string) charactersData["sponsor"];
						Log(characterName +" sponsor: "+ sponsor, string.Empty);
						return sponsor;
					}
				}
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Parses releaseDate with en-US rules. A missing field, an unparsable value or no manifest
	/// gives DateTime.MinValue.
	/// </summary>
	public DateTime GetReleaseDate(string character) {
		if (manifestData != null) {
			var charactersArray = manifestData["characters"];
			int numCharacters = charactersArray.Count;
			for (int k = 0; k < numCharacters; k++) {
				var charactersData = charactersArray[k];
				if (charactersData == null) continue;
				
				string characterName = null;
				if (charactersData["name"] != null) {
					characterName = (string)charactersData["name"];
				}
				
				if (characterName != null && characterName == character) {
					if (charactersData["releaseDate"] != null) {
						CultureInfo usCulture = new CultureInfo("en-US", false);
						DateTime releaseDate;
						try {
							releaseDate = DateTime.Parse((string)charactersData["releaseDate"], usCulture);
						}
						catch {
							releaseDate = DateTime.MinValue;
						}
						return releaseDate;
					}
				}
			}
		}
		return DateTime.MinValue;
	}
	
	/// <summary>
	/// Set for the coroutine's whole run, so repeat StartDownload calls are ignored.
	/// </summary>
	bool isDownloading = false;
	
	public void StartDownload() {
		if (isDownloading) return;
		
		// Unloads every previously loaded bundle, together with objects loaded from it, before
		// resetting all collections.
		if (addonBundles != null) {
			foreach (KeyValuePair<string,AssetBundle> kv in addonBundles) {
				kv.Value.Unload(true);
			}
		}
		addonBundles = new Dictionary<string, AssetBundle>();
		
		if (characterBundles != null) {
			foreach (KeyValuePair<string,AssetBundle> kv in characterBundles) {
				kv.Value.Unload(true);
			}
		}
		characterBundles = new Dictionary<string, AssetBundle>();
		availableCharacters = new List<StoryCharacter>();
		// Noodle is always available, with or without a manifest entry.
		availableCharacters.Add(StoryCharacter.Noodle);
		charactersDownloading = new List<CharacterDownloadProgress>();
		StartCoroutine(DownloadBundles());
	}
	
	IEnumerator DownloadBundles() {
		isDownloading = true;
		
		// Manifest source, in priority order: the bundled build manifest, the forced default, then
		// the network.
		if (buildIncludesContent) {
			Debug.LogWarning("!!! BUILD SET TO IGNORE BUNDLES !!!");
			Log("Build set to include content, using special manifest.", string.Empty);
			manifestData = SimpleJSON.JSONNode.Parse(buildIncludesContentManifest.text);
		}
		
		else if (forceDefault) {
			Log("Forcing default manifest.", string.Empty);
			manifestData = SimpleJSON.JSONNode.Parse(defaultManifest.text);
		}
		
		else {
			string manifestPath = baseURL + "/" + appVersion +"/"+ manifestName;
			Log("Downloading Asset Manifest: "+ manifestPath, string.Empty);
			manifestDownload = new WWW(manifestPath);
			yield return manifestDownload;
	
			if(manifestDownload.error != null) {
				Log("Error Downloading Asset Manifest!", string.Empty);
				Log(manifestDownload.error, string.Empty);
				Log("Using default manifest.", string.Empty);
				
				// On a failed fetch, the last manifest saved in PlayerPrefs is preferred over the
				// built-in default.
				string manifestText = PlayerPrefs.GetString("Manifest Text");
				if (!string.IsNullOrEmpty(manifestText)) {
					manifestData = SimpleJSON.JSONNode.Parse(manifestText);
				}
				else {
					manifestData = SimpleJSON.JSONNode.Parse(defaultManifest.text);
				}
			}
	
			else {
				manifestData = SimpleJSON.JSONNode.Parse(manifestDownload.text);
				Utilities_ZB.PrintColor("GOT MANIFEST", Color.yellow);
				// Caches the raw text for the error path above on later runs.
				PlayerPrefs.SetString("Manifest Text", manifestDownload.text);
			}
			// Cleared so OnGUI stops showing manifest progress.
			manifestDownload = null;
		}
		
		if (manifestData != null)
			Log("\n"+ manifestData.ToString() +"\n", string.Empty);
		
		if (manifestData != null && manifestData["characters"] != null) {
			var charactersArray = manifestData["characters"];
			int numCharacters = charactersArray.Count;
			for (int i = 0; i < numCharacters; i++) {
				var charactersData = charactersArray[i];
				if (charactersData == null) continue;
				
				string characterName = null;
				if (charactersData["name"] != null) {
					characterName = (string)charactersData["name"];
				}
				
				DateTime releaseDate;
				if (charactersData["releaseDate"] != null) {
					CultureInfo usCulture = new CultureInfo("en-US", false);
					try {
						releaseDate = DateTime.Parse((string)charactersData["releaseDate"], usCulture);
					}
					catch {
						releaseDate = DateTime.MinValue;
					}
				}
				
				if (characterName != null) {
					// The manifest name must match a StoryCharacter member, because Enum.Parse
					// throws otherwise.
					StoryCharacter characterID = (StoryCharacter) Enum.Parse(typeof(StoryCharacter), characterName);
					// A missing or false requiresDownload makes the character available at once,
					// with a progress entry of one part already at 1.
					if (charactersData["requiresDownload"] == null || !charactersData["requiresDownload"].AsBool)
					{
						Log(characterName + " does not require download.", string.Empty);
						availableCharacters.Add(characterID);
						charactersDownloading.Add(new CharacterDownloadProgress(characterName, 0, 1, 1));
						CharacterDownloadComplete(characterName);
						InitComplete();
					}
					
					else {
						// get correct URL for first bundle
						string platform = "ios";
						// Platforms other than Android fall back to the ios folder.
						switch (Application.platform) {
						case RuntimePlatform.Android:
							platform = "android";
							break;
						case RuntimePlatform.IPhonePlayer:
							platform = "ios";
							break;
						}
						
						// if there are multiple (not MAX_INT/2147483647)
						int bundleVersion = int.MaxValue;
						// Without a bundleVersion field the cache version is int.MaxValue. The
						// same value is used for the character bundle and each of its addons.
						if (charactersData["bundleVersion"] != null) {
							bundleVersion = charactersData["bundleVersion"].AsInt;
						}
						
						// URL pattern is base/version/platform/Name_version.unity3d, so with the
						// default appVersion the file name is Name_1_0_0.unity3d.
						string characterPath = baseURL + "/" + appVersion +"/"+ platform +"/"+ characterName +"_"+ appVersion +".unity3d";
						Log("Downloading Character Assets: "+ characterPath +", bundleVersion: "+ bundleVersion, string.Empty);
						
						// parse addon bundles
						var addonArray = charactersData["addons"].AsArray;
						
						currentCharacter = characterName;
						// One part for the character bundle plus one per addon, so two addons give
						// totalParts 3.
						charactersDownloading.Add(new CharacterDownloadProgress(characterName, 0, 1 + addonArray.Count, 0));
						
						Utilities_ZB.PrintColor(characterName, Color.green);
						
						// Reset before each request so a stall from the previous request does not
						// carry over.
						timeoutTimer = 0;
						characterDownload = WWW.LoadFromCacheOrDownload(characterPath, bundleVersion);
						yield return characterDownload;
						print(characterName +" : "+characterDownload);
						
						// The part is counted whether or not the request succeeded. The character
						// bundle's error is only checked after the addons have been handled.
						CompleteProgressPart(currentCharacter);
						
						// parse array of addons (for each character) and download until done
						bool addonFailed = false;
						if (addonArray.Count > 0) {
							int len = addonArray.Count;
							for (int k = 0; k < len; k++) {
								string addonPath = baseURL + "/" + appVersion +"/"+ platform +"/"+ (string)addonArray[k] +"_"+ appVersion +".unity3d";
								Log("Downloading Addon Assets: "+ addonPath +", bundleVersion: "+ bundleVersion, string.Empty);
								
								timeoutTimer = 0;
								addonDownload = WWW.LoadFromCacheOrDownload(addonPath, bundleVersion);
								yield return addonDownload;
								print(characterName +" : "+addonDownload);
								
								CompleteProgressPart(currentCharacter);
								if (addonDownload != null) {
									if (addonDownload.error != null) {
										CharacterDownloadFailed(currentCharacter, "Addon Download Error");
										Log("Error Downloading Addon Assets", string.Empty);
										Log(addonDownload.error, string.Empty);
										addonDownload.Dispose();
										addonDownload = null;
										addonFailed = true;
										// The first failed addon stops the remaining addons for
										// this character.
										break;
									}
									else {
										// Addons are keyed by their manifest name, and
										// Dictionary.Add throws if that name was already loaded.
										addonBundles.Add((string)addonArray[k], addonDownload.assetBundle);
										addonDownload.Dispose();
									}
								}
								else {
									CharacterDownloadFailed(currentCharacter, "Addon Null Download");
									Log("Error Downloading Addon Assets: addonDownload == null", string.Empty);
									addonFailed = true;
									break;
								}
								addonDownload = null;
							}
						}
						
						// The character becomes available only if every addon loaded and the main
						// bundle has no error.
						if (characterDownload != null && !addonFailed) {
							if(characterDownload.error != null) {
								CharacterDownloadFailed(currentCharacter, "Character Download Error");
								Log("Error Downloading Character Assets", string.Empty);
								Log(characterDownload.error, string.Empty);
							}
							else {
								Log(characterName + " now available. Downloads succeeded.", string.Empty);
								//create dict entries by name
								characterBundles.Add(characterName, characterDownload.assetBundle);
								availableCharacters.Add(characterID);
								CharacterDownloadComplete(currentCharacter);
								InitComplete();
							}
						}
						else {
							CharacterDownloadFailed(currentCharacter, "Null Character Download  OR  Addon Failed");
							Log("Error Downloading Character Assets: characterDownload: "+ characterDownload +", addonFailed: "+ addonFailed, string.Empty);
						}
						// Disposed after its assetBundle was stored, before the loop moves to the
						// next manifest entry.
						if (characterDownload != null) characterDownload.Dispose();
						characterDownload = null;
					}
				}
			}
		}
		// Final cleanup of any request left over, then the running flag is released so
		// StartDownload may run again.
		if (characterDownload != null) characterDownload.Dispose();
		if (addonDownload != null) addonDownload.Dispose();
		characterDownload = null;
		addonDownload = null;
		isDownloading = false;
		Log("DownloadBundle Complete", string.Empty);
		LogAvailableMonsters();
	}
	
	public void LogAvailableMonsters() {
		Log("-------------------", string.Empty);
		Log("Available Monsters:", string.Empty);
		foreach (StoryCharacter monster in availableCharacters) {
			Log(monster.ToString(), string.Empty);
		}
		Log("-------------------", string.Empty);
	}
	
	/// <summary>
	/// Accepts alias names or StoryCharacter member names. Aliases are mapped to members, and any
	/// other name returns false before Enum.Parse is reached.
	/// </summary>
	public static bool IsCharacterAvailable(string characterName) {
		switch (characterName) {
		case "Noodleneck":
			characterName = "Noodle";
			break;
		case "Remmy":
			characterName = "Art";
			break;
		case "Squeaker":
			characterName = "Oops";
			break;
		case "Chewie":
			characterName = "Pet";
			break;
		case "Noodle":
		case "Goobert":
		case "Art":
		case "Oops":
		case "Pet":
			break;
		default:
			return false;
		}
		StoryCharacter characterID = (StoryCharacter) Enum.Parse(typeof(StoryCharacter), characterName);
		return IsCharacterAvailable(characterID);
	}
	
	/// <summary>
	/// Returns false while no manager exists or before StartDownload has created the list.
	/// </summary>
	public static bool IsCharacterAvailable(StoryCharacter character) {
		if (instance != null) {
			return instance.availableCharacters != null && instance.availableCharacters.Contains(character);
		}
		return false;
	}
}

/// <summary>
/// Value type, so changing a copy taken from charactersDownloading has no effect until it is
/// written back.
/// </summary>
public struct CharacterDownloadProgress {
	public string characterName;
	/// <summary>
	/// Stored as floats so currentPart/totalParts divides without integer truncation.
	/// </summary>
	public float currentPart;
	public float totalParts;
	public float progress;
	public bool failed;
	public bool completed;
	
	public CharacterDownloadProgress(string _characterName, float _currentPart, float _totalParts, float _progress) {
		characterName = _characterName;
		currentPart = _currentPart;
		totalParts = _totalParts;
		progress = _progress;
		failed = false;
		completed = false;
	}
}
