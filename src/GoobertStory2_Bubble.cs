/*
 * A pot bubble loops through four states. It waits in Default for a random rise delay, plays Rise,
 * then idles, and after a random tap delay it pops itself. When the pop finishes, the bubble
 * resets to Default with a new delay. A tap is only possible during IdleLoop, because the collider
 * is enabled only then; it pops the bubble early and makes the page's Goobert react. The page adds
 * horizontal velocity, which moves the bubble within a random range around its start and decays
 * each frame.
 */
using UnityEngine;

public class GoobertStory2_Bubble : StoryFateTapToPlay {
	
	public Vector2 riseTimerRange = new Vector2(1, 5);
	public Vector2 tapTimerRange = new Vector2(1, 5);

	/// <summary>
	/// Until ResetItem picks a real delay, this start value acts as a very long wait.
	/// </summary>
	private float riseTimer = 999;
	private float tapTimer = 999;
	private Vector3 originalPosition;
	private float range;
	
	[HideInInspector]
	public float velocity;
	
	private GoobertStory2 page;
	
	[HideInInspector]
	public float targetPercent = 0.5f;

	protected override void Awake () {
		base.Awake();
		originalPosition = transform.localPosition;
		// Takes the first GoobertStory2 found in the scene to report taps to.
		page = FindObjectOfType<GoobertStory2>();
	}

	protected override void HandleClick () {
		SoundManager.instance.PlaySound("sfx_goobert_2_pop_01", "SFX", "Goobert", true, true);
		animator.Play("Tap", 0.2f);
		page.React();
	}
	
	protected override void HandleAnimationComplete (FateAnimator animator, FateSequenceData sequence) {
		if (sequence.name == "Rise") {
			// The tap countdown starts only once the rise is done, and it only runs during
			// IdleLoop.
			tapTimer = Random.Range(tapTimerRange.x, tapTimerRange.y);
			animator.Play("IdleLoop", FateLoopType.Loop);
		} else if (sequence.name == "Tap") {
			// The end of a pop restarts the whole cycle, with a fresh rise delay and range.
			ResetItem(false);
		}
	}
	
	public override void ResetItem (bool deactivate) {
		base.ResetItem(deactivate);
		
		riseTimer = Random.Range(riseTimerRange.x, riseTimerRange.y);
		animator.SetSequence("Default", 0, true, FateLoopType.Once, -1);
		targetPercent = 0.5f;
		
		ResetRange();
	}
	
	private void ResetRange () {
		velocity = 0;
		range = Random.Range(40f, 50f);
	}
	
	protected override void Update () {
		if (!isActive) {
			return;
		}
		
		if (riseTimer > 0) {
			if (animator.currentSequence.name == "Default") {
				riseTimer -= Time.deltaTime;
				if (riseTimer < 0) {
					// Each rise zeroes the velocity and picks a new drift range of 40 to 50 units.
					ResetRange();
					animator.Play("Rise");
				}
			}
		}
		
		if (tapTimer > 0) {
			if (animator.currentSequence.name == "IdleLoop") {
				tapTimer -= Time.deltaTime;
				// Both timers run past zero and then stop counting until they are set again.
				if (tapTimer < 0) {
					SoundManager.instance.PlaySound("sfx_goobert_2_pop_01", "SFX", "Goobert", true, true);
					animator.Play("Tap");
				}
			}
		}
		
		collider2D.enabled = animator.IsPlayingSequence("IdleLoop");
		
		// The velocity is clamped to ±200, moved into position, then cut by 5% per frame, so 200
		// becomes 190 on the next frame; the decay depends on frame rate.
		velocity = Mathf.Clamp(velocity, -200, 200);
		
		var pos = transform.localPosition;
		pos.x += velocity * Time.deltaTime;
		// Keeps the bubble within range units either side of its starting x.
		pos.x = Mathf.Clamp(pos.x, originalPosition.x - range, originalPosition.x + range);
		transform.localPosition = pos;
		
		velocity *= 0.95f;
	}

}
