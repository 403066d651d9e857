/*
 * Drives one draggable food item through picking up, placing on a cutting board, preparing, and
 * dropping under the object named Blender. A press on the tk2d UI item starts a drag that follows
 * the mouse. On release, trigger-zone flags and shared BlenderGame state decide whether the item
 * tweens to the board, to the drop position, or back. Reaching the board plays a Place sequence
 * and configures GestureArea, and prepare steps run FateAnimator sequences until a prepared prefab
 * is swapped in. Dropped items get physics for five seconds and then freeze, while
 * BlenderGame.boardFruitCount, shared by all items, counts pieces still to drop.
 */
using UnityEngine;
using DG.Tweening;

public class FruitObject : MonoBehaviour {
	private tk2dUIItem uiItem;
	private PolygonCollider2D polygonCollider;
	private bool inHand;
	[HideInInspector]
	public bool soundPlayed;
	private Vector2 mousePosOffset;
	private Vector3 startPosition;
	private Quaternion startRotation;
	private Transform startParent;
	private Tweener fruitTween;
	private float fruitTweenSpeed = 0.25f;
	/// <summary>
	/// Seconds left before a dropped item's physics freezes; DropTweenComplete sets it to 5, and
	/// Update counts it down only while the item is not held.
	/// </summary>
	private float freezeDelay;
	/// <summary>
	/// Seconds of holding left before the place voice-over plays; GrabWithMouse sets it to 1, and
	/// Update zeroes it whenever the item is not held.
	/// </summary>
	private float placeVoDelay;
	private bool inDropZone;
	private bool inBoardZone;
	private bool isPlaced;
	
	private FateAnimator animator;
	
	public bool physicsOn {get; private set;}
	/// <summary>
	/// Numeric suffix of the next prepareSequence step; it starts at 1 and PlayPrepareAnimation
	/// advances it after each step that plays.
	/// </summary>
	public int prepareIndex = 1;
	
	public bool isPrepared;
	public bool autoPrepare;
	public bool isFalling;

	public Vector3 prepPosition = new Vector3(0f, 613f, -2f);
	public Vector3 dropPosition = new Vector3(0f, 1082f, -2f);
	public string prepareSequence = string.Empty;
	public string cleanupSequence = string.Empty;
	public GameObject cleanupObject;
	public GameObject peeledObject;
	public GameObject skinObject;
	public Color juiceColor;
	public Vector3[] particlePosition;
	public bool onTable;

	/// <summary>
	/// Restores the pose captured in Start and turns physics off; it uses uiItem and
	/// polygonCollider, so it must not run before Start has cached them.
	/// </summary>
	public void ResetSelf() {
		transform.localPosition = startPosition;
		transform.rotation = startRotation;
		transform.SetParent(startParent);
		uiItem.enabled = true;
		inDropZone = false;
		inBoardZone = false;
		isPlaced = false;
		isFalling = false;
		prepareIndex = 1;
		placeVoDelay = 0f;
		EnablePhysics(false);
	}
	
	void Awake()
    {
		onTable = false;
    }
	
	// Use this for initialization
	void Start () {
		polygonCollider = GetComponent<PolygonCollider2D>();
		animator = GetComponent<FateAnimator>();
		
		if(animator != null) {
			animator.AnimationCompleted += AnimationComplete;
		}
		
		uiItem = GetComponent<tk2dUIItem>();
		uiItem.OnDownUIItem += HandleOnDownUIItem;
		
		startPosition = transform.localPosition;
		startRotation = transform.rotation;
		startParent = transform.parent;
		
		ResetSelf();
	}

	void OnDisable() {
		if(uiItem != null) {
			uiItem.OnDownUIItem -= HandleOnDownUIItem;
		}

		if(animator != null) {
			animator.AnimationCompleted -= AnimationComplete;
		}
	}
	
	public void Unfreeze() {
		freezeDelay = 0f;
		GetComponent<Rigidbody2D>().isKinematic = false;
		GetComponent<PolygonCollider2D>().enabled = true;
	}
	
	/// <summary>
	/// Set at drop time; OnCollisionEnter2D uses it so splat sounds play only for items parented
	/// under it.
	/// </summary>
	GameObject blender;
	
