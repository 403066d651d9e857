/*
 * Routes touch input on a play area to the current fruit or object. tk2d presses start a drag, and
 * TouchScript flicks and taps are forwarded. Update turns horizontal drags into scrubbing the
 * banana's peel animation. All state is static and shared, so the static helpers use whichever
 * instance ran Awake last. SetCurrentFruit must run before the peel or prepare paths have anything
 * to act on.
 */
using UnityEngine;

using TouchScript.Gestures;

public class GestureArea : MonoBehaviour
{
	static GameObject currObject = null;
	static FruitObject currFruit;
	static FateAnimator fruitAnim;
	static tk2dUIItem uiItem;
	static Vector3 touchStart;
	static Vector3 touchPos;
	static Vector2 touchDelta;
	static bool touchDown;
	
	public static bool showSwipeTrail = false;
	
	public static GestureArea instance { get; private set; }
	
	
	void Awake()
	{
		instance = this;
	}
	
	void OnEnable()
	{
		uiItem = GetComponent<tk2dUIItem>();
		if (uiItem != null) uiItem.OnDown += TouchDown;
		
		GetComponent<FlickGesture>().Flicked += SwipeGesture;
		GetComponent<TapGesture>().Tapped += TapGesture;
	}
	
	void OnDisable()
	{
		if (uiItem != null) uiItem.OnDown -= TouchDown;
		
		GetComponent<FlickGesture>().Flicked -= SwipeGesture;
		GetComponent<TapGesture>().Tapped -= TapGesture;
	}
	
	bool PointInGestureZone( Vector2 inputPoint )
	{
		// NameToLayer gives a layer index, and the shift turns it into a mask with only that bit
		// set. A ray with zero direction then works as a point test against 2D colliders on that
		// layer.
		int layer = 1 << LayerMask.NameToLayer("Gesture");
		RaycastHit2D hit = Physics2D.Raycast( inputPoint, Vector2.zero, 1f, layer );
		return( hit.collider != null );
	}
	
	void Update ()
	{
		// Trail tracking starts only when a press lands inside the gesture zone and tracking is
		// not already running.
		if (showSwipeTrail && !SwipeTrail.trackingOn) {
			if (Input.GetMouseButtonDown(0)) {
				Vector2 inputPoint = Camera.main.ScreenToWorldPoint( Input.mousePosition );
				if (PointInGestureZone( inputPoint )) {
					SwipeTrail.BeginTracking();
				}
			}
		}
		if (touchDown) {
			if (currFruit != null) {
				if (currFruit.name == "Banana") {
					touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					if (touchPos != touchStart) {
						touchDelta = new Vector3(touchPos.x - touchStart.x, touchPos.y - touchStart.y);
						touchStart = touchPos;
						
						// The pointer's x movement since the last frame is divided by 1500 and
						// added to the sequence time, clamped to 0..0.33. For example, a 150-unit
						// drag to the right moves the time forward by 0.1, and a drag to the left
						// moves it back. touchStart was just advanced, so each frame adds only the
						// new movement.
						float newTime = fruitAnim.currentSequenceTime + (touchDelta.x / 1500f);
						if (newTime < 0f) newTime = 0f;
						if (newTime > 0.33f) newTime = 0.33f;
						fruitAnim.currentSequenceTime = newTime;
						
						// soundPlayed on the fruit makes the peel sound play once per fruit, not
						// on every frame of the drag.
						if (!currFruit.soundPlayed) {
							SoundManager.instance.PlaySound("sfx_peel_fruit_01", "SFX", "Goobert");
							currFruit.soundPlayed = true;
						}
					}
				}
			}
		}
		if (Input.GetMouseButtonUp(0)) {
			touchDown = false;
			if (currFruit != null) {
				if (currFruit.name == "Banana") {
					if (fruitAnim != null) {
						// On release, a time below 0.0418 plays Place. A Prepare sequence released
						// past 0.291 plays through, and both fruit references are cleared, so
						// later drags and releases ignore this banana.
						if (fruitAnim.currentSequenceTime < 0.0418f) fruitAnim.Play("Place");
						if (fruitAnim.currentSequence.name == "Prepare") {
							if (fruitAnim.currentSequenceTime > 0.291f) {
								fruitAnim.Play();
								print("peeled!");
								fruitAnim = null;
								currFruit.PlayDropVO(0f);
								currFruit = null;
							}
						}
					}
				}
			}
		}
	}
	
	void TouchDown ()
	{
		touchDown = true;
		touchStart = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		if (currFruit != null) {
			if (currFruit.name == "Banana") {
				if (fruitAnim != null) {
					// A press switches the banana to Prepare only if it isn't already there, so
					// pressing again mid-peel keeps the current scrub position. The polygon
					// collider is turned off once peeling begins.
					if (fruitAnim.currentSequence.name != "Prepare") {
						fruitAnim.SetSequence("Prepare");
						currFruit.GetComponent<PolygonCollider2D>().enabled = false;
					}
				}
			}
		}
	}
	
	public static void Enabled( bool enabled )
	{
		// Activating or deactivating the object also runs OnEnable or OnDisable, which adds or
		// removes all the gesture listeners.
		instance.gameObject.SetActive(enabled);
	}
	
	public static void AnyDirection()
	{
		FlickGesture gesture = instance.GetComponent<FlickGesture>();
		gesture.Direction = FlickGesture.GestureDirection.Any;
	}
	
	public static void HorizontalOnly()
	{
		FlickGesture gesture = instance.GetComponent<FlickGesture>();
		gesture.Direction = FlickGesture.GestureDirection.Horizontal;
	}
	
	public static void VerticalOnly()
	{
		FlickGesture gesture = instance.GetComponent<FlickGesture>();
		gesture.Direction = FlickGesture.GestureDirection.Vertical;
	}
	
	public static void SetCurrentFruit(FruitObject theFruit)
	{
		currFruit = theFruit;
		fruitAnim = currFruit.GetComponent<FateAnimator>();
	}
	
	public static void SetCurrentObject(GameObject theObj)
	{
		currObject = theObj;
	}
	
	
	void SwipeGesture(object sender, System.EventArgs e)
	{
		// Bananas ignore flicks because they are peeled by dragging. The prepare animation runs if
		// the fruit's animator is idle, is in Place, or the fruit is a carrot with prepareIndex
		// below 5, which lets carrot flicks interrupt a playing animation.
		bool prepare = false;
		if (currFruit != null) {
			if (currFruit.name == "Banana") return;
			if (currFruit.name == "Carrot") {
				if (currFruit.prepareIndex < 5) prepare = true;
			}
		}
		
		if (fruitAnim != null) {
			if (!fruitAnim.IsPlaying() || fruitAnim.currentSequence.name == "Place" || prepare) {
				currFruit.PlayPrepareAnimation();
			}
		}
		
		if (currObject != null) {
			print("SwipeGesture -> " + currObject.name);
			// SendMessage calls a method named SwipeGesture on the current object's components, so
			// that receiver name must stay in step with this string.
			currObject.SendMessage("SwipeGesture");
		}
	}
	
	void TapGesture(object sender, System.EventArgs e)
	{
		if (currObject != null) {
			print("TapGesture -> " + currObject.name);
			// Taps reach only the current object, by method name through SendMessage, and never
			// the fruit.
			currObject.SendMessage("TapGesture");
		}
	}
}
