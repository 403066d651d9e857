/*
 * Lets the player drag the blender lid. A press picks it up, Update moves it with the pointer, and
 * on release it tweens onto the blender if it is over the DropZone trigger, or back to where it
 * was picked up. Closing stops further grabbing and hides the thought cloud. When the closing
 * tween ends, Goobert jumps and the table fruits are cleared.
 */
using UnityEngine;
using DG.Tweening;

public class LidObject : MonoBehaviour
{
	public bool inHand { get; private set; }
	
	tk2dUIItem uiItem;
	Vector2 mousePosOffset;
	Vector3 startPosition;
	Vector3 closedPosition;
	float tweenSpeed = 0.25f;
	Tweener tween;
	bool inDropZone;
	
	GameObject blender;
	
	public void ResetSelf()
	{
		// Puts the lid at (0, -933) in world space and makes it grabbable again.
		startPosition = new Vector3(0f, -933f, transform.position.z);
		transform.position = startPosition;
		if (uiItem != null) uiItem.enabled = true;
		inDropZone = false;
	}
	
	void Start ()
	{
		uiItem = GetComponent<tk2dUIItem>();
		uiItem.OnDownUIItem += HandleOnDownUIItem;
		closedPosition = new Vector3(0f, 313f, transform.position.z);
		
		ResetSelf();
	}
	
	void Update ()
	{
		if (inHand) {
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			transform.localPosition = new Vector3(mousePos.x + mousePosOffset.x, mousePos.y + mousePosOffset.y, transform.localPosition.z);
			if (Input.GetMouseButtonUp(0)) {
				inHand = false;
				if (inDropZone) {
					MoveToClosedPosition();
				} else {
					ReturnToStartPosition();
				}
			}
		}
	}
	
	void TweenComplete()
	{
		Goobert.AnimateJump();
		BlenderGame.ClearTableFruits();
	}
	
	void MoveToClosedPosition()
	{
		tween = transform.DOLocalMove(closedPosition, tweenSpeed);
		tween.OnComplete(TweenComplete);
		uiItem.enabled = false;
		
		SoundManager.instance.PlaySound("sfx_lid_pop_01", "SFX", "Goobert");
		Goobert.ThoughtCloudHide();
	}
	
	void ReturnToStartPosition()
	{
		tween = transform.DOLocalMove(startPosition, tweenSpeed);
		SoundManager.instance.PlaySound("goobert_foodput_down", "SFX", "Goobert", true, false, tweenSpeed);
	}
	
	void OnTriggerStay2D( Collider2D collider )
	{
		// DropZone contact counts only while the lid is held; leaving the trigger clears it
		// whether the lid is held or not.
		if (inHand) {
			if (collider.name == "DropZone") {
				inDropZone = true;
			}
		}
	}
	
	void OnTriggerExit2D( Collider2D collider )
	{
		if (collider.name == "DropZone") {
			inDropZone = false;
		}
	}
	
	void HandleOnDownUIItem (tk2dUIItem item)
	{
		BlenderGame.blenderLid.RotateNormal();
		Vector3 itemPos = transform.localPosition;
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// The offset keeps the grab point under the pointer instead of snapping the lid's center
		// to it. For example, a lid at (0,-933) pressed at (20,-900) gives an offset of (-20,-33).
		// Z -2 puts it in front while it is dragged.
		mousePosOffset = new Vector2(itemPos.x - mousePos.x, itemPos.y - mousePos.y);
		inHand = true;
		startPosition = transform.localPosition;
		gameObject.SetZLocal(-2f);
		
		GetComponent<BlenderObject>().KillTweenSequence();
	}
	
	public void SetStartPosition( Vector3 newPos )
	{
		startPosition = newPos;
	}
}
