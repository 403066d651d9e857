/*
 * Drives the Goobert character: idle fidgets, reaction animations with sounds, the thought cloud
 * that shows the next recipe food, and the sequence after blending. Almost everything is static so
 * other scripts call it directly. AnimationComplete works as a state machine in which each
 * finished sequence starts the next. It leads from Blend through Dizzy, the return jump, the
 * glasses sliding in, pouring, draining and drinking, up to BlenderGame's done flags. In the
 * thought cloud, children whose names contain "Cloud" are the bubble parts, and any other child is
 * the food on display.
 */
using UnityEngine;
using DG.Tweening;

public class Goobert : MonoBehaviour
{
	public static FateAnimator animator;
	public static GameObject thoughtCloud;
	/// <summary>
	/// Seconds until the next idle animation; zero or below means idling is off. idleIndex picks
	/// LookLeft when it is 0 and Scratch otherwise.
	/// </summary>
	public static float idleDelay = 0f;
	public static int idleIndex = 0;
	/// <summary>
	/// Set by AnimateExcited and read when Excited completes, to decide whether to show the next
	/// recipe food.
	/// </summary>
	static bool nextFoodShow = false;
	
	/// <summary>
	/// Each cloud child grows over 0.25 s, starting 0.125 s after the child before it.
	/// </summary>
	static float thoughtCloudSpeed = 0.25f;
	static float thoughtCloudDelay = 0.125f;
	
	public static Goobert instance { get; private set; }
	
	public Color defaultColor;
	
	
	void Awake()
	{
		instance = this;
		animator = GetComponent<FateAnimator>();
	}
	
	void OnDisable()
	{
		animator.AnimationEventTriggered -= BlenderGame.AnimationEventTriggered;
		animator.AnimationCompleted -= AnimationComplete;
	}
	
	void Start()
	{
		animator.AnimationCompleted += AnimationComplete;
		animator.AnimationEventTriggered += BlenderGame.AnimationEventTriggered;
		animator.tint = true;
		animator.tintColor = defaultColor;
		// GameObject.Find returns only active objects, so ThoughtCloud must be active in the scene
		// at start; it is hidden right after.
		thoughtCloud = GameObject.Find("ThoughtCloud");
		thoughtCloud.SetActive(false);
		
		idleDelay = 0f;
		idleIndex = 0;
	}
	
	void Update()
	{
		if (idleDelay > 0f) {
			idleDelay -= Time.deltaTime;
			// When the countdown reaches zero, one idle animation plays. The next is scheduled 3–5
			// s later with a new choice, and the int form of Random.Range excludes its max, so it
			// yields 0 or 1. Sounds are skipped once the round is over.
			if (idleDelay <= 0f) {
				if (idleIndex == 0) {
					animator.Play("LookLeft");
					if (!BlenderGame.instance.roundOver) SoundManager.instance.PlaySound("char_goobert_LookLeft", "SFX", "Goobert");
				} else {
					animator.Play("Scratch");
					if (!BlenderGame.instance.roundOver) SoundManager.instance.PlaySound("char_goobert_Scratch", "SFX", "Goobert", true, false, 0.25f);
				}
				
				idleIndex = Random.Range(0, 2);
				idleDelay = Random.Range(3f, 5f);
			}
		}
	}
	
	public static void SetColor( Color theColor )
	{
		// DOTween.To with getter and setter lambdas blends the animator's tintColor toward the
		// target over one second.
		DOTween.To(() => { return animator.tintColor; }, x => { animator.tintColor = x; }, theColor, 1f);
	}
	
	public static void AnimateExcited( bool forNextFood = true )
	{
		if (animator != null) {
			animator.Play("Excited");
		}
		SoundManager.instance.PlaySound("char_goobert_Excited", "SFX", "Goobert");
		nextFoodShow = forNextFood;
	}
	
	public static void AnimateNod()
	{
		animator.Play("Nod");
		SoundManager.instance.PlaySound("char_goobert_Nod", "SFX", "Goobert");
		ThoughtCloudHide();
	}
	
	public static void AnimateWrong()
	{
		animator.Play("WrongSelect");
		SoundManager.instance.PlaySound("char_goobert_WrongSelect", "SFX", "Goobert");
	}
	
	public static void AnimateJump()
	{
		// Goobert moves to z -5 and the camera rises 200 units over 1 s. The ReturnJump branch of
		// AnimationComplete restores z -1 and camera y 0.
		instance.gameObject.SetZLocal(-5f);
		animator.Play("Blender Jump");
		
		SoundManager.instance.PlaySound("char_goobert_BlenderJump", "SFX", "Goobert");
		Camera.main.transform.DOLocalMoveY(200f, 1f);
	}
	
