/*
 * Runs a story page where holding the drag button makes a physics finger chase the touch and
 * strike pans, while the noodle plays a random animation from the shared randomizer every 2 to 4
 * seconds. Button handlers are paired in AddHandlers and RemoveHandlers, and the per-frame work
 * runs only on the active page.
 */
using UnityEngine;

public class NoodleStory1 : StoryPage {
	#region Variables

	public FateAnimator noodle;

	public tk2dUIItem dragButton;

	public Transform finger;

	public NoodleStory1_Pan[] pans;

	private bool dragging;
	private Vector3 lastPos;
	/// <summary>
	/// Negative until ResetPage arms it, so no random animation plays before the first reset.
	/// </summary>
	private float noodleTimer = -1;

	#endregion


	#region Functions

	override protected void Start() {
		base.Start();

		ScreenFader.PlayScreenMusic("NoodleStory");
	}

	override protected void AddHandlers() {
		base.AddHandlers();

		dragButton.OnDown += HandleOnDown;
		dragButton.OnRelease += HandleOnRelease;
	}

	override protected void RemoveHandlers() {
		base.RemoveHandlers();

		dragButton.OnDown -= HandleOnDown;
		dragButton.OnRelease -= HandleOnRelease;
	}

	override protected void SetupPage() {
		base.SetupPage();

		// Disable pan collisions with other pans.
		for(int i=0; i<pans.Length; i++) {
			for(int j=0; j<pans.Length; j++) {
				Physics2D.IgnoreCollision(pans[i].collider2D, pans[j].collider2D, true);
			}
		}

		randomizer.AddString("Idle1");
		randomizer.AddString("Idle2");
		randomizer.AddString("Idle3");
		randomizer.AddString("Dance");
		randomizer.AddString("Nod");
	}

	public override void ResetPage() {
		base.ResetPage();

		ResetTimer();
		noodle.SetSequence("Default", 0, true, FateLoopType.Once);
	}

	override protected void Update() {
		base.Update();

		if(!isActivePage) return;

		// A trigger raises no collision events, so the pans only sound while the finger is being
		// dragged.
		finger.collider2D.isTrigger = !dragging;

		if(noodleTimer > 0) {
			noodleTimer -= Time.deltaTime;
			if(noodleTimer < 0) {
				ResetTimer();
				noodle.Play(randomizer.RandomString());
			}
		}
	}

	override protected void FixedUpdate() {
		base.FixedUpdate();

		if(!isActivePage) return;

		if(dragging) {
			Vector3 pos = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
			// With the usual 0.02 s physics step the factor is 0.2, so the finger closes a fifth
			// of the remaining gap each step.
			pos = Vector3.Lerp(
				finger.rigidbody2D.position,
				pos,
				Time.deltaTime * 10);
			finger.rigidbody2D.MovePosition(pos);
			lastPos = pos;
		}

		finger.collider2D.isTrigger = !dragging;
	}

	private void ResetTimer() {
		noodleTimer = Random.Range(2f, 4f);
	}

	private void HandleOnDown() {
		dragging = true;
		lastPos = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
		finger.position = lastPos;
	}

	private void HandleOnRelease() {	
		dragging = false;
	}

	#endregion
}
