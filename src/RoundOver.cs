/*
 * Drives an end-of-round popup: Show or ShowTrophy dims the screen with a shared overlay named
 * "BlackBox", fills the popup with a per-game prefab or a trophy, and animates it in with DOTween.
 * While the popup is enabled, clicks from the scene's tk2dUIItem buttons are routed to
 * HandleButtonClick. Replay and Home save progress and leave the screen, while Confirm fades the
 * overlay, slides the popup away and destroys it through Cleanup. Awake must run before SetText,
 * because it caches the text objects.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RoundOver : MonoBehaviour
{
	private GameObject textObj;
	/// <summary>
	/// Text object and its shadow child; SetText writes the same string to both so the shadow
	/// always matches.
	/// </summary>
	private GameObject textShad;

	private GameObject trophyObj;
	/// <summary>
	/// Assigned only by ShowTrophy, so after Show it stays null and the countdown in Update plays
	/// nothing.
	/// </summary>
	private FateAnimator trophyAnim;
	
	private BaseGame theBaseGame;

	/// <summary>
	/// Seconds left before the trophy animation starts; zero or below means no countdown is
	/// running.
	/// </summary>
	private float animDelay;

	private void Awake()
	{
		textObj = transform.Find("Text").gameObject;
		textShad = textObj.transform.Find("TextShadow").gameObject;
	}

	/**
	* Adding all button functions -> ON ENABLE
	*/
	private void OnEnable()
	{
		AddListeners();
	}

	/**
	* Removing all button function -> ON DISABLE
	*/
	private void OnDisable()
	{
		RemoveListeners();
	}

	/**
	* Update all Listeners
	*/
	private void AddListeners()
	{
		// Subscribes every tk2dUIItem found when enabled, not only this popup's buttons, so
		// HandleButtonClick tells them apart by object name.
		tk2dUIItem[] allButtons = FindObjectsOfType(typeof(tk2dUIItem)) as tk2dUIItem[];
		foreach (tk2dUIItem button in allButtons)
		{
			button.OnClickUIItem += HandleButtonClick;
		}
	}

	/**
	* Remove all Listeners
	*/
	private void RemoveListeners()
	{
		// Repeats the same scene search on disable to undo AddListeners.
		tk2dUIItem[] allButtons = FindObjectsOfType(typeof(tk2dUIItem)) as tk2dUIItem[];
		foreach (tk2dUIItem button in allButtons)
		{
			button.OnClickUIItem -= HandleButtonClick;
		}
	}

	private void Update()
	{
		if (animDelay > 0)
		{
			animDelay -= Time.deltaTime;

			// With animDelay at 1 and frames of about 0.016 s, Play fires on roughly the 63rd
			// frame, and only once, because the value then stays at or below zero.
			if (animDelay <= 0)
			{
				if (trophyAnim != null)
					trophyAnim.Play();
			}
		}
	}

	/**
	* Checks which buttons was pressed
	*/
	void HandleButtonClick(tk2dUIItem button)
	{
		switch (button.name)
		{
		case "Replay":
			if (theBaseGame != null)
				theBaseGame.SaveGameProgress();

			SoundManager.instance.PlaySound("sfx_UI_game_button_01", "SFX", "All", true, true, 0f, 1f, 1f, true);

			Application.LoadLevel(ScreenFader.loadedScreen);
			if (theBaseGame != null)
				theBaseGame.ResetSelf();
			break;
		case "Home":
			if (theBaseGame != null)
				theBaseGame.SaveGameProgress();

			SoundManager.instance.PlaySound("sfx_UI_home_button_01", "SFX", "All", true, true, 0f, 1f, 1f, true);

			ScreenFader.FadeToScreen("SelectScreen", false);
			break;
		case "Confirm":
			
			button.enabled = false;
			HideBlackBox();

			break;
		}
	}
	
	public GameObject ShowBlackBox()
	{
		// Found by name and created from Resources only when absent, so a single overlay is reused
		// by each popup.
		GameObject blackBox = GameObject.Find("BlackBox");
		
		if (blackBox == null)
		{
			blackBox = Instantiate(Resources.Load("BlackBox")) as GameObject;
			blackBox.name = "BlackBox";
		}
		
		// The overlay's collider is on while it is shown; Cleanup turns it off again.
		blackBox.collider2D.enabled = true;

		Image blackBoxSprite = blackBox.GetComponent<Image>();
		Color startColor = new Color(0,0,0,0);
		float duration = 0.5f;
		blackBoxSprite.color = startColor;
		
		// Centers the overlay on the main camera, one unit behind this popup in z.
		blackBoxSprite.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z+1);
		
		// Fades the overlay from fully clear to 0.75 alpha over half a second.
		DOTween.ToAlpha(()=>blackBoxSprite.color, x=> blackBoxSprite.color = x, .75f,duration);
		
		SoundManager.instance.StopMusic();

		return blackBox;
	}
	
	public void HideBlackBox()
	{
		GameObject blackBox = GameObject.Find("BlackBox");
		
		if (blackBox == null)
			return;
		
		Image blackBoxSprite = blackBox.GetComponent<Image>();
		Color startColor = new Color(0,0,0,0);
		float duration = 0.5f;
		
		transform.DOMove(new Vector3(transform.position.x, 1450, transform.position.z), duration).SetEase(Ease.InBack);
		
		// The fade starts 0.25 s after the upward move, so Cleanup runs about 0.75 s after this
		// call.
		DOTween.ToAlpha(()=>blackBoxSprite.color, x=> blackBoxSprite.color = x, 0, duration).OnComplete(Cleanup).SetDelay(.25f);
	}
	
	public void Cleanup()
	{
		GameObject blackBox = GameObject.Find("BlackBox");
		
		if (blackBox != null)
		{
			blackBox.collider2D.enabled = false;
		}
		
		// Destroys only the popup; the overlay object is kept for the next popup.
		DestroyObject(gameObject);
	}

	public void Show(string gameName, float posY, BaseGame baseGame)
	{
		// For "Unlocked" the status bar is left showing.
		if (gameName != "Unlocked") {
			if (baseGame != null)
				baseGame.statusBar.Hide();
		}

		ShowBlackBox();

		// Shine lines
		tk2dSprite shineLines = transform.Find("ShineLines").gameObject.GetComponent<tk2dSprite>();

		if (gameName == "Unlocked")
			shineLines.SetSprite("ShineLines_Unlocked");
		else
			shineLines.SetSprite("ShineLines_RoundOver");

		shineLines.transform.localPosition = new Vector3(0, 0, -1);

		// Round over text
		switch (gameName) {
		case "Unlocked":
			SetText ("CRUMBSTER\nUNLOCKED!");

			// In the unlock case the Replay button is reused as Confirm: its sprite is swapped, x
			// is centered and it is renamed so the Confirm case in HandleButtonClick handles it.
			GameObject confirm = GameObject.Find ("Replay");
			confirm.GetComponent<tk2dSprite> ().SetSprite ("Confirm");
			confirm.transform.localPosition = new Vector3 (0, confirm.transform.localPosition.y, confirm.transform.localPosition.z);
			confirm.name = "Confirm";

			GameObject.Find ("Home").SetActive (false);

			GameObject roundOverUnlocked = Instantiate (Resources.Load ("RoundOver_Unlocked")) as GameObject;
			roundOverUnlocked.transform.SetParent (transform);
			roundOverUnlocked.transform.localPosition = new Vector3 (0,0,-1);
			GameObject bigLockObj = roundOverUnlocked.transform.FindChild ("BigLock").gameObject;
			bigLockObj.transform.DOScale (new Vector3 (0, 0, 1), 1).From ().SetEase (Ease.OutElastic).SetDelay (.35f);

			break;

		case "Noodle":
			SetText("CRUMBY\nWORK!");

			GameObject roundOverCookies = Instantiate(Resources.Load("RoundOver_Cookies")) as GameObject;
			roundOverCookies.transform.SetParent(transform);
			roundOverCookies.transform.localPosition = new Vector3(0,0,-1);

			GameObject[] cookies = new GameObject[3];

			// Cookie1 to Cookie3 grow from zero scale with staggered delays of 0.35, 0.6 and 0.85
			// s.
			for(int i=0; i<3; i++)
			{
				cookies[i] = roundOverCookies.transform.FindChild("Cookie"+(i+1)).gameObject;
				cookies[i].transform.DOScale(new Vector3(0,0,1),1).From().SetEase(Ease.OutElastic).SetDelay(.35f+(i*.25f));
			}
			break;

		case "Goobert":
			SetText("JUICY\nJOB!");

			GameObject roundOverFruits = Instantiate(Resources.Load("RoundOver_Fruits")) as GameObject;
			roundOverFruits.transform.SetParent(transform);
			roundOverFruits.transform.localPosition = new Vector3(0,0,-1);

			GameObject[] fruits = new GameObject[4];

			// Fruit1 to Fruit4 use the same stagger, ending with a 1.1 s delay on the fourth.
			for(int i=0; i<4; i++)
			{
				fruits[i] = roundOverFruits.transform.FindChild("Fruit"+(i+1)).gameObject;
				fruits[i].transform.DOScale(new Vector3(0,0,1),1).From().SetEase(Ease.OutElastic).SetDelay(.35f+(i*.25f));
			}
			break;
		}

		// From() makes the popup grow from zero scale up to its current scale.
		transform.DOScale(new Vector3(0, 0, 1), 1).From().SetEase(Ease.OutBounce);

		animDelay = 1f;
		theBaseGame = baseGame;

		SoundManager.instance.PlaySound("sfx_victory", "SFX", "All", true, true, 0f, 1f, 1f, true);

		if (gameName != "Unlocked")
			SoundManager.instance.PlayVoiceOver ("Congratulations You Did a Great Job_1_Crumbsters", "All", 0f, false, false);
	}

	public void ShowTrophy(string gameName, float posY, BaseGame baseGame)
	{
		float trophyScale = .88f; 
		float duration = 1f;

		baseGame.statusBar.Hide();

		ShowBlackBox();

		// The prefab path comes from the game name, so "Noodle" loads "Trophies/NoodleTrophy"; the
		// trophy is placed at posY, scaled to 0.88 and drops in from local y 700.
		trophyObj = Instantiate(Resources.Load("Trophies/"+gameName+"Trophy")) as GameObject;
		trophyObj.transform.SetParent(transform);
		trophyObj.transform.localPosition = new Vector3(0,posY,-2);
		trophyObj.transform.localScale = new Vector3(trophyScale,trophyScale,1);

		GameObject fateObj = trophyObj.transform.Find("FateTrophy").gameObject;
		trophyAnim = fateObj.GetComponent<FateAnimator>();

		transform.DOScale(new Vector3(0,0,1),1).From().SetEase(Ease.OutBounce);
		trophyObj.transform.DOLocalMove(new Vector3(0,700,0),duration).From().SetEase(Ease.OutBounce).SetDelay(.35f);

		animDelay = 1f;
		theBaseGame = baseGame;

		// Unlike Show, this method dereferences baseGame directly, so the caller must pass a
		// non-null baseGame.
		theBaseGame.EarnTrophy(gameName);
		SoundManager.instance.PlaySound("sfx_victory", "SFX", "All", true, true, 0f, 1f, 1f, true);
		
		SoundManager.instance.PlayVoiceOver ("Congratulations You Earned a Trophy_3_Crumbsters", "All", 0f, false, false);
	}
	
	public void SetText(string theText)
	{
		textObj.GetComponent<tk2dTextMesh>().text = theText;
		textShad.GetComponent<tk2dTextMesh>().text = theText;
	}
}