	/// <summary>
	/// Called by name through Invoke from the Pour branch, so renaming it breaks that call.
	/// </summary>
	void AnimateGetDrink()
	{
		animator.Play("GetDrink");
		SoundManager.instance.PlaySound("char_goobert_GetDrink", "SFX", "Goobert");
	}
	
	/// <summary>
	/// Handles finished sequences in two separate if-chains, so one completion can match a branch
	/// in each. The first chain covers Goobert's reactions and the blend, return and pour steps;
	/// the second covers the drain, the burp, the walk back, and the straw and glass drinking
	/// steps. Branches that test callAnimator identify the sender by its current sequence or its
	/// object name.
	/// </summary>
	public static void AnimationComplete( FateAnimator callAnimator, FateSequenceData sequence )
	{
		if (sequence.name == "Excited") {
			if (nextFoodShow) {
				NextThoughtCloudFood();
				nextFoodShow = false;
			}
			animator.SetSequence("Default");
		} else if (sequence.name == "Nod") {
			// After a nod, a food still on the board switches the cloud to that food's prepared
			// look. Otherwise the next recipe food is shown if any names remain. hintDelay is then
			// set to 2.
			if (BlenderGame.fruitOnBoard) {
				PrepareThoughtCloudFood();
			} else {
				if (BlenderGame.curRecipeList.Count > 0) {
					NextThoughtCloudFood();
				}
			}
			animator.SetSequence("Default");
			BlenderGame.hintDelay = 2f;
		} else if (sequence.name == "Point Hint" || sequence.name == "WrongSelect") {
			animator.SetSequence("Default");
		} else if (sequence.name == "Blend") {
			animator.Play("Dizzy");
			SoundManager.instance.PlaySound("char_goobert_Dizzy", "SFX", "Goobert");
		} else if (callAnimator.currentSequence.name == "Dizzy" && BlendButton.animator.currentSequence.name == "Lower") {
			animator.Play("ReturnJump");
			SoundManager.instance.PlaySound("char_goobert_ReturnJump", "SFX", "Goobert");
			Camera.main.transform.DOLocalMoveY(0f, 1f);
		} else if (callAnimator.currentSequence.name == "ReturnJump") {
			instance.gameObject.SetZLocal(-1f);
			// Both glasses, indices 0 and 1, are shown and slide in. The SlideIn completion on
			// Glass_Left then starts the pour.
			for (int i = 0; i < 2; i++) {
				BlenderGame.drinkGlass[i].SetActive(true);
				FateAnimator glassAnim = BlenderGame.drinkGlass[i].GetComponent<FateAnimator>();
				glassAnim.visible = true;
				glassAnim.Play("SlideIn");
			}
			
			SoundManager.instance.PlaySound("sfx_glass_clink_01", "SFX", "Goobert", true, false, 0.4f);
		} else if (callAnimator.currentSequence.name == "SlideIn" && callAnimator.gameObject.name == "Glass_Left") {
			BlenderGame.animator.Play("Pour");
			// A timeScale of 0.5 plays the pour at half speed.
			BlenderGame.animator.timeScale = 0.5f;
			
			SoundManager.instance.PlaySound("goobert_straw_extend01", "SFX", "Goobert");
			SoundManager.instance.PlaySound("sfx_cup_fill_01", "SFX", "Goobert", true, false, 1f);
		} else if (callAnimator.currentSequence.name == "Pour") {
			for (int i = 0; i < 2; i++) {
				FateAnimator glassAnim = BlenderGame.drinkGlass[i].GetComponent<FateAnimator>();
				glassAnim.Play("Fill");
				glassAnim.timeScale = 0.5f;
			}
			// GetDrink starts 2 seconds later while the blender drains, and the glasses fill at
			// half speed.
			instance.Invoke("AnimateGetDrink", 2f);
			BlenderGame.animator.Play("Drain");
			BlenderGame.animator.timeScale = 0.5f;
			SoundManager.instance.PlayVoiceOver("Touch The Glass To_3_Crumbsters", "Goobert");
		}
		if (sequence.name == "Drain") {
			BlenderGame.animator.Play("PourEnd");
			// When Drain finishes, the arms mask is shown again and the right glass's collider is
			// enabled, so the player can touch that glass.
			BlenderGame.armsMask.renderer.enabled = true;
			BlenderGame.drinkGlass[1].GetComponent<PolygonCollider2D>().enabled = true;
			SoundManager.instance.PlaySound("goobert_straw_retract02", "SFX", "Goobert", true, false, 0.25f);
		} else if (sequence.name == "GetDrink") {
			animator.Play("Burp");
			SoundManager.instance.PlaySound("sfx_goobert_burp_01", "SFX", "Goobert");
			SoundManager.instance.PlaySound("char_goobert_Burp", "SFX", "Goobert");
		} else if (sequence.name == "Burp") {
			// Burp ends Goobert's part and restarts the idle fidgets 1 s later.
			BlenderGame.goobertDone = true;
			print("Goobert Done");
			idleDelay = 1f;
		} else if (sequence.name == "WalkBack") {
			BlenderGame.goobertDone = true;
			print("Goobert Done");
		} else if (sequence.name == "SipUp") {
			// SipUp goes on into a looping DrinkLoop while playerDrink is set; otherwise the straw
			// sips down once.
			if (BlenderGame.playerDrink) {
				BlenderGame.strawAnim.Play("DrinkLoop");
				BlenderGame.strawAnim.currentLoopType = FateLoopType.Loop;
			} else {
				BlenderGame.strawAnim.Play("SipDown");
				BlenderGame.strawAnim.currentLoopType = FateLoopType.Once;
			}
		} else if (sequence.name == "DrinkLoop") {
			BlenderGame.strawAnim.Play("SipDown");
		} else if (sequence.name == "SipDown" && !BlenderGame.drinkGlass[1].GetComponent<PolygonCollider2D>().enabled) {
			print ("Player Done");
			BlenderGame.playerDone = true;
		} else if (sequence.name == "UserDrink" && callAnimator.gameObject.name == "Glass_Right") {
			BlenderGame.strawAnim.Play("SipDown");
			BlenderGame.drinkGlass[1].GetComponent<PolygonCollider2D>().enabled = false;
		}
	}
	
