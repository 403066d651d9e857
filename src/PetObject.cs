/*
 * A pickable item: a tk2d press takes it in hand, Update moves it with the pointer at its grab
 * offset, limited by an optional QuickBounds, and lifting the left button calls Release. Press and
 * release switch the matching Pet state, chosen by name or by a DogToy or CatToy component, while
 * PetGame.itemInHand holds the item. After TweenDogToy, dragging stretches the dog toy instead of
 * moving it.
 */
using UnityEngine;
using DG.Tweening;

public class PetObject : MonoBehaviour {
	/// <summary>
	/// Pointer travel between two frames, in world units, that MouseDidDragMinimum must beat.
	/// </summary>
	const float kDragMinimum = 5f;

	[HideInInspector]
	public bool inHand;
	[HideInInspector]
	public bool inPetMouth;
	[HideInInspector]
	public bool didDrag;
	[HideInInspector]
	public QuickBounds quickBounds;

	private tk2dUIItem uiItem;
	private DogToy dogToy;
	private CatToy catToy;
	private Vector2 mousePosOffset;
	private Vector2 mousePrevPos;
	private float dragDistance;

	void Awake() {
		dogToy = GetComponent<DogToy>();
		catToy = GetComponentInChildren<CatToy>();
	}

	void OnEnable() {
		uiItem = GetComponent<tk2dUIItem>();
		uiItem.OnDownUIItem += HandleOnDownUIItem;
	}

	void OnDisable() {
		uiItem.OnDownUIItem -= HandleOnDownUIItem;
	}

	void Start() {
		// What the pet plays with, and where the smoke puff goes
		if(catToy != null) {
			// A child CatToy wins; otherwise a DogToy or the name Stick makes this object the
			// active one.
			Pet.activeObj = catToy.gameObject;
		}
		else if(dogToy != null || name == "Stick") {
			Pet.activeObj = gameObject;
		}
	}

	void OnDestroy() {
		// The pet took the toy away
		if(inHand) {
			Pet.DogToyPlay(false);
		}
	}

	void HandleOnDownUIItem(tk2dUIItem item) {
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Keeping the offset stops a jump to the pointer: an item at (3,2) grabbed at (2.5,1.5)
		// keeps offset (0.5,0.5).
		mousePosOffset = (Vector2)transform.position - mousePos;
		mousePrevPos = mousePos;
		inHand = true;
		didDrag = false;
		PetGame.itemInHand = this;

		if(rigidbody2D != null) {
			// Kinematic while held so physics leaves it alone; Release turns that off again.
			rigidbody2D.isKinematic = true;
			rigidbody2D.velocity = Vector2.zero;
			rigidbody2D.angularVelocity = 0;
		}

		// First match wins, so a name containing Brush beats any toy component.
		if(name.Contains("Brush")) {
			Pet.ReadyForBrush(true);
		}
		else if(name.Contains("Treat")) {
			Pet.ReadyForTreat(true);
		}
		else if(dogToy != null) {
			Pet.DogToyPlay(true);
		}
		else if(catToy != null) {
			Pet.handleObj = gameObject;
			Pet.CatToyPlay(true);
		}
		else if(name == "Stick") {
			Pet.carrotStickReady = true;
		}
	}

	void Update() {
		if(inHand) {
			Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			dragDistance = Vector2.Distance(mousePrevPos, mousePos);
			mousePrevPos = mousePos;

			// In the mouth the item stays put and stretch runs from 1 to 2: a pointer target 0.5
			// from the toy with middlePixelWidth 1 gives 1.5.
			if(inPetMouth) {
				// Tug of war
				dogToy.stretch = 1 + Mathf.Clamp01(Mathf.Abs(mousePos.x + mousePosOffset.x - transform.position.x) / dogToy.middlePixelWidth);
			}
			else {
				Vector3 newPos = new Vector3(mousePos.x + mousePosOffset.x, mousePos.y + mousePosOffset.y, transform.position.z);
				if(quickBounds != null) {
					newPos = quickBounds.Clamp(newPos);
				}
				// didDrag turns true only on a real move, so a plain tap leaves it false.
				if(newPos != transform.position) {
					transform.position = newPos;
					didDrag = true;
				}
			}

			if(Input.GetMouseButtonUp(0)) {
				Release();
			}
		}
	}

	void OnTriggerStay2D(Collider2D collider) {
		if(inHand && collider.name == "Pet" && name.Contains("Brush")) {
			Pet.beingBrushed = true;
		}
	}

	void OnTriggerExit2D(Collider2D collider) {
		if(collider.name == "Pet" && name.Contains("Brush")) {
			Pet.beingBrushed = false;
		}
	}

	public bool MouseDidDragMinimum() {
		return inHand && dragDistance > kDragMinimum;
	}

	public void TweenDogToy(Vector3 localTarget) {
		inPetMouth = true;
		transform.DOLocalMove(localTarget, 0.25f);
	}

	public void Release() {
		inHand = false;
		dragDistance = 0;
		if(PetGame.itemInHand == this) {
			PetGame.itemInHand = null;
		}

		if(rigidbody2D != null) {
			rigidbody2D.isKinematic = false;
		}

		if(name.Contains("Brush")) {
			Pet.beingBrushed = false;
			Pet.ReadyForBrush(false);
			if(Pet.currAudio != null) {
				Utilities_ZB.FadeAudio(Pet.currAudio, 0.25f, 0);
			}
		}
		else if(dogToy != null) {
			if(inPetMouth) {
				// Stops the mouth tween and unparents the toy before its stretch resets.
				transform.DOKill();
				transform.SetParent(null);
				dogToy.stretch = 1;
				inPetMouth = false;
			}
			Pet.DogToyPlay(false);
		}
		else if(catToy != null) {
			Pet.CatToyPlay(false);
		}
		else if(name == "Stick") {
			Pet.carrotStickReady = false;
			Pet.StopFlying();
		}
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void Eat() {
		if(PetGame.onScreenItem == gameObject) {
			PetGame.onScreenItem = null;
		}
		Destroy(gameObject);
	}
}