	// Update is called once per frame
	void Update () {
		if(inHand) {
			// Adding the offset stored at grab time keeps the item from snapping its centre onto
			// the cursor; z is left unchanged.
			Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			transform.localPosition = new Vector3(mPos.x + mousePosOffset.x, mPos.y + mousePosOffset.y, transform.localPosition.z);

			// With placeVoDelay at 1, the place voice-over plays after about one second of
			// holding; an earlier release cancels it because the else branch zeroes the timer.
			if(placeVoDelay > 0f) {
				placeVoDelay -= Time.deltaTime;

				if(placeVoDelay <= 0f) {
					// Now place it on the board
					PlayPlaceVO();
				}
			}
			if(Input.GetMouseButtonUp(0)) {
				inHand = false;
				BlenderGame.objectInHand = null;
				
				// A prepared item goes in only when released inside the drop zone; every other
				// release tweens it back, and Goobert plays the wrong animation.
				if(isPrepared) {
					if(inDropZone) {
						MoveToDropPosition();
					}
					else {
						ReturnToStartPosition();
					}
				}
				else {
					bool isFood = Goobert.IsThoughtFood(this.gameObject);
					
					// The board takes an unprepared item only when no pieces are on it
					// (boardFruitCount 0) and the item is Goobert's thought food.
					if(inBoardZone && BlenderGame.boardFruitCount == 0 && isFood) {
						MoveToPrepPosition();
					}
					else {
						ReturnToStartPosition();
					}
				}
			}
		}
		else {
			placeVoDelay = 0f;

			// After a drop, freezeDelay is 5, so the item stays physical for about five seconds,
			// then becomes kinematic with its collider off; Unfreeze turns both back on.
			if(physicsOn && freezeDelay > 0f) {
				freezeDelay -= 1f * Time.deltaTime;
				
				if(freezeDelay <= 0f) {
					GetComponent<Rigidbody2D>().isKinematic = true;
					GetComponent<PolygonCollider2D>().enabled = false;
				}
			}
		}
	}
	
	private void DropTweenComplete() {
		Blender.AddFruit(this);
		// Decrementing before the checks below means the last remaining piece sees 0 and triggers
		// the cleanup sequence, the nod and, once the recipe list is empty, the lid.
		BlenderGame.boardFruitCount--;
		// This runs before the reparent below, so PlayEndAnimation targets the FateAnimator on the
		// item's current parent, which must have one.
		if(BlenderGame.boardFruitCount == 0 && cleanupSequence != string.Empty) PlayEndAnimation(cleanupSequence);
		if(cleanupObject != null) {
			Rigidbody2D cleanupRb = cleanupObject.GetComponent<Rigidbody2D>();
			cleanupRb.isKinematic = false;
			cleanupRb.gravityScale = 2f;
		}
		// Parenting under the object named Blender is what OnCollisionEnter2D checks for; z is
		// then set to 1.3 in the new local space.
		blender = GameObject.Find("Blender");
		transform.SetParent(blender.transform);

		Vector3 fruitPos = transform.localPosition;
		fruitPos.z = 1.3f;
		transform.localPosition = fruitPos;
		
		EnablePhysics(true);
		
		freezeDelay = 5f;

		isFalling = true;
		
		if(BlenderGame.boardFruitCount == 0) {
			BlenderGame.fruitOnBoard = false;
			print (BlenderGame.curRecipeList.Count);
			Goobert.AnimateNod();		
			
			if(BlenderGame.curRecipeList.Count == 0) {
				BlenderGame.ReadyBlenderLid();
			}
		}
	}
	
	void PlayEndAnimation(string sequencceName)
	{
		transform.parent.gameObject.GetComponent<FateAnimator>().Play(sequencceName);
	}
	
	private void PrepPositionTweenComplete() {
		
		// If playing Place throws, autoPrepare items are swapped for their prepared prefab right
		// away, and Grapes plays the drop voice-over directly.
		try {
			animator.Play("Place");
		}
		catch {
			print ("no place animation");
			if(autoPrepare) { 
				SwapPreparedFruit();
			}
			if(name.Contains("Grapes")) PlayDropVO();
		}
		
		isPlaced = true;
		uiItem.enabled = true;
		
		GestureArea.SetCurrentFruit(this);
		GestureArea.AnyDirection();
		GestureArea.showSwipeTrail = false;
				
		// Matches exact object names; any other name keeps the any-direction, no-trail gesture
		// setup applied just above.
		switch(name) {
			case "Banana":
				polygonCollider.enabled = false;
				break;
			case "Orange":
				GestureArea.AnyDirection();
				GestureArea.showSwipeTrail = true;
				break;
			case "Carrot":
			case "Pear":
			case "Avocado":
			case "Kiwi":
			case "Apple":
				GestureArea.VerticalOnly();
				GestureArea.showSwipeTrail = true;
				break;
		}
		PlayPrepVO();
	}