	/// <summary>
	/// Clears the old food, shows the cloud, and pops each child up from zero scale with OutBack
	/// easing, staggered: with three children the delays are 0, 0.125 and 0.25 s. A passed food is
	/// reparented into the cloud at its cloudPosition offset by -2 in z, and pops in after 0.375 s.
	/// Destroy takes effect at the end of the frame, so foods removed by the clear are still
	/// enumerated by this loop.
	/// </summary>
	public static void ThoughtCloudShow( ThoughtObject thoughtObj = null )
	{
		ThoughtCloudClear();
		
		thoughtCloud.SetActive(true);
		float delay = 0f;
		foreach (Transform child in thoughtCloud.transform) {
			DOTween.Kill(child.transform);
			child.transform.localScale = Vector3.zero;
			child.transform.DOScale(Vector3.one, thoughtCloudSpeed).SetEase(Ease.OutBack).SetDelay(delay);
			delay += thoughtCloudDelay;
		}
		
		if (thoughtObj != null) {
			DOTween.Kill(thoughtObj.transform);
			thoughtObj.transform.SetParent(thoughtCloud.transform);
			thoughtObj.transform.localPosition = thoughtObj.cloudPosition + new Vector3(0f, 0f, -2f);
			
			thoughtObj.transform.localScale = Vector3.zero;
			thoughtObj.transform.DOScale(new Vector3(thoughtObj.cloudScale, thoughtObj.cloudScale, 1f), thoughtCloudSpeed).SetEase(Ease.OutBack).SetDelay(thoughtCloudDelay * 3);
		}
	}
	
	/// <summary>
	/// Shrinks every child to zero with InBack easing. Only the parts named with Cloud get the
	/// stagger; other children shrink at once. The cloud object itself stays active.
	/// </summary>
	public static void ThoughtCloudHide()
	{	
		float delay = 0f;
		foreach (Transform child in thoughtCloud.transform) {
			DOTween.Kill(child.transform);
			Tweener spawnTween = child.transform.DOScale(Vector3.zero, thoughtCloudSpeed).SetEase(Ease.InBack);
			if (child.name.Contains("Cloud")) spawnTween.SetDelay(delay);
			delay += thoughtCloudDelay;
		}
	}
	
	/// <summary>
	/// Destroys each child whose name lacks "Cloud", which removes the food and keeps the bubble
	/// parts.
	/// </summary>
	public static void ThoughtCloudClear()
	{	
		foreach (Transform child in thoughtCloud.transform) {
			if (!child.name.Contains("Cloud")) Destroy(child.gameObject);
		}
	}
	
