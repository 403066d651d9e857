/*
 * Runs the blender minigame scene. Start finds the cutting board, lid, blender, glasses and straw,
 * hooks Goobert's animation handler to their animators, hides the glasses and food placeholders,
 * fills the food pools, resets, and deals a recipe. NewRecipe puts three recipe foods and two more
 * color foods on random placeholders, and the first recipe food sets juiceColor. Update shows the
 * round-over screen once both goobertDone and playerDone are set, plays idle hints, and adds
 * progress while the player drinks. Most state is static and shared with BlendButton, Blender and
 * Goobert.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class BlenderGame : BaseGame 
{
	public static BlenderGame instance 		 {	get ; private set;	}
	public PrefabManager prefabs;
	public static List<string> colorFoodsMASTER;
	public static List<string> fillerFoodsMASTER;
	public static GameObject[] foodPlaceholdersMASTER;
	public static List<string> curRecipeList;
	public static GameObject[] drinkGlass = new GameObject[2];
	public static GameObject blendButton;
	public static GameObject armsMask;
	public static GameObject objectInHand;
	public static BlenderObject cuttingBoard;
	public static BlenderObject blenderLid;
	public static GameObject drinkStraw;
	public static FateAnimator strawAnim;
	static Vector3 boardStartPos;
	static Vector3 offscreenPos;
	public static bool boardReady;
	public static bool lidReady;
	public static bool fruitOnBoard;
	public static bool goobertDone;
	public static bool playerDone;
	public static bool playerDrink;
	public static int boardFruitCount;
	public static FateAnimator animator;
	public static FateAnimator[] glassAnim = new FateAnimator[2];
	public static Color juiceColor;
	public static float juiceSaturation = 0f;
	public static float hintDelay = 2f;
	public static AudioSource currAudio;
	private static GameObject foodPlaceholders;
	void Awake() 
	{
		instance = this;

		prefabs = gameObject.GetComponent<PrefabManager>();
		// Physics settings are set per scene here, before any Start runs.
		Physics.gravity = Constants.DefaultGravity;
		Physics2D.gravity = Constants.DefaultGravity2D;
		Time.fixedDeltaTime = Constants.DefaultFixedDeltaTime;
		
		Utilities_ZB.ReassignShadersInScene();
		
	}
	void OnDisable()
	{
		RemoveListeners();
		
		// Undoes each subscription that Start made.
		animator.AnimationCompleted -= Goobert.AnimationComplete;
		glassAnim[0].AnimationCompleted -= Goobert.AnimationComplete;
		glassAnim[1].AnimationCompleted -= Goobert.AnimationComplete;
		strawAnim.AnimationCompleted -= Goobert.AnimationComplete;
		strawAnim.AnimationEventTriggered -= AnimationEventTriggered;
	}

	void ResetSelf()
	{
		boardFruitCount = 0;
		blenderLid.transform.localPosition = offscreenPos;
		lidReady = false;
		Blender.fruitCount = 0;
		// The blend button stays on its Raise sequence but hidden until RaiseButton shows it.
		if(BlendButton.animator)
		{
			BlendButton.animator.SetSequence("Raise", 0f, true, FateLoopType.Once);
			BlendButton.animator.visible = false;
		}
		Camera.main.transform.position = new Vector3(0, 0, 0);

	}
	void CuttingBoardHover()
	{
		cuttingBoard.Hover();
	}

	void CuttingBoardWiggle()
	{
		// Wiggles only when the hand is empty and the board has no fruit.
		if(objectInHand != null || fruitOnBoard)
			return;
		
		cuttingBoard.Wiggle();
	}
	void Start() 
	{
		AnalyticsManager.LogScreen("Goobert_Game");
		ScreenFader.PlayScreenMusic(string.Empty);
		LoadGameProgress();
		roundOver = false;
		offscreenPos = new Vector3(0, -1000, -3);
		
		//board initialization
		cuttingBoard = GameObject.Find("CuttingBoard").GetComponent<BlenderObject>();
		boardStartPos = cuttingBoard.transform.localPosition;
		CuttingBoardHover();

		//blender initialization
		blenderLid = GameObject.Find("BlenderLid").GetComponent<BlenderObject>();
		blendButton = GameObject.Find("BlendButton");
		animator = GameObject.Find("Blender").GetComponent<FateAnimator>();
		animator.AnimationCompleted += Goobert.AnimationComplete;
		animator.SetSequence("Empty", 0f, true, FateLoopType.Once);
		
		//glasses
		drinkGlass[0] = GameObject.Find("Glass_Left");
		drinkGlass[1] = GameObject.Find("Glass_Right");
		glassAnim[0] = drinkGlass[0].GetComponent<FateAnimator>();
		glassAnim[1] = drinkGlass[1].GetComponent<FateAnimator>();
		glassAnim[0].AnimationCompleted += Goobert.AnimationComplete;
		glassAnim[1].AnimationCompleted += Goobert.AnimationComplete;
		
		//straw
		drinkStraw = GameObject.Find("Straw");
		strawAnim = drinkStraw.GetComponent<FateAnimator>();
		strawAnim.AnimationCompleted += Goobert.AnimationComplete;
		strawAnim.AnimationEventTriggered += AnimationEventTriggered;
		
		drinkGlass[0].SetActive(false);
		drinkGlass[1].SetActive(false);
		
		armsMask = GameObject.Find("ArmsMask");


		//find food placeholders
		foodPlaceholders = GameObject.Find("FoodPlaceholders");
		// Sized for five children, one for each food NewRecipe places: three for the recipe and
		// two extra.
		foodPlaceholdersMASTER = new GameObject[5];
		int j = 0;
		foreach (Transform child in foodPlaceholders.transform) 
		{
			// Hidden because they only supply spawn positions.
			child.gameObject.SetActive(false);
			foodPlaceholdersMASTER[j++] = child.gameObject;
		}
		
		colorFoodsMASTER = new List<string>();
		colorFoodsMASTER.Add("Strawberries");
		colorFoodsMASTER.Add("Orange");
		colorFoodsMASTER.Add("Banana");
		colorFoodsMASTER.Add("Kiwi");
		colorFoodsMASTER.Add("Blueberries");
		
		fillerFoodsMASTER = new List<string>();
		fillerFoodsMASTER.Add("Apple");
		fillerFoodsMASTER.Add("Carrot");
		fillerFoodsMASTER.Add("Pear");
		fillerFoodsMASTER.Add("Avocado");
		fillerFoodsMASTER.Add("Grapes");


		// Order matters: the listeners need drinkGlass filled in, and NewRecipe needs the
		// placeholder array and food pools.
		ResetSelf();
		AddListeners();
		NewRecipe();
	}

	void AddListeners() 
	{
		// Hooks every tk2dUIItem that exists at this moment; HandleButtonClick tells them apart by
		// GameObject name.
		tk2dUIItem[] uiItems = FindObjectsOfType(typeof(tk2dUIItem)) as tk2dUIItem[];
		foreach(tk2dUIItem button in uiItems)
			button.OnClickUIItem += HandleButtonClick;
		
		//drinks
		tk2dUIItem drinkButton = drinkGlass[1].GetComponent<tk2dUIItem>();
		drinkButton.OnDown += GlassButtonDown;
		drinkButton.OnUp += GlassButtonUp;
		

	}
	void RemoveListeners() 
	{

		tk2dUIItem[] uiItems = FindObjectsOfType(typeof(tk2dUIItem)) as tk2dUIItem[];
		foreach(tk2dUIItem button in uiItems)
			button.OnClickUIItem -= HandleButtonClick;
		
		// Guarded because the glass may never have been found when the object is disabled.
		if(drinkGlass[1] != null)
		{
			tk2dUIItem drinkButton = drinkGlass[1].GetComponent<tk2dUIItem>();
			drinkButton.OnDown -= GlassButtonDown;
			drinkButton.OnUp -= GlassButtonUp;
		}
	}

	void Update()
	{
		// Both flags are cleared after use, so the round-over check fires once per pair.
		if (goobertDone && playerDone)
		{
			ShowRoundOver ();
			goobertDone = false;
			playerDone = false;
		}
		
		//handle idle hints
		if(Goobert.animator.currentSequence.name == "Default" && !goobertDone)
		{
			// The countdown only runs while Goobert is idle in Default and not yet done.
			hintDelay -= 1 * Time.deltaTime;
			
			if(hintDelay <= 0f)
			{
				// Random.Range with ints leaves out the top value, so this is a 1-in-4 chance of
				// the excited animation.
				if(Random.Range(0,4) == 0)
				{
					Goobert.AnimateExcited(false);
				}
				else
				{
					Goobert.animator.Play("Point Hint");
					SoundManager.instance.PlaySound("char_goobert_PointHint", "SFX", "Goobert", true, true, 0, 1, 1, true);

					// The next hint comes 3, 4 or 5 seconds later.
					hintDelay = Random.Range(3,6);
					
					// The lid has priority once it is ready; otherwise the board gets the hint
					// while nothing is held and no fruit is on it.
					if(lidReady && objectInHand == null)
						blenderLid.Wiggle();
					//look for a fruit on the table
					else if(objectInHand == null && !fruitOnBoard)
						CuttingBoardWiggle();
				}
			}
		}
		
		if(playerDrink)
		{
			// Adds about 0.03 of status per second of holding the glass.
			AddStatusComplete(Time.deltaTime * .03f);
		}
		
	}

	public static void UpdateAllColors()
	{
		// Each channel moves from white toward juiceColor by juiceSaturation; for example, juice r
		// 0.2 at saturation 0.5 gives 0.6.
		Color blenderColor = new Color();
		blenderColor.r = Mathf.Lerp(1, juiceColor.r, juiceSaturation);
		blenderColor.g = Mathf.Lerp(1, juiceColor.g, juiceSaturation);
		blenderColor.b = Mathf.Lerp(1, juiceColor.b, juiceSaturation);
		
		animator.tintColor = blenderColor;
		glassAnim[0].tintColor = blenderColor;
		glassAnim[1].tintColor = blenderColor;
		strawAnim.tintColor = blenderColor;
		
		//now make a lighter color for the liquid tops
		blenderColor.r = Mathf.Lerp(1, animator.tintColor.r, 0.8f);
		blenderColor.g = Mathf.Lerp(1, animator.tintColor.g, 0.8f);
		blenderColor.b = Mathf.Lerp(1, animator.tintColor.b, 0.8f);
		
		foreach(FateSprite topPiece in Blender.instance.liquidTops)
			topPiece.color = blenderColor;
		
		//now make or make it slightly lighter than the source color
		blenderColor.r = Mathf.Lerp(1, juiceColor.r, 0.3f);
		blenderColor.g = Mathf.Lerp(1, juiceColor.g, 0.3f);
		blenderColor.b = Mathf.Lerp(1, juiceColor.b, 0.3f);
		
		foreach(FateSprite bubble in Blender.instance.bubbles)
			bubble.color = blenderColor;
	}

	void HandleButtonClick(tk2dUIItem button) 
	{
		switch(button.name) 
		{
		case "RoundOver":
			ShowRoundOver();
			break;
		case "FillStatus":
			// Jumps progress to 95%, close to the end.
			gameComplete = 0.95f;
			statusBar.SetPercent(gameComplete, true);
			break;
		case "Replay":
			SaveGameProgress();
			// Reloads this scene by name to start a fresh round.
			Application.LoadLevel("GoobertGame");
			break;
		case "Home":
			SaveGameProgress();
			break;
		case "ColorButton":
			// Each channel is drawn on its own from 0 to 1; Goobert and the juice take the same
			// color.
			BlenderGame.juiceColor = new Color(Random.Range(0.0f,1.0f), Random.Range(0.0f,1.0f), Random.Range(0.0f,1.0f));
			Goobert.SetColor(BlenderGame.juiceColor);
			UpdateAllColors();
			break;
		case "ResetButton":
			Application.LoadLevel("GoobertGame");
			break;
		case "LidButton":
			ReadyBlenderLid();
			break;
		}
	}
	void GlassButtonDown() 
	{
		
		// Ignored while the straw is already sipping up, so repeated presses do not restart it.
		if(strawAnim.currentSequence.name != "SipUp")
		{
			// UserDrink only restarts when another sequence is playing; otherwise Resume continues
			// from where GlassButtonUp paused it.
			if(glassAnim[1].currentSequence.name != "UserDrink")
				glassAnim[1].Play("UserDrink");
			glassAnim[1].Resume();
			strawAnim.visible = true;
			strawAnim.Play ("SipUp");
			playerDrink = true;
			
			if(SoundManager.instance.isPlayingSound("sfx_player_drinks_01", "SFX", "Goobert"))
			{
				// Stops a fade still running on the last drinking sound before a new one starts.
				DOTween.Kill("FadeAudio",false);
				currAudio.Stop();
			}
			
			currAudio = SoundManager.instance.PlaySound("sfx_player_drinks_01", "SFX", "Goobert", false, true, 0, 1, 1, true);
		}
		
	}
	void GlassButtonUp() 
	{
		glassAnim[1].Pause();
		// Lets the straw finish its current cycle; the StrawStop trigger then pauses it.
		strawAnim.currentLoopType = FateLoopType.Once;
		playerDrink = false;
		
		Utilities_ZB.FadeAudio(currAudio, 0.5f, 0f, false);
	}



	void ResetFruit() 
	{
		FruitObject[] DraggedObjs = FindObjectsOfType(typeof(FruitObject)) as FruitObject[];
		foreach(FruitObject obj in DraggedObjs)
			obj.ResetSelf();
	}
	public static void ClearTableFruits()
	{
		FruitObject[] DraggedObjs = FindObjectsOfType(typeof(FruitObject)) as FruitObject[];
		foreach(FruitObject obj in DraggedObjs)
		{
			// Only fruit still on the table falls away and is frozen once offscreen.
			if(obj.onTable)
			{
				obj.EnablePhysics(true);
				obj.gameObject.AddComponent("FreezeOffscreen");
			}
		}
	}
	public static void ClearBlenderFruits()
	{
		FruitObject[] DraggedObjs = FindObjectsOfType(typeof(FruitObject)) as FruitObject[];
		foreach(FruitObject obj in DraggedObjs)
		{
			// Fruit with physics on is the fruit in the blender; it is hidden when BlendUp
			// completes.
			if(obj.physicsOn)
			{
				obj.gameObject.SetActive(false);
			}
		}
	}
	
	public static void ReadyCuttingBoard()
	{
		cuttingBoard.transform.DOLocalMove(boardStartPos, 0.5f);
		boardReady = true;
	}
	
	public static void ReadyBlenderLid()
	{
		// The board slides off for 0.5 s and the lid starts after a 0.5 s delay, so the two moves
		// happen one after the other.
		cuttingBoard.transform.DOLocalMove(offscreenPos, 0.5f);
		// The lid comes to rest 30 units right of and 1 unit nearer than the board's start.
		blenderLid.transform.DOLocalMove(boardStartPos + new Vector3(30, 0, -1), 0.5f).SetDelay(0.5f);
		lidReady = true;
		//make the lid ready for interactivity
		LidObject lid = blenderLid.GetComponent<LidObject>();
		lid.ResetSelf();
		lid.SetStartPosition(boardStartPos);

		Goobert.SetColor(Goobert.instance.defaultColor);
		Goobert.ThoughtCloudHide();
		// Emptying the recipe and showing the little blender thought marks the switch from
		// gathering fruit to blending.
		curRecipeList.Clear();
		GameObject go = Instantiate(instance.prefabs.Find("LittleBlender")) as GameObject;
		ThoughtObject thought = go.GetComponent<ThoughtObject>();
		Goobert.ThoughtCloudShow(thought);
		
		SoundManager.instance.PlayVoiceOver("Now Were Ready to Put The Cap_1_Crumbsters", "Goobert", 0, false, false);
	}
	
	public static void AnimationEventTriggered(FateAnimator callAnimator, FateSequenceData sequence, FateTriggerData trigger) 
	{
		// A trigger inside an animation raises the blend button at a fixed point in that
		// animation.
		if(trigger.name == "BlenderButton")
			BlendButton.RaiseButton();

		if(trigger.name == "Drink" && sequence.name == "GetDrink")
		{
			glassAnim[0].Play("Drink");
			SoundManager.instance.PlaySound("sfx_goobert_drinks_01", "SFX", "Goobert", true, true, 0, 1, 1, true);
		}

		// Holds the straw still when the player's glass is paused partway, that is, not playing
		// and not at its last frame.
		if((trigger.name == "StrawStop") && !glassAnim[1].IsPlaying() && (glassAnim[1].currentSequenceTime != glassAnim[1].currentSequence.duration))
		{
			callAnimator.Pause();
		}

	}
	/// <summary>
	/// Makes a copy so RandomListItem can remove picks without changing the master array.
	/// </summary>
	List<GameObject> NewListFromArray(GameObject[] masterArray)
	{
		List<GameObject> newList = new List<GameObject>();
		foreach(var item in masterArray)
		{
			newList.Add(item);
		}
		return newList;
	}
	GameObject RandomListItem(List<GameObject> objectList)
	{
		// The int range leaves out Count, so any index is valid; an empty list would throw.
		int index = Random.Range(0, objectList.Count);
		GameObject item = objectList[index];
		//now that we have grabbed the GO, remove it from the list
		objectList.RemoveAt(index);
		return item;
	}
	void NewRecipe()
	{
		//First thing is first: setup a random recipe
		GameObject go;
		GameObject newPos = null;
		FruitObject firstIngredient = null;
		// Each draw takes its placeholder out of this copy, so the five foods never share a spot.
		List<GameObject> foodPlaceholders = NewListFromArray(foodPlaceholdersMASTER);
		List<string> tempColorFoods = new List<string>(colorFoodsMASTER);
		List<string> tempFillerFoods = new List<string>(fillerFoodsMASTER);
		
		curRecipeList = new List<string>();
		curRecipeList.Add(Utilities_ZB.RandomListItem(tempColorFoods));
		curRecipeList.Add(Utilities_ZB.RandomListItem(tempFillerFoods));
		curRecipeList.Add(Utilities_ZB.RandomListItem(tempFillerFoods));
		
		for(int i = 0; i < 3; i++)
		{
			//choose a valid food item from the list. keep in mind that color foods go first
			//because we copied from the master list one at a time.
			print (curRecipeList[i]);
			go = Instantiate(prefabs.Find(curRecipeList[i])) as GameObject;
			go.name = curRecipeList[i];
			newPos = RandomListItem(foodPlaceholders);
			go.transform.position = newPos.transform.position;
			go.GetComponent<FruitObject>().onTable = true;
			print ("recipe food " + i + ": " +  go.name);
			// Set on the first pass, so the color food at index 0 is the one whose juiceColor is
			// used.
			if(firstIngredient == null)
				firstIngredient = go.GetComponent<FruitObject>();
		}
		
		//spawn two more incorrect fruits
		for(int j = 0; j < 2; j++)
		{
			string fruit = Utilities_ZB.RandomListItem(tempColorFoods); 
			go = Instantiate(prefabs.Find(fruit)) as GameObject;
			go.name = fruit;
			newPos = RandomListItem(foodPlaceholders);
			go.transform.position = newPos.transform.position;
			go.GetComponent<FruitObject>().onTable = true;
			print ("wrong food " + j + ": " +  go.name);

		}
		
		Goobert.AnimateExcited(true);
		
		juiceColor = firstIngredient.juiceColor;
		juiceSaturation = 0f;
		
	}

	public static void ShowRoundOver() 
	{
		// Reset before the guard, so it happens even on repeated calls.
		Goobert.idleDelay = 0;
		//make sure the round over screen only appears once
		if(instance.roundOver) 
			return;
		instance.roundOver = true;
		RoundOver thisRoundOver = ((GameObject)Instantiate(Resources.Load("RoundOver_Trophy"))).GetComponent<RoundOver>();
		// Placed at the camera's x and y, with z -150 so it sits in front of the scene.
		thisRoundOver.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -150.0f);
		
		if(instance.CanEarnTrophy()) 
		{
			
			thisRoundOver.ShowTrophy("Goobert", -130.0f, instance);
			// The trophy version is moved 100 units down.
			thisRoundOver.transform.Translate(new Vector3(0,-100,0));
		} 
		else 
		{
			thisRoundOver.Show("Goobert", -130.0f, instance);
		}
		instance.SaveGameProgress();
	}
}