	private void MoveToDropPosition() {
		// The UI item stays disabled during the flight so the item cannot be grabbed mid-tween;
		// DropTweenComplete does the hand-off when it ends.
		fruitTween = transform.DOLocalMove(dropPosition, fruitTweenSpeed);
		fruitTween.OnComplete(DropTweenComplete);
		uiItem.enabled = false;
		BlenderGame.hintDelay = 3f;
		
		SoundManager.instance.PlaySound("sfx_fruit_toss_0" + Random.Range(1,3), "SFX", "Goobert");
		BlenderGame.instance.AddStatusComplete(0.01f);
	}

	public void InvokeGoobertNod() {
		Goobert.AnimateNod();
	}

	private void MoveToPrepPosition() {
		fruitTween = transform.DOLocalMove(prepPosition, fruitTweenSpeed);
		fruitTween.OnComplete(PrepPositionTweenComplete);
		uiItem.enabled = false;
		BlenderGame.fruitOnBoard = true;
		
		SoundManager.instance.PlaySound("Dull thud", "SFX", "Goobert", true, false, fruitTweenSpeed);
		// Invoke finds the method by name, so renaming InvokeGoobertNod silently breaks this
		// delayed nod.
		Invoke ("InvokeGoobertNod", 0.25f);
	}
	
	private void ReturnToStartPosition() {
		// No completion handler is attached and the UI item stays enabled, so the item can be
		// grabbed again straight away.
		fruitTween = transform.DOLocalMove(startPosition, fruitTweenSpeed);
		Goobert.AnimateWrong();
	}
	
	private void OnCollisionEnter2D(Collision2D collision) {
		if(blender != null && transform.parent == blender.transform) {	
			if(isFalling) {
				// Volume scales with impact speed: a relative speed of 450 gives 0.45, and speeds
				// up to 100 (volume 0.1) play nothing. Only the first contact after a drop can
				// play, since any contact clears isFalling.
				float vol =  Mathf.Clamp01(collision.relativeVelocity.magnitude / 1000f);
				if(vol > 0.1f) {
					// Do NOT wait for this thing to play. We should be able to spam it.
					AudioSource aud = SoundManager.instance.PlaySound("food_in_blender_dropsplat_0" + Random.Range(1,3), "SFX", "Goobert");
					aud.volume = vol;
					print("VOL: " + vol);
				}
			}
			
			isFalling = false;
		}
	}
	
	private void OnTriggerStay2D(Collider2D collider) {
		// Zone flags are set only while the item is held, but leaving a zone clears its flag at
		// any time.
		if(inHand) {
			if(collider.name == "DropZone") {
				inDropZone = true;
			}
			if(collider.name == "CuttingBoard") {
				inBoardZone = true;
			}
		}
	}
	
	private void OnTriggerExit2D(Collider2D collider) {
		if(collider.name == "DropZone") {
			inDropZone = false;
		}
		if(collider.name == "CuttingBoard") {
			inBoardZone = false;
		}
	}
	
	private void GrabWithMouse() {
		Vector3 fruitPos = transform.localPosition;
		Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		mousePosOffset = new Vector2(fruitPos.x - mPos.x, fruitPos.y - mPos.y);
		inHand = true;
		BlenderGame.objectInHand = this.gameObject;
		BlenderGame.cuttingBoard.Return();
		
		Utilities_ZB.SetZLocal(this.gameObject, -3f);

		// Only the thought food that is still unprepared arms the one-second place voice-over.
		if(Goobert.IsThoughtFood(this.gameObject) && isPrepared == false) {
			placeVoDelay = 1f;
		}
	}
	
	private void HandleOnDownUIItem(tk2dUIItem item) {
		// Presses are ignored while a sequence runs, so it cannot be interrupted.
		if(animator != null) {
			if(animator.IsPlaying()) {
				return;
			}
		}
		if(isPrepared && !inHand) {
			isPlaced = false;			
			
			// When a prepared item has a peeled version, the drag passes to it: the skin is
			// detached and shown, this item's children and collider are hidden, and the peeled
			// object is grabbed at once. Returning skips the grab below.
			if(skinObject != null) {
				skinObject.SetActive(true);
				skinObject.transform.SetParent(null);
			}
			if(peeledObject != null) {
				foreach(Transform child in transform) {
					child.gameObject.SetActive(false);
				}
				peeledObject.SetActive(true);
				peeledObject.GetComponent<FruitObject>().GrabWithMouse();
				
				PolygonCollider2D myCollider = GetComponent<PolygonCollider2D>();
				if(myCollider != null) {
					myCollider.enabled = false;
				}
				
				inHand = false;
				return;
			}
		}
		
		if(!isPlaced) {
			// Taking the current position as the return point sends a rejected release back to
			// where the item was picked up, not to where the scene started it.
			startPosition = transform.localPosition;
			GrabWithMouse();
		}
		else if(isPlaced && !isPrepared) {
			// A placed but unprepared item replays Place instead of being grabbed.
			try {
				animator.Play("Place");
			}
			catch {
				print("no place animation");
			}
		}
	}
	
