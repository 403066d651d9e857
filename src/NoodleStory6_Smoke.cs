/*
 * A smoke puff plays "Spawn", then loops "Idle" with its collider on. A tap during Idle plays
 * "Tap" and a sound, and when Tap completes the puff stops its tweens and destroys itself. From
 * Spawn on, it drifts sideways without end through chained horizontal tweens.
 */
using UnityEngine;
using DG.Tweening;

public class NoodleStory6_Smoke : MonoBehaviour {
	
	public tk2dUIItem item;
	
	public FateAnimator animator;
	
	float range = 1500;
	float speed = 100;
	
	/// <summary>
	/// Subscribing here and unsubscribing on disable keeps a disabled or destroyed puff from
	/// receiving callbacks.
	/// </summary>
	private void OnEnable () {
		item.OnDown += HandleOnDown;
		animator.AnimationCompleted += HandleAnimation;
	}
	
	private void OnDisable () {
		item.OnDown -= HandleOnDown;
		animator.AnimationCompleted -= HandleAnimation;
	}
	
	void HandleOnDown () {
		if (animator.IsPlayingSequence("Idle")) {
			animator.Play("Tap");
			collider2D.enabled = false;
			SoundManager.instance.PlaySound("sfx_noodle_6_smoke", "SFX", "Noodle", true, true);
		}
	}
	
	void HandleAnimation (FateAnimator animator, FateSequenceData sequence) {
		if (sequence.name == "Spawn") {
			animator.Play("Idle", FateLoopType.Loop);
			collider2D.enabled = true;
		}
		
		if (sequence.name == "Tap") {
			// Stops the pending drift tween so its OnComplete does not call FloatOn on a destroyed
			// object.
			transform.DOKill();
			Destroy(gameObject);
		}
	}
	
	public void Spawn () {
		animator.Play("Spawn");
		collider2D.enabled = false;
		FloatOn();
	}
	
	void FloatOn () {
		// Each leg targets a local x of 750 to 1500 on a random side, and the duration is that
		// magnitude divided by 100, so 1200 takes 12 seconds whatever the current x.
		float range = Random.Range(this.range / 2, this.range);
		
		if (Random.value < 0.5f) {
			range *= -1;
		}
		
		float time = Mathf.Abs(range) / speed;
		
		transform.DOLocalMoveX(range, time).SetEase(Ease.InOutQuad).OnComplete(FloatOn);
	}
	
}
