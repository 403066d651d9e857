/*
 * Lets the player drag the character up and down out of a bottle, then hands it to 2D physics on
 * release. While dragging, the rigidbody is kinematic and eased toward the finger's height, within
 * 300 below and maxAltitude above its start. Release above the start marks it falling, and
 * OopsStory5_Oops clears inAir on landing, which ends the fall. Each frame the Fall animation
 * percent eases toward 0 when rising and 1 when not. UpdateGraphics then maps the bottle box's
 * height to the bottle's Launch animation and starts the leaks when the box is pushed low. The
 * static dragging and falling flags are read by OopsStory5_Oops to gate its bounce sound.
 */
using UnityEngine;

public class OopsStory5 : StoryPage 
{
	public OopsStory5_Oops oopsPhysics;
	public FateAnimator oops;
	public FateAnimator bottle;
	public OopsStory5_Leak[] leaks;
	public FateSprite bottleMask;
	public GameObject bottleBox;
	public tk2dUIItem dragButton;

	bool wasDragging;
	float dragOffsetY;
	
	Vector3 originalPositionOops;
	Vector3 originalPositionBottleBox;
	Vector2 previousPos;
	float lastFallPercent;

	AudioSource currAudio;
	bool audioPlaying;
	bool audioStop;
	/// <summary>
	/// Static so OopsStory5_Oops can read it in its collision callbacks; being static, the value is
	/// shared by every instance.
	/// </summary>
	public static bool dragging {
		get;
		private set;
	}

	
	public static bool falling {
		get;
		private set;
	}

	/// <summary>
	/// Local units above the start height; above it the bottle mask is hidden, and a release while
	/// still moving down from there sets falling.
	/// </summary>
	int bowlThreshold = 150;
	int maxAltitude = 1000;


	protected override void AddHandlers()
	{
		base.AddHandlers();

		dragButton.OnDown += HandleOnDown;
		dragButton.OnRelease += HandleOnRelease;

		oops.AnimationCompleted += HandleAnimation;
		bottle.AnimationCompleted += HandleAnimation;
	}

	protected override void RemoveHandlers()
	{
		base.RemoveHandlers();

		dragButton.OnDown -= HandleOnDown;
		dragButton.OnRelease -= HandleOnRelease;

		oops.AnimationCompleted -= HandleAnimation;
		bottle.AnimationCompleted -= HandleAnimation;
	}

	protected override void SetupPage()
	{
		base.SetupPage();

		// ResetPage and the height clamps compare against these values, so they must be captured
		// before the first reset moves anything.
		originalPositionOops = oops.transform.localPosition;
		originalPositionBottleBox = bottleBox.transform.localPosition;

		bottleMask.colorMode = FateSpriteColorMode.OverrideColorAndAlpha;
	}

	public override void ResetPage()
	{
		base.ResetPage();

		oops.SetSequence("Default");
		bottle.SetSequence("Default");

		// Physics stays off until PlayIntro, so the reset positions hold while the page waits.
		oops.rigidbody2D.isKinematic = true;
		oops.transform.localPosition = originalPositionOops;

		bottleBox.rigidbody2D.isKinematic = true;
		bottleBox.transform.localPosition = originalPositionBottleBox;
	
		falling = false;
		dragging = false;
		wasDragging = false;

		UpdateGraphics();
	}

	public override void PlayIntro()
	{
		base.PlayIntro();

		oops.rigidbody2D.isKinematic = false;
		bottleBox.rigidbody2D.isKinematic = false;

		oops.Play("Idle", FateLoopType.Loop);
	}

	void UpdateGraphics()
	{
		// if oops is above bowlThreshold, hide "bottle mask"
		float dist = oops.transform.localPosition.y - originalPositionOops.y;
		bool overThreshold = dist > bowlThreshold;

		// The same floor as the drag clamp, 300 below the start, enforced here for when physics
		// pushes the character lower.
		if (oops.transform.localPosition.y < originalPositionOops.y - 300) {
			var p = oops.transform.localPosition;
			p.y = originalPositionOops.y - 300;
			oops.transform.localPosition = p;
		}
	
		bottle.SetLayerVisibility("bottle mask", !overThreshold);

		// if oops is within a certain range of the bottle box, lift bottle bottom off the ground
		var maxy = originalPositionBottleBox.y + 200;
		var miny = originalPositionBottleBox.y - 300;
		// The box's range runs from 300 below to 200 above its start, 500 units in all. At its
		// start height y is 300 / 500 = 0.6. It drops under 0.33 once the box is more than about
		// 135 units below its start.
		var y = (bottleBox.transform.localPosition.y - miny) / (maxy - miny);
		bottle.SetSequencePercent("Launch", y);

		// if pushed down too far, should cause leak
		foreach (var leak in leaks) {
			// Leak Start and Stop both check the current sequence, so calling them every frame
			// does not restart a leak.
			if (y < 0.33f) {
				leak.Start();
			} else {
				leak.Stop();
			}
		}
	
	}