	/// <summary>
	/// Expects curRecipeList to be non-empty. It shows the first name there and removes it at the
	/// end, so each call moves one step through the recipe. The copy is renamed to the plain recipe
	/// name, which drops Unity's "(Clone)" suffix, so the name checks in IsThoughtFood and
	/// PrepareThoughtCloudFood match. Its collider is disabled so it can't be picked out of the
	/// cloud.
	/// </summary>
	public static void NextThoughtCloudFood()
	{
		string foodName = BlenderGame.curRecipeList[0];
		print("next food: " + foodName);
		ThoughtCloudShow();
		
		GameObject nextFood = Instantiate(BlenderGame.instance.prefabs.Find(foodName)) as GameObject;
		nextFood.transform.SetParent(thoughtCloud.transform);
		ThoughtObject nextFoodObj = nextFood.GetComponent<ThoughtObject>();
		nextFood.transform.localPosition = nextFoodObj.cloudPosition + new Vector3(0f, 0f, -2f);
		
		nextFood.GetComponent<FruitObject>().PlayGrabVO();
		nextFood.transform.localScale = Vector3.zero;
		nextFood.transform.DOScale(new Vector3(nextFoodObj.cloudScale, nextFoodObj.cloudScale, 1f), thoughtCloudSpeed).SetEase(Ease.OutBack).SetDelay(thoughtCloudDelay * 3);
		nextFood.name = foodName;
		nextFood.GetComponent<PolygonCollider2D>().enabled = false;
		SetColor(nextFood.GetComponent<FruitObject>().juiceColor);
		
		BlenderGame.curRecipeList.RemoveAt(0);
	}
	
	/// <summary>
	/// Swaps the food in the cloud for the prefab named with "_Prepared" added, so Carrot becomes
	/// Carrot_Prepared. It logs and returns if the cloud holds no food or no such prefab exists. If
	/// several non-Cloud children are present, the last one is used.
	/// </summary>
	public static void PrepareThoughtCloudFood()
	{
		GameObject inCloud = null;
		foreach (Transform child in thoughtCloud.transform) {
			if (!child.name.Contains("Cloud")) {
				inCloud = child.gameObject;
			}
		}
		if (inCloud == null) {
			print("no food in thought cloud!");
			return;
		}
		
		GameObject nextFood = BlenderGame.instance.prefabs.Find(inCloud.name + "_Prepared");
		if (nextFood == null) {
			print ("no prepared food version!");
			return;
		}
		nextFood = Instantiate(nextFood) as GameObject;
		// Strips the fruit, UI, physics and collider components so the copy is only for display.
		foreach (FruitObject fruit in nextFood.GetComponentsInChildren<FruitObject>(true)) {
			Destroy(fruit);
		}
		foreach (tk2dUIItem tk2d in nextFood.GetComponentsInChildren<tk2dUIItem>(true)) {
			Destroy(tk2d);
		}
		foreach(Rigidbody2D body in nextFood.GetComponentsInChildren<Rigidbody2D>(true)) {
			Destroy(body);
		}
		foreach(Collider2D collide in nextFood.GetComponentsInChildren<Collider2D>(true)) {
			Destroy(collide);
		}
		
		ThoughtCloudShow();
		
		// The copy takes the original's base name so later name checks treat it as the same food;
		// the original is removed by the clear inside ThoughtCloudShow.
		string foodName = inCloud.name;
		inCloud = nextFood;
		inCloud.transform.SetParent(thoughtCloud.transform);
		ThoughtObject nextFoodObj = inCloud.GetComponent<ThoughtObject>();
		inCloud.transform.localPosition = nextFoodObj.cloudPosition + new Vector3(0f, 0f, -2f);
		
		inCloud.transform.localScale = Vector3.zero;
		inCloud.transform.DOScale(new Vector3(nextFoodObj.cloudScale, nextFoodObj.cloudScale, 1f), thoughtCloudSpeed).SetEase(Ease.OutBack).SetDelay(thoughtCloudDelay * 3);
		inCloud.name = foodName;
		
		// Colliders are also disabled because the Destroy calls above take effect only at the end
		// of the frame. Only the root and its direct children are covered here.
		PolygonCollider2D collider = inCloud.GetComponent<PolygonCollider2D>();
		if (collider != null) collider.enabled = false;
		foreach (Transform child in inCloud.transform) {
			collider = child.gameObject.GetComponent<PolygonCollider2D>();
			if (collider != null) collider.enabled = false;
		}
	}
	
	/// <summary>
	/// Compares names against every cloud child, bubble parts included, so a match needs the food's
	/// name to equal the recipe name exactly.
	/// </summary>
	public static bool IsThoughtFood( GameObject food )
	{
		foreach (Transform child in thoughtCloud.transform) {
			if (child.gameObject.name == food.name) {
				return true;
			}
		}
		return false;
	}
}
