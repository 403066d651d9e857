/*
 * Runs the character select carousel. The scroll position, read as a 0-to-1 percent, picks the
 * current character, and each change updates the stats, the brightness and the sign. A press on
 * the background starts a drag, and its release tweens to the nearest character and saves that
 * percent in PlayerPrefs. The story and game buttons load the character's sounds and fade to its
 * screen, or show the sponsor popup first. The static instance and currCharacter are set in Awake,
 * so the static helpers need an awake instance.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class GameScrollArea : MonoBehaviour {
	public static GameScrollArea instance;
	public static Character currCharacter;

	public tk2dUIScrollableArea scrollArea;
	public Character[] characters;
	public StatusBar loadingBar;
	public GameObject sign;
	public tk2dTextMesh signText;
	public tk2dTextMesh statsText;
	public GameButton storyButton;
	public GameButton gameButton;
	public float snapTime = 0.25f;
	private bool dragging;
	private float dragPercent;

	void Awake() {
		instance = this;
		// The characters array must hold at least one entry here.
		currCharacter = characters[0];
	}

	void Start() {
		Select();
	}

	void OnEnable() {
		scrollArea.backgroundUIItem.OnDown += HandleDown;
		scrollArea.backgroundUIItem.OnRelease += Snap;
		storyButton.GetComponent<tk2dUIItem>().OnClick += HandleStoryClick;
		gameButton.GetComponent<tk2dUIItem>().OnClick += HandleGameClick;
	}

	void OnDisable() {
		scrollArea.backgroundUIItem.OnDown -= HandleDown;
		scrollArea.backgroundUIItem.OnRelease -= Snap;
		storyButton.GetComponent<tk2dUIItem>().OnClick -= HandleStoryClick;
		gameButton.GetComponent<tk2dUIItem>().OnClick -= HandleGameClick;
	}

	public static void SetPercent(float percent) {
		instance.scrollArea.SetScrollPercentWithoutEvent(percent);
		instance.Select();
	}

	public static void UpdateStats() {
		// The stats show only for a locked character whose PreviousCharacter is not empty, as
		// trophyCount + "/" + kMaxTrophies.
		instance.statsText.gameObject.SetActive(currCharacter.locked && currCharacter.PreviousCharacter() != string.Empty);
		instance.statsText.text = currCharacter.trophyCount + "/" + BaseGame.kMaxTrophies;
	}

	public static void SetLoadingMessage(string message) {
		instance.sign.SetActive(true);
		instance.signText.text = message;
	}

	float Percent() {
		// The content slides left as it scrolls, so x is negated. With 10240 content and 2048
		// visible, x -4096 gives 4096 / 8192 = 0.5. Clamp01 keeps overscroll within 0 to 1.
		return Mathf.Clamp01(-scrollArea.contentContainer.transform.localPosition.x / (scrollArea.ContentLength - scrollArea.VisibleAreaLength));
	}

	int CurrentIndex() {
		// With five characters, 0.5 * 4 gives index 2, and 0.6 * 4 = 2.4 also rounds to 2.
		return Mathf.RoundToInt(Percent() * (characters.Length - 1));
	}

	void HandleDown() {
		// This stops a running snap tween targeted at this object, so it does not fight the
		// finger.
		DOTween.Kill(this);
		dragging = true;
		dragPercent = Percent();
	}

	void Update() {
		// Once the drag moves more than 1% from where it began, child presses are cleared, so a
		// swipe never counts as a tap on an egg or a button.
		if (dragging && Mathf.Abs(Percent() - dragPercent) > 0.01f) {
			tk2dUIManager.Instance.OverrideClearAllChildrenPresses(scrollArea.backgroundUIItem);
		}
		if (characters[CurrentIndex()] != currCharacter) {
			Select();
		}
	}

	void Select() {
		currCharacter = characters[CurrentIndex()];
		if (!currCharacter.locked) {
			currCharacter.didShowUnlocked = true;
		}
		UpdateStats();
		UpdateScrollingLayers(true);
		UpdateSign();
	}

	void Snap() {
		dragging = false;
		// The target is index / (n - 1); for example, index 2 of 5 gives 0.5. The tween runs from
		// the current percent over snapTime.
		float percent = (float)CurrentIndex() / (characters.Length - 1);
		DOTween.To(() => Percent(), x => scrollArea.SetScrollPercentWithoutEvent(x), percent, snapTime).SetTarget(this);
		PlayerPrefs.SetFloat("SelectScreen_MenuScrollPosition", percent);
		PlayerPrefs.Save();
	}

	void UpdateSign() {
		loadingBar.gameObject.SetActive(currCharacter.activeAndUnlocked && !currCharacter.loaded && !currCharacter.loadError);
		// The locked, coming-soon and load-error cases are checked before loading, so a failed
		// load shows "Coming Soon" rather than "Loading...".
		if (!currCharacter.activeAndUnlocked || currCharacter.comingSoon || currCharacter.loadError) {
			SetLoadingMessage("Coming Soon");
			HideButtons();
		}
		else if (!currCharacter.loaded) {
			SetLoadingMessage("Loading...");
			HideButtons();
		}
		else {
			ShowSign(0f);
			ShowButtons();
		}
	}

	public void HideSign() {
		// Cancelling the pending ShowSignNow keeps a delayed ShowSign from bringing the sign back
		// after it was hidden.
		CancelInvoke("ShowSignNow");
		sign.SetActive(false);
	}

	public void ShowSign(float delay) {
		Invoke("ShowSignNow", delay);
	}

	void ShowSignNow() {
		SetLoadingMessage(currCharacter.name);
		loadingBar.gameObject.SetActive(false);
	}

	public void HideButtons() {
		storyButton.Hide(false);
		gameButton.Hide(false);
	}

	public void ShowButtons() {
		if (currCharacter.locked || !currCharacter.loaded) {
			HideButtons();
			return;
		}
		UpdateStats();
		storyButton.Show(true);
		gameButton.Show(true);
		// The unlocked screen is shown once per character, 1 second after the buttons appear.
		if (!currCharacter.didShowUnlocked) {
			currCharacter.didShowUnlocked = true;
			SelectScreen.instance.Invoke("ShowUnlockedScreen", 1f);
		}
	}

	public void UpdateScrollingLayers(bool lit) {
		foreach (Character c in characters) {
			c.SetBright(lit && c == currCharacter ? 1f : 0.5f);
		}
	}

	void HandleStoryClick() {
		Go(false);
	}

	void HandleGameClick() {
		Go(true);
	}

	void Go(bool gameMode) {
		// A character with a sponsor goes through DorbenorPopup with the chosen mode; the others
		// go straight to their story or game.
		if (AssetsManager.instance.SponsorForCharacter(currCharacter.GetDevName()) != string.Empty) {
			DorbenorPopup.Show(gameMode);
		}
		else if (gameMode) {
			GoToGame();
		}
		else {
			GoToStory();
		}
	}

	void LoadCharacter() {
		string id = currCharacter.GetDevName();
		// Enum.Parse throws unless the dev name exactly matches a StoryCharacter member.
		StoryScreen.currentCharacter = (StoryCharacter)Enum.Parse(typeof(StoryCharacter), id);
		// For each of effects, voice-over and music, an add-on bundle keyed by id + suffix wins
		// over the built-in set. For example, id "Art" checks "ArtVO" for voice-over.
		if (AssetsManager.instance.addonBundles.ContainsKey(id + SoundManager.ID_SFX)) SoundManager.instance.LoadSFXBundle(id); else SoundManager.instance.LoadSFX(id);
		if (AssetsManager.instance.addonBundles.ContainsKey(id + "VO")) SoundManager.instance.LoadVoiceOverBundle(id); else SoundManager.instance.LoadVoiceOver(id);
		if (AssetsManager.instance.addonBundles.ContainsKey(id + SoundManager.ID_MUSIC)) SoundManager.instance.LoadMusicBundle(id); else SoundManager.instance.LoadMusic(id);
	}

	public void GoToStory() {
		LoadCharacter();
		ScreenFader.FadeToScreen("StoryScreen");
	}

	public void GoToGame() {
		LoadCharacter();
		// The game screen's name is the dev name + "Game", for example "ArtGame". The sounds load
		// before the fade starts.
		ScreenFader.FadeToScreen(currCharacter.GetDevName() + "Game");
	}
}