	protected override void Update()
	{
		base.Update();
		
		if (!isActivePage) return;

		// if we're dragging, maintain a relationship between speed and 
		// fall animation. If falling quick, should be flat. If we start moving
		// up, should glide up.
		if (dragging || falling) {
			var state = oops.rigidbody2D.velocity.y > 0 ? 0 : 1;
			var per = 0.0f;

			if (oops.currentSequence.name == "Fall") {
				per = oops.currentSequenceTime / oops.currentSequence.duration;
			} else { // maintains animation after toggling final sequence
				per = lastFallPercent;
			}

			// Eases per toward state at rate 2 per second. At 60 fps, from 0 toward 1, the first
			// frame gives about 0.033.
			per += (state - per) * 2 * Time.deltaTime;

			oops.SetSequencePercent("Fall", per);
			lastFallPercent = per;
		}

		// after being let go, wait for movement to end, then idle.
		else if (oops.currentSequence.name == "Fall") {
			var per = oops.currentSequenceTime / oops.currentSequence.duration;

			// Once the pose is nearly flat it switches to the Idle loop; until then it decays at
			// rate 6 so it doesn't snap.
			if (per < 0.1f) {
				oops.Play("Idle", FateLoopType.Loop);
			} else {
				// return animation to 0 in a smooth way to avoid snapping
				per += (0 - per) * 6 * Time.deltaTime;
				
				oops.SetSequencePercent("Fall", per);
				lastFallPercent = per;
			}
		}

		if (falling == true && oopsPhysics.inAir == false) {
			FallComplete();
		}

		// UpdateOops runs before UpdateGraphics, so the clamp and the leak check use this frame's
		// moved position.
		UpdateOops();
		
		UpdateGraphics();
	}

	void UpdateOops()
	{
		if (dragging) {
			var p = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
			// X is kept at its current value, so the finger only sets height; dragOffsetY keeps
			// the grab point under the finger.
			p.x = oops.transform.localPosition.x;
			p.y -= dragOffsetY;
			p.z = oops.transform.localPosition.z;

			p.y = Mathf.Clamp(p.y, originalPositionOops.y - 300, originalPositionOops.y + maxAltitude);

			// Moves 20 × deltaTime of the way each frame, about a third of the gap at 60 fps,
			// which smooths jitter from the touch.
			oops.rigidbody2D.MovePosition(Vector3.Lerp(oops.rigidbody2D.position, p, Time.deltaTime * 20));

			// Velocity is half the finger's speed and half the body's own, with x zeroed. Release
			// then keeps this vertical speed, and the bottle box also has its sideways drift
			// cleared.
			var v = Vector2.Lerp(((Vector2)p - previousPos) * 1 / Time.deltaTime, oops.rigidbody2D.velocity, 0.5f);
			v.x = 0;
			oops.rigidbody2D.velocity = v;
			v = bottleBox.rigidbody2D.velocity;
			v.x = 0;
			bottleBox.rigidbody2D.velocity = v;

			previousPos = p;

			// Below this height the water stream loops. It starts once per run and is stopped
			// further down when dragging ends or the finger rises back over it.
			if (p.y < -79) { // height where water stream is heard
				if (!audioPlaying) {
					currAudio = SoundManager.instance.PlaySound("Oops_rubber_water_bottle", "SFX", "Oops", true, true);
				}
				audioPlaying = true;
				audioStop = false;
			}
			else {
				audioStop = true;
			}
		}
		
		else {
			// when we're done dragging, if we're still coming up, push Oops up into the air
			if (wasDragging && falling == false) {
				// After a release the body may still move up; falling is set only once it turns
				// down while above bowlThreshold.
				if (oops.rigidbody2D.velocity.y < 0) {
					if (oops.transform.localPosition.y > originalPositionOops.y + bowlThreshold) {
						wasDragging = false;
						falling = true;
						oopsPhysics.inAir = true;
					}
				}
			}

			if (oops.transform.localPosition.y > originalPositionOops.y) {
				falling = true;
				oopsPhysics.inAir = true;
			}
		}
		
		if (audioPlaying) {
			if (!dragging || audioStop) {
				Utilities_ZB.FadeAudio (currAudio, 0.5f, 0, true);
				audioPlaying = false;
				audioStop = false;
			}
		}
	}

	void HandleOnDown()
	{
		dragging = true;
		wasDragging = true;

		oops.rigidbody2D.isKinematic = true;

		oops.SetSequencePercent("Fall", 0);

		// tap anywhere to set vertical direction
		var p = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
		// The offset between the touch and the body's height at press time, so grabbing off-centre
		// doesn't make the character jump.
		dragOffsetY = p.y - oops.rigidbody2D.position.y;
		previousPos = oops.rigidbody2D.position;
	}

	void HandleOnRelease()
	{
		dragging = false;
		
		oops.rigidbody2D.isKinematic = false;

		if (oops.transform.localPosition.y > originalPositionOops.y) {
			oopsPhysics.inAir = true;
		}

		// The spring sound plays only for a release that doesn't leave the character airborne.
		if (oopsPhysics.inAir == false) {
			SoundManager.instance.PlaySound("sfx_petstory_shortspring01", "SFX", "Oops", true, true);
		}
	}

	void FallComplete()
	{
		falling = false;
	}

	void HandleAnimation(FateAnimator animator, FateSequenceData sequence)
	{
	}


}
