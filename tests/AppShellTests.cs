// The app shell's jobs: select screen (A2), unlocking (A3), going on (A4), trophy room (A5), sound (A7), add-on assets (A8), language (A9), and the unlock rules.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AppShellTests : World
{
	/// <summary>
	/// Holds the path of the test's own content folder, set by Content and deleted in Dispose. It
	/// stays null in tests that never call Content, so Dispose then deletes nothing.
	/// </summary>
	string content;

	// A content folder of the test's own (the host's GAMES_CONTENT_URL setting): manifest characters, then bundle file name and JSON pairs.
	void Content(string characters, params string[] bundles)
	{
		// The folder is named after dataFolder with a "-content" suffix.
		content = dataFolder + "-content";
		// Bundles go in the 1_0_0/ios subfolder, while the manifest sits one level up in 1_0_0.
		string dir = Path.Combine(content, "1_0_0", "ios");
		Directory.CreateDirectory(dir);
		// The characters argument is raw JSON objects joined by commas. For example, C("Noodle")
		// gives {"characters":[{"name":"Noodle","releaseDate":"1/1/2015"}]}.
		File.WriteAllText(Path.Combine(content, "1_0_0", "manifest.json"), "{\"characters\":[" + characters + "]}");
		// Bundles are read in pairs: a name at each even index and its JSON at the next. Each pair
		// is written as name_1_0_0.unity3d, and an odd count makes bundles[i + 1] throw
		// IndexOutOfRangeException.
		for (int i = 0; i < bundles.Length; i += 2)
			File.WriteAllText(Path.Combine(dir, bundles[i] + "_1_0_0.unity3d"), bundles[i + 1]);
		// The setting holds a file URI built by Uri.AbsoluteUri. Dispose sets it back to null.
		Environment.SetEnvironmentVariable("GAMES_CONTENT_URL", new Uri(content).AbsoluteUri);
	}

	/// <summary>
	/// Builds one manifest character. The more text is pasted raw inside the object, so it must
	/// begin with a comma. A date such as 1/1/2099 lies in the future and gives the coming-soon
	/// cases.
	/// </summary>
	static string C(string name, string more = "", string date = "1/1/2015") { return "{\"name\":\"" + name + "\",\"releaseDate\":\"" + date + "\"" + more + "}"; }

	/// <summary>
	/// Builds a bundle's JSON: a goobert_index TextAsset whose text lists the names, plus one
	/// AudioClip of length 1 per name. The C# "\\n" puts a backslash-n into the JSON, which decodes
	/// to a newline. For example, Sounds("A", "B") gives the index text "A", newline, "B".
	/// </summary>
	static string Sounds(params string[] names) { return "{\"assets\":{\"goobert_index\":{\"type\":\"TextAsset\",\"text\":\"" + string.Join("\\n", names) + "\"}," + string.Join(",", names.Select(n => "\"" + n + "\":{\"type\":\"AudioClip\",\"length\":1}")) + "}}"; }

	public override void Dispose()
	{
		base.Dispose();
		// These three are static, so they outlive this test object and are reset by hand.
		HomeScreen.cheatMode = false;
		SoundManager.OnVOFinishCallback = null;
		Environment.SetEnvironmentVariable("GAMES_CONTENT_URL", null);
		if (content != null && Directory.Exists(content))
			Directory.Delete(content, true);
	}

	/// <summary>
	/// Drags the scroll area one screen width (2048) to the left, which moves on to the next
	/// character, then waits for it to settle.
	/// </summary>
	static void Next()
	{
		Player.Drag("GameScrollArea", -2048f, 0f);
		Player.Wait(0.3f);
	}

	/// <summary>
	/// Opens the select screen, moves to the second character (Goobert), taps its egg, confirms and
	/// starts its game. Both callers set requiresCode to false in the manifest, so no code is typed
	/// here.
	/// </summary>
	void UnlockGoobertAndPlayGame()
	{
		OpenSelect();
		Next();
		Player.Tap("Goobert/Egg");
		Player.Wait(1.5f);
		Player.Tap("Confirm");
		Player.Wait(1f);
		Player.Tap("PlayGame");
	}

	static string Text(string name) { return Player.Find(name).GetComponent<tk2dTextMesh>().text; }

	/// <summary>
	/// Lowercases the code, then maps digits onto Alpha0 to Alpha9 by offset and casts letters
	/// straight to KeyCode. This works because Unity's letter keys equal their lowercase ASCII
	/// codes: 'w' gives KeyCode.W (119) and '1' gives Alpha0 + 1.
	/// </summary>
	static void Type(string code)
	{
		foreach (char ch in code.ToLower())
			Player.Key(char.IsDigit(ch) ? KeyCode.Alpha0 + (ch - '0') : (KeyCode)ch);
	}

	[Fact]
	public void SelectScreenShowsUnlockedEggLoadingComingSoonAndKeepsTheScroll()
	{
		// Gives Goobert 63 add-ons named G0 to G62, each an empty "{}" bundle. Right after the
		// scroll, its download is still part way, with the bar between 1% and 99%.
		string[] addons = Enumerable.Range(0, 63).Select(i => "G" + i).ToArray();
		// Sets up four characters: Noodle is ready, Goobert needs a download, Art is dated 2099,
		// and Pet needs a download but no Pet bundle is written.
		Content(C("Noodle") + "," + C("Goobert", ",\"requiresDownload\":true,\"addons\":[\"" + string.Join("\",\"", addons) + "\"]") + "," + C("Art", "", "1/1/2099") + "," + C("Pet", ",\"requiresDownload\":true"),
			new[] { "Goobert", "{}" }.Concat(addons.SelectMany(a => new[] { a, "{}" })).ToArray());
		Start("HomeScreen");
		ToSelect(0f);
		Assert.NotNull(GameObject.Find("Noodle/Character"));
		Assert.Null(GameObject.Find("Noodle/Egg"));
		Assert.Equal("Noodle", Text("SignText"));
		Next();
		// Goobert's bundles are still loading, so the sign reads Loading... until the wait below.
		Assert.Equal("Loading...", Text("SignText"));
		float loaded = Player.Find("LoadingBar/Fill").transform.localScale.x;
		Assert.InRange(loaded, 0.01f, 0.99f);
		Player.Wait(1.5f);
		Assert.Equal("Goobert", Text("SignText"));
		Assert.Null(GameObject.Find("LoadingBar"));
		// Once loaded, Goobert is still locked: it shows an egg with cracks. Art's egg further on
		// has none.
		Assert.NotNull(GameObject.Find("Goobert/Egg/Cracks"));
		Assert.Null(GameObject.Find("Goobert/Character"));
		Next();
		Assert.Equal("Coming Soon", Text("SignText"));
		Assert.Null(GameObject.Find("Art/Egg/Cracks"));
		Next();
		Assert.Equal("Coming Soon", Text("SignText"));
		Next();
		Assert.Equal("Coming Soon", Text("SignText"));
		// The scroll position is saved as a fraction, and 1 is the far end.
		Assert.Equal(1f, PlayerPrefs.GetFloat("SelectScreen_MenuScrollPosition"));
		Player.Tap("TrophyButton");
		Player.Tap("HomeButton");
		Player.Wait(0.1f);
		// After a trip to the trophy room, the select screen comes back on the same character,
		// four screen widths (4 × 2048) to the left.
		Assert.Equal("Pet", GameScrollArea.currCharacter.name);
		Assert.Equal(-4 * 2048f, Player.Find("Characters").transform.localPosition.x);
	}

	[Fact]
	public void EggUnlocksWithTheRightCodeOrThirtyTrophiesAndStaysUnlocked()
	{
		// Names the voice-over that a wrong code plays. It is added to Resources only if missing,
		// so the clip-name assertion has a clip to find.
		const string sorry = "Sorry Thats Not the Right Code_1_Crumbsters";
		Start("HomeScreen");
		// Sets thirty trophies on Goobert's counter. Later in this test, Art's egg opens on a
		// plain tap with no code.
		PlayerPrefs.SetInt("GoobertTrophyCount", 30);
		if (Resources.Load("Sounds/VoiceOver/All/" + sorry) == null)
			Resources.Add("Sounds/VoiceOver/All/" + sorry, new AudioClip(sorry, 2f));
		ToSelect();
		Next();
		Player.Tap("Goobert/Egg");
		Player.Wait(0.5f);
		// Submitting a wrong code with Return logs the failure, plays the sorry clip and leaves
		// the egg in place.
		Type("WRONG1");
		Player.Key(KeyCode.Return);
		Assert.Contains("Failed to unlock Crumbster with code: WRONG1", Player.Lines);
		Assert.Equal(sorry, SoundManager.instance.currentVoiceOver.clip.name);
		Assert.NotNull(GameObject.Find("Goobert/Egg"));
		Player.Tap("Goobert/Egg");
		Player.Wait(0.5f);
		// The right code is read from the Character component and submitted with OK instead of
		// Return.
		Type(Player.Find("Goobert").GetComponent<Character>().unlockCode);
		Player.Tap("OK");
		Player.Wait(1.5f);
		Assert.Null(GameObject.Find("Goobert/Egg"));
		Assert.NotNull(GameObject.Find("Goobert/Character"));
		// The unlock shows a RoundOver_Trophy popup whose text has a line break.
		Assert.Equal("CRUMBSTER\nUNLOCKED!", Text("RoundOver_Trophy(Clone)/Text"));
		Player.Tap("Confirm");
		Next();
		Player.Tap("Art/Egg");
		Player.Wait(0.5f);
		Assert.NotNull(GameObject.Find("Art/Character"));

		// Reopening the select screen lands on Art, the last character shown, and both unlocks are
		// still in place.
		OpenSelect();
		Assert.Equal("Art", GameScrollArea.currCharacter.name);
		Assert.NotNull(GameObject.Find("Art/Character"));
		Assert.NotNull(GameObject.Find("Goobert/Character"));
		// Oops is not in the roster, so no character object exists for it.
		Assert.Null(GameObject.Find("Oops/Character"));
	}

	[Fact]
	public void PlayButtonsGoToTheStoryOrTheGameThroughTheSponsorPopup()
	{
		// Goobert needs no code and has a sponsor. The popup checked below carries the sponsor's
		// name.
		Content(C("Noodle") + "," + C("Goobert", ",\"requiresCode\":false,\"sponsor\":\"Dorbenor\""));
		OpenSelect();
		Player.Tap("PlayStory");
		Player.Wait(0.5f);
		Assert.Equal("StoryScreen", Application.loadedLevelName);
		Assert.Equal(StoryCharacter.Noodle, StoryScreen.currentCharacter);

		UnlockGoobertAndPlayGame();
		Player.Wait(1f);
		// The sponsor popup shows while the select screen is still loaded, and the game scene
		// loads only after the longer wait.
		Assert.NotNull(GameObject.Find("DorbenorPopup(Clone)/Dorbenor"));
		Assert.Equal("SelectScreen", Application.loadedLevelName);
		Player.Wait(5f);
		Assert.Equal("GoobertGame", Application.loadedLevelName);
		Assert.Equal(StoryCharacter.Goobert, StoryScreen.currentCharacter);

		// Each HomeButton goes back one level: trophy room to select screen, then select screen to
		// home screen.
		OpenSelect();
		Player.Tap("TrophyButton");
		Assert.Equal("TrophyScreen", Application.loadedLevelName);
		Player.Tap("HomeButton");
		Assert.Equal("SelectScreen", Application.loadedLevelName);
		Player.Tap("HomeButton");
		Assert.Equal("HomeScreen", Application.loadedLevelName);
	}

	[Fact]
	public void TrophyRoomShowsEarnedTrophiesWithCountsAndOpensTheCodeEntry()
	{
		Start("HomeScreen");
		// Two trophies are earned: Noodle's with a count of 3 and Art's with 30. The first page
		// shows 30, so Art's trophy comes first.
		PlayerPrefs.SetInt("NoodleTrophy", 1);
		PlayerPrefs.SetInt("NoodleTrophyCount", 3);
		PlayerPrefs.SetInt("ArtTrophy", 1);
		PlayerPrefs.SetInt("ArtTrophyCount", 30);
		ToSelect();
		Player.Tap("TrophyButton");
		Player.Wait(0.1f);
		Assert.Equal("1/2", Text("TrophyText"));
		Assert.Equal("30", Text("Trophy/CountBox(Clone)/CountText"));
		Player.Tap("Trophy");
		Assert.True(Player.Find("Trophy/FateTrophy").GetComponent<FateAnimator>().IsPlayingSequence("Tap"));
		Player.Tap("Next Button");
		Player.Wait(1.2f);
		Assert.Equal("2/2", Text("TrophyText"));
		Assert.Equal("3", Text("Trophy/CountBox(Clone)/CountText"));
		// Paging leaves a single object named Trophy, so the old one is replaced rather than
		// stacked.
		Assert.Single(Engine.AllObjects, o => o.name == "Trophy");
		Player.Tap("Back Button");
		Player.Wait(1.2f);
		Assert.Equal("1/2", Text("TrophyText"));
		// Gift and then Confirm open the code entry with empty text, and Cancel removes it.
		Player.Tap("Gift Button");
		Player.Tap("Confirm Button");
		Player.Wait(0.5f);
		Assert.Equal("", Text("CodeText"));
		Player.Tap("Cancel");
		Assert.Null(GameObject.Find("CodeText"));
		Player.Tap("HomeButton");
		Assert.Equal("SelectScreen", Application.loadedLevelName);
	}

	[Fact]
	public void SoundsComeFromResourcesAndFromTheCharactersAddOnBundles()
	{
		// Goobert's sound effects, voice-over and music each come from their own add-on bundle,
		// built by Sounds.
		Content(C("Noodle") + "," + C("Goobert", ",\"requiresDownload\":true,\"requiresCode\":false,\"addons\":[\"GoobertSFX\",\"GoobertVO\",\"GoobertMusic\"]"),
			"Goobert", "{}", "GoobertSFX", Sounds("sfx_slime"), "GoobertVO", Sounds("Hello_1", "Hello_2"), "GoobertMusic", Sounds("SongA", "SongB"));
		Start("HomeScreen");
		// Noodle's effect is loaded from Resources under Sounds/SFX/Noodle rather than from a
		// bundle.
		Resources.Add("Sounds/SFX/Noodle/sfx_pan", new AudioClip("sfx_pan", 1f));
		ToSelect();
		Player.Tap("PlayStory");
		Assert.True(SoundManager.instance.PlaySound("sfx_pan", "SFX", "Noodle").isPlaying);

		UnlockGoobertAndPlayGame();
		Player.Wait(3f);
		SoundManager sound = SoundManager.instance;
		Assert.True(sound.PlaySound("sfx_slime", "SFX", "Goobert").isPlaying);
		// Clips from Sounds are 1 second long, so after 1.1 seconds sfx_slime has stopped.
		Player.Wait(1.1f);
		Assert.False(sound.isPlayingSound("sfx_slime", "SFX", "Goobert"));
		bool finished = false;
		SoundManager.OnVOFinishCallback = () => finished = true;
		// In this chain, Hello_1 is playing at 0.5 s and Hello_2 at 2.0 s. The static callback has
		// fired by 3.5 s, and Dispose clears it.
		sound.PlayVoiceOverChain(new[] { "Hello_1", "Hello_2" }, "Goobert");
		Player.Wait(0.5f);
		Assert.Equal("Hello_1", sound.currentVoiceOver.clip.name);
		Player.Wait(1.5f);
		Assert.Equal("Hello_2", sound.currentVoiceOver.clip.name);
		Assert.False(finished);
		Player.Wait(1.5f);
		Assert.True(finished);
		// A chain that may not override, its clips delayed, still plays each clip to its end.
		sound.PlayVoiceOverChain(new[] { "Hello_1", "Hello_2" }, "Goobert", 0.5f, true);
		Player.Wait(1.2f);
		Assert.Equal("Hello_1", sound.currentVoiceOver.clip.name);
		Assert.True(sound.currentVoiceOver.isPlaying);
		// Music clips sit under soundObject at Music/Goobert/<name>.
		AudioSource a = sound.soundObject.Find("Music/Goobert/SongA").audio, b = sound.soundObject.Find("Music/Goobert/SongB").audio;
		sound.StartCoroutine(sound.xFadeMusic("SongA", false, -1, "Goobert"));
		Player.Wait(0.5f);
		Assert.True(a.isPlaying);
		// Half a second into the cross-fade, SongA's volume equals SoundManager.MusicFadeVolume to
		// three decimals.
		Assert.Equal(SoundManager.MusicFadeVolume, a.volume, 3);
		sound.StartCoroutine(sound.xFadeMusic("SongB", false, -1, "Goobert"));
		Player.Wait(1f);
		Assert.False(a.isPlaying);
		Assert.True(b.isPlaying);
		// lowerVolume brings SongB down to 0.1 within half a second.
		sound.StartCoroutine(sound.lowerVolume("SongB", 0.1f));
		Player.Wait(0.5f);
		Assert.Equal(0.1f, b.volume, 3);
		sound.MuteSFX(true);
		sound.MuteMusic(true);
		Assert.True(sound.soundObject.Find("SFX/Goobert/sfx_slime").audio.mute);
		Assert.True(b.mute);
		sound.StopMusic();
		Player.Wait(1f);
		Assert.False(b.isPlaying);
	}

	[Fact]
	public void TheHomeScreenPrintsTheDevicesLanguageAndDialect()
	{
		// CurrentCulture is shared by later tests, so the finally block restores it even if the
		// assertion fails.
		CultureInfo was = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("es-US");
			Start("HomeScreen");
			Assert.Contains("es-MX/es-US", Player.Lines);
		}
		finally
		{
			CultureInfo.CurrentCulture = was;
		}
	}

	[Fact]
	public void CodeIsNeededUnlessMissingFromTheManifestAndFutureDatesWaitForCheatMode()
	{
		// Goobert's manifest entry does not mention requiresCode, yet a code is required. Oops is
		// not in the manifest at all and needs none.
		Content(C("Noodle") + "," + C("Goobert") + "," + C("Art", "", "1/1/2099"));
		Start("HomeScreen");
		PlayerPrefs.SetInt("GoobertTrophyCount", 30);
		ToSelect();
		// Checks Goobert, whose entry does not mention requiresCode.
		Assert.True(AssetsManager.instance.DoesRequireCode("Goobert"));
		Assert.False(AssetsManager.instance.DoesRequireCode("Oops"));
		Next();
		Next();
		// Art is dated 2099, so its egg stays shut and shows Coming Soon, even with thirty Goobert
		// trophies.
		Player.Tap("Art/Egg");
		Player.Wait(0.5f);
		Assert.NotNull(GameObject.Find("Art/Egg"));
		Assert.Equal("Coming Soon", Text("SignText"));

		// Cheat mode lets the future-dated egg open. It is static, so Dispose turns it off again.
		HomeScreen.cheatMode = true;
		OpenSelect();
		Player.Tap("Art/Egg");
		Player.Wait(0.5f);
		Assert.NotNull(GameObject.Find("Art/Character"));
	}
}