	public void PlayPrepareAnimation() {
		// autoPrepare items run no gesture steps; they are swapped when any of their sequences
		// completes or when Place cannot be played.
		if(autoPrepare) {
			return;
		}
		
		// A single Prepare sequence is tried first; if it throws, the numbered prepareSequence
		// plays instead, so prepareIndex 1 plays prepareSequence + "1" and advances the index to
		// 2.
		try {
			animator.Play("Prepare");
		}
		catch {
			if(prepareSequence != string.Empty) {
				try {
					animator.Play(prepareSequence + prepareIndex);
				
					prepareIndex++;
				}
				catch { }
			}
			else {
				print ("no prepare animation");
			}
		}
		GetComponent<PolygonCollider2D>().enabled = false;
		
		// prepareIndex is already advanced here, so after step 2 it is 3 and particlePosition[0]
		// is used; step 3 uses [1], and so on.
		if(name == "Carrot" && prepareIndex > 2) {
			GameObject particle = transform.Find("CarrotBits").gameObject;
			if(particle != null) {
				ParticleSystem part = particle.GetComponent<ParticleSystem>();
				
				particle.transform.localPosition = particlePosition[prepareIndex-3];
				
				part.Play();
			}
		}
		
		// The trail stays on for Orange until prepareIndex exceeds 6 and for Carrot until it
		// exceeds 4; Kiwi, Pear, Avocado and Apple turn it off after one step.
		if(GestureArea.showSwipeTrail) {
			switch(name) {
				case "Orange":
					SoundManager.instance.PlaySound("sfx_slice_01", "SFX", "All");
					if(prepareIndex > 6) {
						GestureArea.showSwipeTrail = false;
					}
					break;
				case "Kiwi":
				case "Pear":
				case "Avocado":
					SoundManager.instance.PlaySound("sfx_chop_fruit_01", "SFX", "Goobert");
					GestureArea.showSwipeTrail = false;
					break;
				case "Apple":
					SoundManager.instance.PlaySound("sfx_chop_fruit_01", "SFX", "Goobert");
					GestureArea.showSwipeTrail = false;
					break;
				case "Carrot":
					SoundManager.instance.PlaySound("sfx_chop_fruit_01", "SFX", "Goobert");
					if(prepareIndex > 4) {
						GestureArea.showSwipeTrail = false;
					}
					break;
			}
		}
	}
	
	private void SwapPreparedFruit() {
		// Loads the prepared prefab named after this item, so Apple loads Apple_Prepared.
		GameObject prepareInstance = Instantiate(BlenderGame.instance.prefabs.Find(name + "_Prepared")) as GameObject;
		
		foreach (Transform child in prepareInstance.transform) {
			// Each direct child with its own FruitObject is a piece that must be dropped
			// separately, so it adds one to boardFruitCount.
			if(child.gameObject.GetComponent<FruitObject>() != null) BlenderGame.boardFruitCount++;
		}
		
		if(BlenderGame.boardFruitCount > 0) {
			print ("Prepared child fruits: " + BlenderGame.boardFruitCount);
			
			// The prepared instance stops once it falls below world y -1200.
			prepareInstance.AddComponent("FreezeOffscreen");
		}
		else {
			// With no child pieces, the prefab itself is the one piece to drop, and its return
			// point becomes this item's spot on the board.
			BlenderGame.boardFruitCount = 1;
			prepareInstance.GetComponent<FruitObject>().startPosition = transform.localPosition;
		}
		
		prepareInstance.transform.localPosition = gameObject.transform.localPosition;
		// Deactivating the original also runs OnDisable, which removes its event handlers.
		gameObject.SetActive(false);
		
		PlayDropVO();
	}
	
