/*
 * Runs a baking minigame. Start loads progress, caches the three dough pieces, builds the reward
 * and recipe lists, picks a random recipe and presents its first ingredient. NewRecipe fills a
 * shared static queue with three measured standard ingredients plus the recipe's special one. Each
 * PresentNextFood call pops the head, shows it on the chalkboard and brings in its prop; once the
 * queue is empty it hands off to Noodleneck's Blend. The later stages (rolling, cutting, scraping,
 * baking, plating) are public static methods that rely on the references Awake caches, so Awake
 * must run before any of them.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using TouchScript.Gestures;
using DG.Tweening.Core;

public class BakeryGame : BaseGame
{
	public PrefabManager prefabs;
	public DoughRecipe[] doughRecipe;
	/// <summary>
	/// Copied from the inspector array in Start; NewRecipe draws from it, so NewRecipe cannot run
	/// before Start.
	/// </summary>
	List<DoughRecipe> doughRecipeList;
	public Color[] frostingColor;
	/// <summary>
	/// Five base ingredient names; standardIngreds is a fresh copy made per recipe, and
	/// currRecipeList is the queue that PresentNextFood consumes from the front.
	/// </summary>
	static List<string> standardIngredsMASTER;
	static List<string> standardIngreds;
	static List<string> currRecipeList;
	/// <summary>
	/// Name of the ingredient being presented: null before the first one and empty once the queue
	/// runs out.
	/// </summary>
	static string nextFood;
	/// <summary>
	/// The object handed to GestureArea; PresentNextFood may reassign it to the grater or to the
	/// last spawned egg.
	/// </summary>
	static BakeObject foodObj;
	static tk2dSprite chalkSprite;
	/// <summary>
	/// Sprite suffix applied once the chalkboard fade-out ends; an empty value leaves the board
	/// faded.
	/// </summary>
	static string nextChalkName;
	public static BakeObject rollingPin;
	public static BakeObject spatula;
	static GameObject doughHolder;
	static GameObject[] doughObj;
	static GameObject chipsObj;
	static CookieCutter[] cutterObj;
	public static int cookieCount;
	public static GameObject cookieTray;
	public static GameObject cookiePlate;
	public static GameObject oven;
	static OvenTimer ovenTimer;
	public static GameObject bowlObj;
	public static GameObject bowlMask;
	List<string> rewardListMASTER;
	public static List<string> rewardList;
	public Material biteMaterial;
	
	[System.Serializable]
	public class DoughRecipe
	{
		public string recipName;
		public Color doughColor;
		public Color chipColor;
		public string specIngredient;
	}
	
	/// <summary>
	/// Tween durations in seconds.
	/// </summary>
	static float foodTweenSpeed = 0.5f;
	static float chalkTweenSpeed = 0.5f;
	/// <summary>
	/// Awake overwrites both of these, so inspector values have no effect.
	/// </summary>
	public float percentToClear = 0.9f;
	public int maxCookies = 6;
	
	public static BakeryGame instance { get; private set; }
	
	/// <summary>
	/// Resolves scene objects by name; a missing object throws here.
	/// </summary>
	void Awake() {
		instance = this;
		prefabs = gameObject.GetComponent<PrefabManager>();
		
		percentToClear = (float)0.9;
		maxCookies = 6;
		Physics.gravity = Constants.DefaultGravity;
		Physics2D.gravity = Constants.DefaultGravity2D;
		Time.fixedDeltaTime = Constants.DefaultFixedDeltaTime;
		bowlObj = GameObject.Find("Bowl");
		bowlMask = bowlObj.transform.Find("BowlMask").gameObject;
		chalkSprite = GameObject.Find("Chalk").GetComponent<tk2dSprite>();
		oven = GameObject.Find("Oven");
		ovenTimer = oven.GetComponent<OvenTimer>();
		doughHolder = GameObject.Find("Dough");
		rollingPin = GameObject.Find("RollingPin").GetComponent<BakeObject>();
		spatula = GameObject.Find("Spatula").GetComponent<BakeObject>();
		chipsObj = doughHolder.transform.Find("Chips").gameObject;
		cutterObj = FindObjectsOfType(typeof(CookieCutter)) as CookieCutter[];
		cookieTray = GameObject.Find("CookieTray");
		cookiePlate = GameObject.Find("CookiePlate");
		cookieCount = 0;
		nextFood = null;
		// Cookies left starts at the full count.
		Noodleneck.cookiesLeft = maxCookies;

		standardIngredsMASTER = new List<string>();
		standardIngredsMASTER.Add("Butter");
		standardIngredsMASTER.Add("Oil");
		standardIngredsMASTER.Add("Sugar");
		standardIngredsMASTER.Add("Flour");
		standardIngredsMASTER.Add("Eggs");
	}
	
	/// <summary>
	/// Draws three base ingredients and gives each a random measurement suffix. Random.Range(0,2)
	/// on ints returns 0 or 1, so each branch is a coin flip. Butter and Eggs always get a suffix;
	/// Oil, Sugar and Flour get one only half the time. For example, "Eggs" becomes "EggsTwo" or
	/// "EggsThree", which GetMeasurement later maps back to "Two" or "Three".
	/// </summary>
	public static void NewRecipe() {
		DoughRecipe recipe = instance.doughRecipeList.RandomListItem();
		print("New recipe: " + recipe.recipName);
		
		currRecipeList = new List<string>();
		standardIngreds = new List<string>(standardIngredsMASTER);
		for(int i = 0; i < 3; ++i) {
			string ingredient = standardIngreds.RandomListItem();
			switch(ingredient) {
				case "Butter":
					if(Random.Range(0,2) == 0) ingredient += "Halves";
					else ingredient += "Thirds";
					break;
				case "Oil":		if(Random.Range(0,2) == 0) ingredient += "Half";		break;
				case "Sugar":	if(Random.Range(0,2) == 0) ingredient += "Half";		break;
				case "Flour":	if(Random.Range(0,2) == 0) ingredient += "Two";		break;
				case "Eggs":
					if(Random.Range(0,2) == 0) ingredient += "Two";
					else ingredient += "Three";
					break;
			}
			currRecipeList.Add(ingredient);
		}
		
		// The recipe's special ingredient is appended last, so it is always presented fourth.
		currRecipeList.Add(recipe.specIngredient);
					
		Dough.doughColor = recipe.doughColor;
		Dough.chipColor = recipe.chipColor;
		Dough.Colorize();
		// ClearDough reads Dough.doughColor, so it must follow the colour assignment above.
		ClearDough();
	}
	
	/// <summary>
	/// Order matters: doughRecipeList must exist before NewRecipe, and NewRecipe must fill
	/// currRecipeList before PresentNextFood reads it.
	/// </summary>
	void Start() {
		AnalyticsManager.LogScreen("Noodle_Game");
		ScreenFader.PlayScreenMusic(string.Empty);
		// Initialize game

		LoadGameProgress();
		roundOver = false;
		Noodleneck.Dance();
		doughObj = new GameObject[3];
		Dough.instance.doughMaterial.color = Dough.doughColor;
		// clear the 3 starting dough objects, init array
		for(int i = 0; i < doughObj.Length; ++i) {
			// Expects children named Dough0, Dough1 and Dough2 under the Dough holder.
			doughObj[i] = doughHolder.transform.Find("Dough"+i).gameObject;
		}
		ClearDough();

		InitRewardList();
		doughRecipeList = new List<DoughRecipe>(doughRecipe);
		NewRecipe();
		PresentNextFood();
	}
	
	void InitRewardList() {
		rewardListMASTER = new List<string>();
		rewardListMASTER.Add("Bow");
		rewardListMASTER.Add("Duck");
		rewardListMASTER.Add("Flower");
		rewardListMASTER.Add("Hearts");
		rewardListMASTER.Add("Horseshoe");
		rewardListMASTER.Add("Rainbow");
		rewardListMASTER.Add("Smile");
		rewardListMASTER.Add("Star");
		rewardListMASTER.Add("Sun");
		rewardList = new List<string>(rewardListMASTER);
	}
	
	void OnEnable() {
		AddListeners();
	}

	void OnDisable() {
		RemoveListeners();
	}
	
	// Return the average scale of each of the dough objects
	public static float DoughPercentRolled() {
		float scale = 0f;
		for(int i = 0; i < doughObj.Length; ++i) {
			if(doughObj[i] != null) scale += doughObj[i].transform.localScale.x;
		}
		scale /= doughObj.Length;
		return scale;
	}

	public static void HideRollingPin() {
		rollingPin.Hide();
		ShowCookieCutters();
	}
	
	/// <summary>
	/// Each cutter slides to its on-screen position over 0.5 s after a 0.5 s delay.
	/// </summary>
	public static void ShowCookieCutters() {
		for(int i = 0; i < cutterObj.Length; ++i) {
			if(cutterObj[i] != null) {
				cutterObj[i].transform.DOLocalMove(cutterObj[i].GetComponent<PositionAssistant>().onscreenPos, 0.5f).SetDelay(0.5f);
			}
		}
		SoundManager.instance.PlayVoiceOver("Place The Cookie Cutters_1_Crumbsters", "Noodle");
	}
	
	/// <summary>
	/// Ends the cutting stage: cutters leave, can no longer be held or hit and show their outlines,
	/// and then the scraping wipe and spatula appear.
	/// </summary>
	public static void HideCookieCutters() {
		for(int i = 0; i < cutterObj.Length; ++i) {
			if(cutterObj[i] != null) {
				cutterObj[i].transform.DOLocalMove(cutterObj[i].GetComponent<PositionAssistant>().offscreenPos, 0.5f).SetDelay(0.25f);
				cutterObj[i].inHand = false;
				cutterObj[i].collider2D.enabled = false;
				cutterObj[i].ShowOutline();
			}
		}
		DoughWipe.instance.gameObject.SetActive(true);
		spatula.Show(0.5f);
		SoundManager.instance.PlayVoiceOver("Scrape The Extra Dough_1_Crumbsters", "Noodle");
		SoundManager.instance.PlaySound("sfx_noodleneck_game_cookie_cutter_swish", "SFX", "Noodle", true, false, 0.25f);
	}
	
	/// <summary>
	/// Hides the dough pieces and chips so that only the cookies stay visible, and sets the
	/// DoughPixels flags.
	/// </summary>
	public static void HideDoughAndChipsFromRT() {
		MoveCookiesAboveDough();
		for(int i = 0; i < doughObj.Length; ++i) {
			if(doughObj[i] != null) {
				doughObj[i].gameObject.SetActive(false);
			}
		}
		chipsObj.gameObject.SetActive(false);
		DoughPixels.checkBase = true;
		DoughPixels.placeTriggers = true;
	}
	
	/// <summary>
	/// The oven appears and its 3 countdown starts right away, but MoveCookiesToPlate only runs
	/// when the tray's InBack exit tween completes.
	/// </summary>
	public static void HideCookieTray() {
		SoundManager.instance.PlaySound("pan_swipe_transition", "SFX", "Noodle", true, false, 0.5f);
		cookieTray.transform.DOLocalMove(cookieTray.GetComponent<PositionAssistant>().offscreenPos, 0.5f)
		.SetEase(Ease.InBack).SetDelay(0.25f).OnComplete(MoveCookiesToPlate);
		oven.SetActive(true);
		ovenTimer.Countdown(3);
	}

	/// <summary>
	/// Only enables the renderer of each tray child's "Cookie" child; a child without one throws.
	/// </summary>
	public static void MoveCookiesAboveDough() {
		foreach(Transform child in cookieTray.transform) {
			child.FindChild("Cookie").gameObject.renderer.enabled = true;
		}
	}
	
	/// <summary>
	/// First hides the plate placeholders and tints the crumbs to the dough colour, then moves each
	/// tray cookie onto the plate.
	/// </summary>
	public static void MoveCookiesToPlate() {
		GameObject cookieObj, cookieChild, plateSpot;
		BakeObject baker;
		tk2dSprite tileSprite;
		foreach(Transform plateSpots in cookiePlate.transform) {
			if (plateSpots.name.Contains("Placeholder")) 
				plateSpots.renderer.enabled = false;
			if (plateSpots.name.Contains("PlateCrumbs"))
				plateSpots.GetComponent<tk2dSprite>().color = Dough.doughColor;
		}


		// Runs backwards because reparenting removes the child from the tray; the cookie at tray
		// index i goes to "Placeholder" + i, so the plate needs a placeholder for every index.
		for(int i = cookieTray.transform.childCount - 1; i >= 0; --i) {
			cookieObj = cookieTray.transform.GetChild(i).gameObject;
			plateSpot = cookiePlate.transform.FindChild("Placeholder" + i).gameObject;
			cookieObj.transform.parent = cookiePlate.transform;
			cookieObj.transform.localPosition = plateSpot.transform.localPosition;
			baker = cookieObj.GetComponent<BakeObject>();
			baker.canGrab = true;
			baker.canPress = true;
			cookieObj.SetZLocal( -4);
			// The root renderer is hidden and its frosting children are shown instead.
			cookieObj.renderer.enabled = false;

			foreach(Transform frosting in cookieObj.transform) {
				if(frosting.name.Contains("Frosting")) {
					frosting.gameObject.renderer.enabled = true;
				}
			}
			
			cookieChild = cookieObj.transform.Find("Cookie").gameObject;
			tileSprite = cookieChild.GetComponent<tk2dSprite>();
			// The cookie takes its sprite's name, and every underscore becomes "3D_" for the
			// plated sprite; for example, "A_B" becomes "A3D_B" and its bites prefab is
			// "ABites_B".
			cookieObj.name = tileSprite.CurrentSprite.name;
			tileSprite.SetSprite(cookieObj.name.Replace("_", "3D_"));
			
			GameObject biteCookie = Instantiate(instance.prefabs.Find(cookieObj.name.Replace("_", "Bites_"))) as GameObject;
			if(biteCookie != null) {
				biteCookie.renderer.enabled = false;
				biteCookie.transform.position = cookieObj.transform.position;
				biteCookie.transform.parent = cookieObj.transform;
				biteCookie.collider2D.enabled = false;
				biteCookie.name = "Bites";
				biteCookie.SetZLocal( -1);
				foreach(Transform piece in biteCookie.transform) {
					piece.gameObject.renderer.enabled = false;
					// Writing to sharedMaterial tints every renderer that uses biteMaterial, not
					// just this piece.
					piece.gameObject.renderer.sharedMaterial = instance.biteMaterial;
					piece.gameObject.renderer.sharedMaterial.SetColor("_TintColor", Dough.doughColor2);
				}
			} else {
				print("CookieBites_ prefab not found");
			}
		}

		cookiePlate.SetActive(true);
	}

	/// <summary>
	/// Temporarily binds the wipe render texture, clears colour and depth to the dough colour at
	/// zero alpha, and then restores the previous target so other rendering is unaffected.
	/// </summary>
	public static void ClearDough() {
		RenderTexture oldRT = RenderTexture.active;
		RenderTexture.active = DoughWipe.instance.renderTexture;
		GL.Clear(true, true, new Color(Dough.doughColor.r, Dough.doughColor.g, Dough.doughColor.b, 0f));
		RenderTexture.active = oldRT;
	}
	
	// Given 2 "Flour Scoop", return the 2
	public static string GetMeasurement(string foodName) {
		// Returns the first listed word that the name contains, or empty. For example,
		// "ButterThirds" gives "Thirds", "OilHalf" gives "Half" and "Flour" gives empty.
		string[] measurements = {"Two", "Three", "Half", "Whole", "Halves", "Thirds"};
		foreach(string measurement in measurements) {
			if(foodName.Contains(measurement)) return measurement;
		}
		return string.Empty;
	}

	/// <summary>
	/// Advances the recipe by one ingredient. Finishing the previous one adds 0.01 progress, and an
	/// empty queue ends with Blend. Otherwise the prop is set up on one of three paths: animated
	/// props (flour, sugar, oil), props with a PositionAssistant that slide in, or a holder whose
	/// children are copied (eggs).
	/// </summary>
	public static void PresentNextFood() {
		string foodType = string.Empty;
		// When a new item is presented, check if last item was completed
		if(nextFood != null && nextFood != string.Empty) {
			// Skipped on the very first call, when nextFood is null, and after the queue has run
			// out.
			instance.AddStatusComplete( 0.01f );
		}
		if(currRecipeList.Count > 0) {
			nextFood = currRecipeList[0];
			currRecipeList.Remove(nextFood);
			foodType = GetMeasurement(nextFood);
		} else {
			nextFood = string.Empty;
		}
		
		// All presented :|
		if(nextFood == string.Empty) {
			Noodleneck.instance.SelfInvoke("Blend", 1);
			return;
		}
		
		// The chalkboard gets the full name including the measurement, before it is stripped
		// below.
		PrepareChalkboard(nextFood);
		print(nextFood);
		// Butter keeps its suffix because its prefabs and the gesture switch below use
		// "ButterHalves" and "ButterThirds"; "EggsThree", for example, becomes prefab "Eggs".
		if(foodType != string.Empty && !nextFood.Contains("Butter")) {
			nextFood = nextFood.Replace(foodType, string.Empty);
		}
		
		foodObj = (Instantiate(instance.prefabs.Find(nextFood)) as GameObject).GetComponent<BakeObject>();
		foodObj.name = nextFood;
		
		if(foodObj.animator != null) {
			foodObj.animator.Play();
			if(foodObj.name == "Flour") {
				if(foodType == "Two") {
					foodObj.prepAmount = 2;
				} else {
					foodObj.prepAmount = 1;
				}
				foodObj.prepObject.animator.Play();
			}
			if(foodObj.name == "Sugar") {
				foodObj.prepObject.animator.Play();
				foodObj.fillAmount = 0;
				// Sugar fills to 0.88 for a half and 1.33 otherwise; the unused pitcher layer is
				// hidden so the visible one matches.
				if(foodType == "Half") {
					foodObj.fillMax = 0.88f;
					foodObj.prepObject.animator.SetLayerVisibility("Measure Pitcher Full", false);
				} else {
					foodObj.fillMax = 1.33f;
					foodObj.prepObject.animator.SetLayerVisibility("Measure Pitcher Half", false);
				}
				foodObj.prepObject.GetComponent<BakeObject>().EnablePourMasks(true);
				SoundManager.instance.PlaySound("sugar bag slide", "SFX", "Noodle", true, true, 0f);
			}
			if(foodObj.name == "Oil") {
				GameObject cup = GameObject.Find("OilCup");
				foodObj.prepObject.animator.Play();
				foodObj.fillAmount = 0;
				// Oil fills to 0.33 for a half and 0.54 otherwise, with the cup front layer chosen
				// the same way.
				if(foodType == "Half") {
					foodObj.fillMax = 0.33f;
					foodObj.prepObject.animator.SetLayerVisibility("Cup Front Full", false);
				} else {
					foodObj.fillMax = 0.54f;
					foodObj.prepObject.animator.SetLayerVisibility("Cup Front Half", false);
				}
				cup.GetComponent<BakeObject>().EnablePourMasks(true);
				SoundManager.instance.PlaySound("oil pitcher slide in", "SFX", "Noodle", true, true, 0f);
			}
			foodObj.EnablePourMasks(true);
		} else if (foodObj.posAssist != null) {
			foodObj.transform.localPosition = foodObj.posAssist.offscreenPos;
			foodObj.transform.DOMove(foodObj.posAssist.onscreenPos, foodTweenSpeed);
			if(foodObj.hover) {
				foodObj.hoverPos = foodObj.posAssist.onscreenPos;
				foodObj.Hover(1);
			}
			
			// For butter
			if(nextFood.Contains("Butter")) {
				if(foodType == "Thirds") {
					foodObj.fillMax = 3.0f;
				} else {
					foodObj.fillMax = 2.0f;
				}
			}
			
			if(nextFood.Contains("Coconut")) {
				// For coconut, the grater becomes foodObj, so gestures and the voice-over go to
				// the grater rather than the spawned coconut.
				foodObj = GameObject.Find("CoconutGrater").GetComponent<BakeObject>();
				foodObj.transform.DOMove(foodObj.posAssist.onscreenPos, foodTweenSpeed).SetDelay(0.25f).OnComplete(() => {
					foodObj.PrespawnParticles("Flake");
				});
				if(foodObj.hover) {
					foodObj.hoverPos = foodObj.posAssist.onscreenPos;
					foodObj.Hover(1.25f);
				}
			}
		} else {
			// Holder path: the first child is the item, and one or two copies are added for "Two"
			// or "Three"; prepAmount is stored on the holder.
			GameObject holder = foodObj.gameObject;
			BakeObject holderBaker = holder.transform.GetComponent<BakeObject>();
			foodObj = holder.transform.GetChild(0).gameObject.GetComponent<BakeObject>();
			string holderName = foodObj.name;
			if(foodType == "Two") {
				BakeObject secondFood = Instantiate(foodObj) as BakeObject;
				secondFood.transform.SetParent(holderBaker.transform);
				holderBaker.prepAmount = 2;
			} if(foodType == "Three") {
				BakeObject secondFood = Instantiate(foodObj) as BakeObject;
				secondFood.transform.SetParent(holderBaker.transform);
				secondFood = Instantiate(foodObj) as BakeObject;
				secondFood.transform.SetParent(holderBaker.transform);
				holderBaker.prepAmount = 3;
			}
			
			int count = 0;
			int numChildren = holder.transform.childCount;
			float offset = 0;
			// Spreads the items around the bowl's x position. Two items sit at -200 and +200,
			// three at -350, 0 and +350, and a single item stays centred with offset 0. Each item
			// starts further off screen by count * 400 or count * 350.
			foreach(Transform eggSpot in holder.transform) {
				foodObj = eggSpot.gameObject.GetComponent<BakeObject>();
				if(foodObj != null) {
					if(numChildren == 2) {
						foodObj.posAssist.offscreenPos.x += count * 400;
						offset = (count - 0.5f) * 400;
					} if(numChildren == 3) {
						foodObj.posAssist.offscreenPos.x += count * 350;
						offset = (count - 1) * 350;
					}
					foodObj.transform.localPosition = foodObj.posAssist.offscreenPos;
					foodObj.transform.DOLocalMoveX(bowlObj.transform.localPosition.x + offset, foodTweenSpeed).SetDelay(count * 0.25f);
					// count is incremented here, so the bob delay below uses the next index (0.25,
					// 0.5, 0.75 s), and the items are named holder name + 0, 1, 2.
					foodObj.name = holderName + count++;
					Tweener bobberTween = foodObj.transform.DOLocalMoveY(foodObj.transform.localPosition.y + 50, 1f).SetDelay(count * 0.25f).SetEase(Ease.InOutSine);
					// Bobs 50 units up and down every second forever.
					bobberTween.SetLoops(-1, LoopType.Yoyo);
				}
			}
		}
		
		GestureArea.showSwipeTrail = false;
		// The listed ingredients disable the gesture area and all others enable it.
		if(nextFood == "Eggs" || nextFood == "ChocolateChips" || nextFood == "Sugar" || nextFood == "Oil" || nextFood == "Flour" || nextFood == "Coconut" || nextFood == "Cinnamon") {
			GestureArea.Enabled(false);
		} else {
			GestureArea.Enabled(true);
		}
		GestureArea.SetCurrentObject(foodObj.gameObject);
		
		// Holder items were renamed with an index, so eggs never match a case here.
		switch(foodObj.name) {
			case "ButterHalves": case "ButterThirds":
				GestureArea.VerticalOnly();
				GestureArea.showSwipeTrail = true;
				break;
			case "Cocoa":
				GestureArea.HorizontalOnly();
				GestureArea.showSwipeTrail = true;
				SoundManager.instance.PlaySound("baking chocolate slide", "SFX", "Noodle", true, true, 0f);
				break;
			case "Flour":
				SoundManager.instance.PlaySound("baking chocolate slide", "SFX", "Noodle", true, true, 0f);
				break;
		}
		
		foodObj.PlayVO();
	}

	public static void ClickedItem(tk2dUIItem uiItem) {
		print(uiItem.name);
	}
	
	/// <summary>
	/// Fade-out callback: swaps in the queued sprite and fades it back in.
	/// </summary>
	static void ChalkboardFadeOutDone() {
		if(nextChalkName == string.Empty) {
			return;
		}
		
		SetChalkboard(nextChalkName);
		DOTween.ToAlpha(() => chalkSprite.color, x => chalkSprite.color = x, 1, chalkTweenSpeed);
	}
	
	/// <summary>
	/// Draws a random reward sprite; rewardList is not reduced here.
	/// </summary>
	public static void ChalkboardReward() {
		Noodleneck.CorrectAnimation();
		PrepareChalkboard("Reward" + rewardList.RandomListItem());
	}
	
	public static void PrepareChalkboard(string chalkName) {
		nextChalkName = chalkName;
		Tweener fadeTween = DOTween.ToAlpha(() => chalkSprite.color, x => chalkSprite.color = x, 0, chalkTweenSpeed).OnComplete(ChalkboardFadeOutDone);
		// A board that is showing a reward waits 3 s before fading, so the reward stays visible.
		if(chalkSprite.CurrentSprite.name.Contains("Reward")) {
			fadeTween.SetDelay(3);
		} 
	}
	
	public static void SetChalkboard(string chalkName) {
		chalkSprite.SetSprite("Chalk_" + chalkName);
	}
	
	/// <summary>
	/// Pans to the tray area at x 2852 over 1 s, then positions Noodleneck. GameObject.Find only
	/// returns active objects, so props that are already inactive are skipped.
	/// </summary>
	public static void CameraPanRight() {
		Camera.main.transform.DOLocalMoveX(2852, 1).OnComplete(Noodleneck.CookieTrayPosition);
		List<string> objNames = new List<string>();
		objNames.Add("Sugar");
		objNames.Add("ButterHalves");
		objNames.Add("Eggs");
		objNames.Add("Flour");
		objNames.Add("Cocoa");
		objNames.Add("Oil");
		objNames.Add("ChocolateChips");
		objNames.Add("SugarCup");
		objNames.Add("OilCup");
		objNames.Add("FlourScoop");
		foreach(string objName in objNames) {
			GameObject foundObj = GameObject.Find(objName);
			if(foundObj != null) {
				foundObj.SetActive(false);
			}
		}
		instance.statusBar.LocalMoveTo(new Vector3(0, instance.statusBar.transform.localPosition.y, instance.statusBar.transform.localPosition.z), 1f);
		SoundManager.instance.PlayVoiceOver("Roll The Rolling Pin_2_Crumbsters", "Noodle");
	}
		
	// Add listeners on all necessary objects
	void AddListeners() {
		// Attach a listener to all 'tk2dUIItem's
		tk2dUIItem[] uiItems = FindObjectsOfType(typeof(tk2dUIItem)) as tk2dUIItem[];
		// FindObjectsOfType only returns active objects, so buttons activated later get no
		// listener.
		foreach(tk2dUIItem button in uiItems) {
			button.OnClickUIItem += HandleButtonClick;
		}
	}
	
	// Remove all listeners from objects
	void RemoveListeners() {
		tk2dUIItem[] uiItems = FindObjectsOfType(typeof(tk2dUIItem)) as tk2dUIItem[];
		foreach(tk2dUIItem button in uiItems) {
			button.OnClickUIItem -= HandleButtonClick;
		}
	}

	void HandleButtonClick(tk2dUIItem button) {
		print(button.name);
		// Replay saves and reloads the NoodleGame scene, Home only saves, and FillStatus jumps
		// progress to 0.95.
		switch(button.name) {
			case "Replay":
				SaveGameProgress();
				Application.LoadLevel("NoodleGame");
				break;
			case "Home":
				SaveGameProgress();
				break;
			case "RoundOver":
				ShowRoundOver();
				break;
			case "FillStatus":
				gameComplete = 0.95f;
				statusBar.SetPercent(gameComplete, true);
				break;
			case "MixBowl":
				Noodleneck.instance.Blend();
				break;
		}
	}
	
	public static void ShowRoundOver() {
		// roundOver makes repeat calls do nothing.
		if(instance.roundOver) {
			return;
		}
			
		instance.roundOver = true;
 		// The panel is spawned at the camera's x and y with z -31, and the trophy variant is moved
 		// 100 units lower.
 		RoundOver roundObj = ((GameObject)Instantiate(Resources.Load("RoundOver_Trophy"))).GetComponent<RoundOver>();
		roundObj.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -31);
		
		if(instance.CanEarnTrophy())
		{
			roundObj.ShowTrophy("Noodle", -180, instance);
			roundObj.transform.Translate(new Vector3(0, -100, 0));
		} else {
			roundObj.Show("Noodle", -180, instance);	
		}
		
		Noodleneck.idleTimer = 0;
		instance.SaveGameProgress();
	}
	
	void Update() {
	}
}
