/*
 * Dragging moves a dragger object to the touch point and makes the ball non-kinematic, and
 * releasing re-freezes the ball. The ball reports a target percent, and all the gooberts'
 * sequences ease a third of the way toward it each frame, wrapping around the 0–1 loop. The
 * content scrolls vertically to follow the ball. Both are shifted by 4520 whenever the scroll
 * leaves its window, so the climb can loop. The ball's speed sets the slime loop volume.
 */
using UnityEngine;

public class GoobertStory3 : StoryPage {

	public tk2dUIItem dragButton;
	public Transform content;
	public FateAnimator[] gooberts;
	public GoobertStory3_Ball ball;
	public Transform dragger;

	private bool dragging = false;
	private Vector3 originalPosition;
	private AudioSource slimeLoop;

	private float bufferY = 1800;
	private Vector3 offsetUp = -Vector3.up * 4520;
	private Vector3 offsetDown = Vector3.up * 4520;

	protected override void AddHandlers () {
		base.AddHandlers();
		
		dragButton.OnDown += HandleOnDown;
		dragButton.OnRelease += HandleOnRelease;
	}

	protected override void RemoveHandlers () {
		base.RemoveHandlers();
		
		dragButton.OnDown -= HandleOnDown;
		dragButton.OnRelease -= HandleOnRelease;
	}

	protected override void SetupPage () {
		base.SetupPage();
		
		originalPosition = ball.transform.localPosition;
	}
	
	public override void PlayIntro () {
		base.PlayIntro();
		
		StartSlimeLoop();
	}

	public override void ResetPage () {
		base.ResetPage();
		
		ball.transform.localPosition = originalPosition;
		// The dragger starts at the ball's original local position, so both begin together.
		dragger.localPosition = originalPosition;
		ball.rigidbody2D.isKinematic = true;
		
		for (var i = 0; i < gooberts.Length; i++) {
			gooberts[i].SetSequencePercent(0);
		}
		
		AdjustPosition();
		
		StopSlimeLoop();
	}

	protected override void Update () {
		base.Update();
		
		if (!isActivePage) {
			return;
		}
		
		if (dragging) {
			Vector3 screenPoint = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
			screenPoint.z = transform.position.z;
			dragger.position = screenPoint;
		}
		
		// Takes the current percent from the first goobert only, so all of them are assumed to
		// stay in sync.
		var ballPercent = gooberts[0].currentSequenceTime / gooberts[0].currentSequence.duration;
		var targetPercent = ball.targetPercent;
		// Takes the short way round the loop. At 0.9 with a target of 0.1, the target becomes 1.1
		// and percent becomes 0.9 + 0.2 * 0.33 ≈ 0.966. At 0.1 with a target of 0.9, the target
		// becomes -0.1 and percent becomes about 0.034.
		if (ballPercent - targetPercent > 0.5f) {
			targetPercent += 1;
		} else if (ballPercent - targetPercent < -0.5f) {
			targetPercent -= 1;
		}
		var percent = ballPercent + (targetPercent - ballPercent) * 0.33f;
		// Wraps the eased value back into 0–1; the modulo also turns exactly 1 into 0.
		if (percent < 0) {
			percent += 1;
		} else if (percent > 1) {
			percent -= 1;
		}
		percent %= 1.0f;
		for (var i = 0; i < gooberts.Length; i++) {
			gooberts[i].SetSequencePercent(percent);
		}
		
		AdjustPosition();
		
		// Full volume at a ball speed of 2000 or more, silent when the ball is still.
		AdjustSlimeLoop(Mathf.Clamp01(ball.rigidbody2D.velocity.magnitude / 2000));
	}

	private void HandleOnDown () {
		dragging = true;
		ball.rigidbody2D.isKinematic = false;
	}

	private void HandleOnRelease () {
		dragging = false;
		// Snapping the dragger to the ball means the next grab starts from where the ball is.
		dragger.position = ball.transform.position;
		ball.rigidbody2D.isKinematic = true;
	}

	private void StartSlimeLoop () {
		slimeLoop = SoundManager.instance.PlaySound("sfx_goobert_3_slime_loop_01", "SFX", "Goobert", false, true);
	}

	private void StopSlimeLoop () {
		if (slimeLoop) {
			slimeLoop.Stop();
		}
	}

	private void AdjustSlimeLoop (float volume) {
		if (slimeLoop) {
			slimeLoop.volume = volume;
		}
	}
	
	private void AdjustPosition () {
		var cp = content.InverseTransformPoint(ball.transform.position);
		// The content's local y is aimed at the negative of the ball's y in content space. It is
		// approached by a frame-rate-scaled lerp at a factor of 2 per second.
		var target = -cp.y;
		var v3 = content.localPosition;
		v3.y = target;
		content.localPosition = Vector3.Lerp(content.localPosition, v3, Time.deltaTime * 2);
		
		// Above 6320 or below 1800, the content and the ball are moved 4520 in opposite world
		// directions, keeping the scroll inside that window.
		if (content.localPosition.y > (4520 + bufferY)) {
			content.Translate(offsetUp, Space.World);
			ball.transform.Translate(offsetDown, Space.World);
		} else if (content.localPosition.y < (bufferY)) {
			content.Translate(offsetDown, Space.World);
			ball.transform.Translate(offsetUp, Space.World);
		}
	}
}