	// When hes done
	private void AnimationComplete(FateAnimator callAnimator, FateSequenceData sequence) {
		// For autoPrepare items any completed sequence triggers the swap; for other items only
		// Prepare does.
		if(autoPrepare || sequence.name == "Prepare") {
			SwapPreparedFruit();
			return;
		}
		else if(prepareSequence != string.Empty && sequence.name.Contains(prepareSequence)) {
			try {
				// Sets the step named with the index PlayPrepareAnimation already advanced; if
				// that throws, preparation counts as finished and the prepared prefab is swapped
				// in.
				animator.SetSequence(prepareSequence + prepareIndex, 0f, true, FateLoopType.Once);
			}
			catch {
				print ("Done preparing.");
				SwapPreparedFruit();
			}
		}
	}

	public void EnablePhysics(bool enabled = true) {
		// With physics off, the collider is a trigger, so the drop-zone and board triggers still
		// fire while the item is dragged. Turning physics on also ends the hold and disables any
		// circle collider.
		this.rigidbody2D.isKinematic = !enabled;
		this.rigidbody2D.gravityScale = enabled ? 1 : 0;
		polygonCollider.isTrigger = !enabled;
		physicsOn = enabled;
		
		if(enabled) {
			inHand = false;
			CircleCollider2D circleCollider = GetComponent<CircleCollider2D>();
			if(circleCollider) {
				circleCollider.enabled = false;
			}
		}
	}
	
	public void PlayGrabVO(float delay = 0) {
		// Picks the clip from the first listed substring that the name contains; a name that
		// matches none plays nothing.
		if(name.Contains("Apple")) SoundManager.instance.PlayVoiceOver("Grab The Apple_2_Crumbsters", "Goobert", delay);
		else if(name.Contains("Avocado")) SoundManager.instance.PlayVoiceOver("Grab The Avocado_1_Crumbsters", "Goobert", delay);
		else if(name.Contains("Banana")) SoundManager.instance.PlayVoiceOver("Grab The Banana_2_Crumbsters", "Goobert", delay);
		else if(name.Contains("Blueberries")) SoundManager.instance.PlayVoiceOver("Grab The Blueberries_1_Crumbsters", "Goobert", delay);
		else if(name.Contains("Carrot")) SoundManager.instance.PlayVoiceOver("Grab The Carrot_1_Crumbsters", "Goobert", delay);
		else if(name.Contains("Grapes")) SoundManager.instance.PlayVoiceOver("Grab The Grapes_2_Crumbsters", "Goobert", delay);
		else if(name.Contains("Kiwi")) SoundManager.instance.PlayVoiceOver("Grab The Kiwi_1_Crumbsters", "Goobert", delay);
		else if(name.Contains("Orange")) SoundManager.instance.PlayVoiceOver("Grab The Orange_2_Crumbsters", "Goobert", delay);
		else if(name.Contains("Pear")) SoundManager.instance.PlayVoiceOver("Grab The Pear_1_Crumbsters", "Goobert", delay);
		else if(name.Contains("Strawberries")) SoundManager.instance.PlayVoiceOver("Grab The Strawberries_3_Crumbsters", "Goobert", delay);
	}
	
	public void PlayPlaceVO(float delay = 0) {
		SoundManager.instance.PlayVoiceOver("Now Put It On_2_Crumbsters", "Goobert", delay);
	}

	public void PlayPrepVO(float delay = 0)
	{
		// A name outside both lists plays nothing.
		if(name.Contains("Apple") || name.Contains("Avocado") || name.Contains("Carrot") || name.Contains("Kiwi") || name.Contains("Pear")) {
			SoundManager.instance.PlayVoiceOver("Now Slice It Up_2_Crumbsters", "Goobert", delay);
		}
		else if(name.Contains("Banana") || name.Contains("Orange")) {
			SoundManager.instance.PlayVoiceOver("Now Peel It_1_Crumbters", "Goobert", delay);
		}
	}
	
	public void PlayDropVO(float delay = 0) {
		// All three branches play the same clip; a name outside every list plays nothing.
		if(name.Contains("Apple") || name.Contains("Avocado") || name.Contains("Carrot") || name.Contains("Kiwi") || name.Contains("Pear")) {
			SoundManager.instance.PlayVoiceOver("Now Drop It In The_2_Crumbsters", "Goobert", delay);
		}
		else if(name.Contains("Banana") || name.Contains("Orange")) {
			SoundManager.instance.PlayVoiceOver("Now Drop It In The_2_Crumbsters", "Goobert", delay);
		}
		else if(name.Contains("Blueberries") || name.Contains("Grapes") || name.Contains("Strawberries")) {
			SoundManager.instance.PlayVoiceOver("Now Drop It In The_2_Crumbsters", "Goobert", delay);
		}
	}
}
