/*
 * Runs a pet-play screen where a corner wheel menu offers toys, treats and brushes. Picking one
 * removes the current item with a smoke puff and spawns the chosen prefab at a spawn point. Awake
 * caches the menu objects. Start loads progress, sets strong gravity with a tiny physics step,
 * moves the walls to just outside the camera edges, routes each tk2dUIItem click found in the
 * scene to one switch handler, and pops the wheel open after half a second. Update jiggles the
 * menu when nothing is on screen and ends the round once progress reaches full; static fields
 * share the current item, menu and instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PetGame : BaseGame {

	// Public
	public Color[] toyStringColor;
	public Color[] treatColor;
	/// <summary>
	/// Released by ShowRoundOver when set, so a dragged item is dropped before the trophy screen.
	/// </summary>
	public static PetObject itemInHand;
	public static GameObject itemSpawn;
	/// <summary>
	/// SpawnItem sets this to the newest item. Update treats null as nothing to play with; once
	/// Unity destroys the object, it compares equal to null.
	/// </summary>
	public static GameObject onScreenItem;
	/// <summary>
	/// Created on the first DespawnItem and reused for every later puff.
	/// </summary>
	public static GameObject smokePfx;
    public static GameObject crumbsPfx;
	
	public PrefabManager prefabs;
	
	public static GameObject wheelMenu;
	public static GameObject menuTab;
	/// <summary>
	/// ExpandWheelMenu returns early when this already matches the requested state, so repeated
	/// calls are harmless.
	/// </summary>
	public static bool menuExpanded = false;
	
	/// <summary>
	/// Built by JiggleWheelMenu; ExpandWheelMenu kills it if it is still playing.
	/// </summary>
	private Sequence wheelTweenSequence;
	
	private ParallaxLayer[] layerList;
	private static Dictionary<string, int> hs;
	

	// Instance
	public static PetGame instance { get; private set; }


// MonoBehaviour  =============================================================
	
	// Registration
	void Awake() {

		// Singleton Instance
		instance = this;
		
		// Menu Tab
		menuTab = GameObject.Find("MenuTab");
		
		// Wheel Menu
		wheelMenu = GameObject.Find("WheelMenu");
		// Keeps the hidden wheel unclickable; ExpandWheelMenu toggles this collider opposite to
		// the tab's.
		wheelMenu.collider2D.enabled = false;
		menuExpanded = false;



	}
	
	// Listeners
	void AddListeners() {
		// Random UI event listeners attached to parent click event.
		// ORDER IS SIGNIFICANT
		// points to "HandleButtonClick"

		foreach (var button in FindObjectsOfType(typeof(tk2dUIItem)) as tk2dUIItem[]) {
			// All subscribed buttons share one handler, which branches on the button's GameObject
			// name.
			button.OnClickUIItem += HandleButtonClick;
		}
	}
	
	void RemoveListeners() {
		// Random UI event listeners attached to parent click event.
		// ORDER IS SIGNIFICANT

		foreach (var button in FindObjectsOfType(typeof(tk2dUIItem)) as tk2dUIItem[]) {
			// Mirrors AddListeners so the handler is detached when this component is disabled.
			button.OnClickUIItem -= HandleButtonClick; 
		}
		
	}

	
	// Initialization
	void Start() {
		
		// Analytics
		AnalyticsManager.LogScreen("Pet_Game");
		
		// PrefabsLocator
		prefabs = this.gameObject.GetComponent<PrefabManager>();
		
		LoadGameProgress();
		
		// Set Gravity
		Physics.gravity = new Vector3(0.0f, -20000.0f, 0.0f);
		// The Vector3 converts implicitly to Vector2 for the 2D setting.
		Physics2D.gravity = new Vector3(0.0f, -20000.0f);
		
		// Trying to avoid Unity's ball-through-wall problem
		Time.fixedDeltaTime = 0.001f;
		
		// Get the spawn point
		itemSpawn = GameObject.Find ("ItemSpawn");
		
		// Treats each wall as 200 units wide and centres it half that outside the screen edge. For
		// example, a left edge at x = -512 puts the centre at -612, so the wall spans -712 to -512
		// and its inner face sits on the edge.
		float width = 200;
		GameObject leftWall = GameObject.Find("Wall-Left");
		GameObject rightWall = GameObject.Find("Wall-Right");
		
		Vector3 newPos = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f));
		leftWall.transform.position = new Vector3(newPos.x - (width / 2), leftWall.transform.position.y, leftWall.transform.position.z);
		
		newPos = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, 0.0f));
		rightWall.transform.position = new Vector3(newPos.x + (width / 2), rightWall.transform.position.y, rightWall.transform.position.z);
		
		
		// Parallax background
		layerList = (FindObjectsOfType(typeof(ParallaxLayer)) as ParallaxLayer[]);
		
		// To make sure the camera POSITION is set
		Invoke("PopMenuWheel", 0.5f);
		
		// Setup the UI listeners
		AddListeners();
		
		ScreenFader.PlayScreenMusic(string.Empty);
		SoundManager.instance.PlayVoiceOver("Chewie Is A Playful Little_2_Crumbsters" ,"Pet", 0f, false, false);


		
	}
	
	void PopMenuWheel() {
		// Opens the menu with a spin of -100 passed on to WheelMenu.Spin.
		ExpandWheelMenu(true, -100f);
	}
	

	void OnDisable() {
		RemoveListeners();
	}
	
	
	public static int kThrowForce = 750;
	
	// Nudges the parallax
	public static float wheelIdle = 2f;
	
	/// <summary>
	/// Depends on Start having filled layerList and on instance being set.
	/// </summary>
	public static void ScrollLayers(float amount) {
		
		foreach (ParallaxLayer layer in instance.layerList) {
			layer.Scroll(amount);	
		}
	}
	
// Item Spawning  =============================================================
	
	IEnumerator DestroyItem(GameObject item, float delay) {
		yield return new WaitForSeconds(delay);
		Destroy(item);
	}
	
	void DespawnItem(GameObject theItem) {
		
		// The puff's z is shifted by this amount after positioning.
		float particleLayer = -30f;
		
		// Runs even when there is no item to remove.
		Pet.PrepDefault();
		
		if(theItem == null) {
			return;
		}
		
		// Play the puff
		if(smokePfx == null) {
			smokePfx = Instantiate(prefabs.Find("SmokePFX")) as GameObject;
		}
		
		smokePfx.GetComponent<ParticleSystem>().Play();
		
		// Adjust the particle position for certain items
		if(theItem.name.Contains("MouseToy") || theItem.name.Contains("FishToy") || theItem.name.Contains("CarrotStick")) {
			// For these items the puff appears at the pet's active object rather than at the
			// item's render bounds.
			smokePfx.transform.position = Pet.activeObj.transform.position;
		} else {
			smokePfx.transform.position = theItem.renderer.bounds.center;
		}
		
		smokePfx.transform.position += new Vector3(0, 0, particleLayer);
		
		// Destroys the item a quarter second later, after the puff has started.
		StartCoroutine(DestroyItem(theItem, 0.25f));
	}
	
	void SpawnItem(string itemName, Vector3 location) {
		
		// Found an item in the Prefabs Manager
		var newObj = Instantiate(prefabs.Find(itemName).gameObject) as GameObject;
		var thePetObj = newObj.GetComponent<PetObject>();
		newObj.transform.position = location;
		onScreenItem = newObj;
		
		if(itemName=="DuckToy" || itemName=="BoneToy") {
			// Spins the toy as it spawns; the duck is also offset 100 units to the right.
			newObj.rigidbody2D.AddTorque(5e7f);
			SoundManager.instance.PlayVoiceOver("He Loves His Squeaky_1_Crumbsters" ,"Pet", 0f, false, false);
			
			if(itemName=="DuckToy") {
				newObj.transform.position += new Vector3(100, 0, 0);
			}
		}
		
		if(itemName=="MouseToy" || itemName=="FishToy") {
			SoundManager.instance.PlayVoiceOver("Hes Having So Much_3_Crumbsters" ,"Pet", 0f, false, false);
		}
		
		if(itemName.Contains("Treat")) {
			SoundManager.instance.PlayVoiceOver("I Bet He Would Love_3_Crumbsters" ,"Pet", 0f, false, false);
		}
		
		// If there's a rope
		Transform tx = newObj.transform.FindChild("String");
		if(tx != null) {
			
			UltimateRope rope = tx.gameObject.GetComponent<UltimateRope>();
			if(rope != null) {
				rope.Regenerate(false);
				rope.renderer.material.color = rope.RopeColor;
			}
					
			// Specific hack for the carrot stick to prepare it
			if(itemName=="CarrotStick") {
				// For the carrot stick, the PetObject used is the Stick child's, and its bounds
				// come from the scene object named StickBounds. This only happens when a String
				// child exists.
				thePetObj = newObj.transform.FindChild("Stick").gameObject.GetComponent<PetObject>();
				newObj.transform.position += new Vector3(300, 0, 0);
				thePetObj.quickBounds = GameObject.Find("StickBounds").GetComponent<QuickBounds>();
				
				SoundManager.instance.PlayVoiceOver("He Even Likes To Chase_1_Crumbsters" ,"Pet", 0f, false, false);
			}
		}
	}
	
// Effects  =============================================================
	void ExpandWheelMenu(bool expand, float spin=0) {
		
		// On expand, the wheel moves diagonally by dist and the tab by dist minus tabInset, so
		// (400,400) and (345,345) over 0.3s. On collapse, both tween back to their
		// PositionAssistant start positions.
		float time = 0.3f;
		float dist = 400.0f;
		float tabInset = 55.0f;
		
		// No changes needed
		if(menuExpanded == expand) {
			return;
		}
		
		// Kill it
		if(wheelTweenSequence != null && wheelTweenSequence.IsPlaying()) {
			// Stops a jiggle midway and snaps both objects to their start, so the expand offset is
			// measured from rest and not from a shaken position.
			wheelTweenSequence.Kill(false);
			
			menuTab.GetComponent<PositionAssistant>().ReturnToStart();
			wheelMenu.GetComponent<PositionAssistant>().ReturnToStart();
		}
		
		if(expand) {
			
			menuTab.transform.DOMove(menuTab.transform.position + new Vector3(dist - tabInset, dist - tabInset, 0.0f), time)
				.SetEase(Ease.OutBack);
			
			wheelMenu.transform.DOMove(wheelMenu.transform.position + new Vector3(dist, dist, 0.0f), time)
				.SetEase(Ease.OutBack);
			
			if(spin!=0) {
				wheelMenu.GetComponent<WheelMenu>().Spin(spin);
			}
			SoundManager.instance.PlaySound("sfx_game_toy_menu_in", "SFX", "Pet", true, true, 0f, 1f, 1f, true);
		}
		else {
			
			menuTab.transform.DOMove(menuTab.GetComponent<PositionAssistant>().startPosition, time)
				.SetEase(Ease.InBack);
			
			wheelMenu.transform.DOMove(wheelMenu.GetComponent<PositionAssistant>().startPosition, time)
				.SetEase(Ease.InBack);
			
			// After closing, the idle jiggle waits another 2 seconds.
			wheelIdle = 2f;
			SoundManager.instance.PlaySound("sfx_game_toy_menu_out", "SFX", "Pet", true, true, 0f, 1f, 1f, true);
		}
			
		// Toggle UI
		menuTab.collider2D.enabled = !expand;
		// The tab is clickable only while collapsed and the wheel only while expanded.
		wheelMenu.collider2D.enabled = expand; 
		
		menuExpanded = expand;
		
	}
	
	void JiggleWheelMenu() {
		// Builds two shakes of 0.6s each. Appended tab tweens run back to back, while wheel tweens
		// are inserted at 0, 0.3, 0.6 and 0.9s to match them. Targets are taken from the positions
		// when the sequence is built, so each shake returns there.
		float time = 0.3f;
		float dist = 50.0f;
		int numShakes = 2;
		
		wheelTweenSequence = DOTween.Sequence();
		for(int i=0; i<numShakes; i++) {
			
			wheelTweenSequence.Append(
				menuTab.transform.DOMove(menuTab.transform.position + new Vector3(dist, dist, 0.0f), time)
					.SetEase(Ease.OutBack)
			);
			wheelTweenSequence.Insert (
				0.0f + time * 2 * i,
				wheelMenu.transform.DOMove(wheelMenu.transform.position + new Vector3(dist, dist, 0.0f), time)
					.SetEase(Ease.OutBack)
			);
			
			wheelTweenSequence.Append(
				menuTab.transform.DOMove(menuTab.transform.position, time)
					.SetEase(Ease.InBack)
			);
			wheelTweenSequence.Insert (
				time + time * 2 * i,
				wheelMenu.transform.DOMove(wheelMenu.transform.position, time)
					.SetEase(Ease.InBack)
			);
			
		}
		wheelTweenSequence.Play();
		
		
	}
	
// EventHandlers  =============================================================

	void HandleButtonClick(tk2dUIItem button) {

		switch(button.name) {
		
		// UI
		case "RoundOver": ShowRoundOver();
			break;
			
		// Sets progress just short of full without ending the round.
		case "FillStatus": gameComplete = 0.95f;
			statusBar.SetPercent(gameComplete, true);
			break;
			
		case "Home": SaveGameProgress();
			break;
			
		case "MenuTab":
			if(menuExpanded) {
				ExpandWheelMenu(false);
			} else {
				ExpandWheelMenu(true);
			}
			break;
		
		// Items
		case "DogBrush":
		case "CatBrush":
		
		case "DuckToy":
		case "BoneToy":
			
		case "CrackerTreat":
		case "BoneTreat":
		case "FishTreat":
			
		case "CarrotStick":
		case "MouseToy":
		case "FishToy":
			// The button name is also the prefab name. The menu closes, the current item is
			// removed, and the new one appears at the spawn point.
			ExpandWheelMenu(false);
			DespawnItem(onScreenItem);
			SpawnItem(button.name, itemSpawn.transform.position);
			break;
		}
	}
	
	/// <summary>
	/// Instance entry point for the delayed Invoke in Update.
	/// </summary>
	public void InvokeRoundOver() {
		ShowRoundOver();
	}
	
	void Update() {
		
		// Auto-complete when the statusBar is full
		if(gameComplete >= 1.0 && !roundOver) {
			
			// roundOver is set either way, so this block runs once; the trophy screen is scheduled
			// after 2s only when a trophy can be earned.
			if(CanEarnTrophy()) {
				Invoke("InvokeRoundOver", 2.0f);
			}
			roundOver = true;
		}
		
		// With no item and the menu closed, the first jiggle comes after wheelIdle runs out, then
		// one every 4 seconds.
		if(onScreenItem == null && !menuExpanded) {
			wheelIdle -= Time.deltaTime;
			if(wheelIdle <= 0) {
				JiggleWheelMenu();
				wheelIdle = 4f;
			}
		}
		
	}

	// Called from this class
	//---------------------
	public static void ShowRoundOver() {
		
		// Loads the trophy prefab from Resources and places it 100 units below the camera centre
		// at z -150.
		RoundOver showRoundOver = (Instantiate( Resources.Load("RoundOver_Trophy") ) as GameObject).GetComponent<RoundOver>();
		showRoundOver.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y - 100f, -150f);
		
		showRoundOver.ShowTrophy("Pet", -150f, instance);
		
		// Make sure all UI and gameObjects are cleaned away
		instance.ExpandWheelMenu(false);
		
		if(itemInHand != null) {
			itemInHand.Release();
		}
		
		/// SAVE DATA ///
		instance.SaveGameProgress();
		////////////////
		
	}

}
