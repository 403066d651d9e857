/*
 * A tappable bubble drifts along random curved paths until it is tapped or its timer runs out. It
 * then plays a pop animation and sound, and it destroys itself when that animation completes.
 * Spawn starts the movement, the vertical bobbing loop and the timer. MoveOn chains itself on each
 * path's completion, so the bubble keeps moving until it is destroyed.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class PetStory6_Bubble : StoryItem {

	FateAnimator bubble;
	tk2dUIItem item;
	bool spawned;

	/// <summary>
	/// The high starting value keeps a bubble that has not been spawned from popping early. Spawn
	/// replaces it with 3 to 10 seconds.
	/// </summary>
	public float timer = 999;

	protected void Awake() {
		item = GetComponent<tk2dUIItem>();
		bubble = transform.GetComponentInChildren<FateAnimator>();
	}

	protected void OnEnable() {
		item.OnDown += HandleOnDown;
		bubble.AnimationCompleted += HandleAnimation;
	}

	protected void OnDisable() {
		item.OnDown -= HandleOnDown;
		bubble.AnimationCompleted -= HandleAnimation;
	}

	protected void Update() {
		if (isActive && timer > 0) {
			timer -= Time.deltaTime;

			if (timer < 0) {
				Pop();
			}
		}
	}

	void HandleOnDown () {
		Pop();
	}

	void Pop() {
		// The pop is skipped while any animation is playing, so a second tap or the timer firing
		// during a pop does not restart it. Disabling the collider stops further taps. The integer
		// Random.Range(1, 5) picks a sound suffix from 1 to 4.
		if (!bubble.IsPlaying()) {
			collider2D.enabled = false;
			bubble.Play("Pop");
			SoundManager.instance.PlaySound("sfx_bathbubble_pop_0" + UnityEngine.Random.Range(1, 5), "SFX", "Pet", true, true, 0f, 1f, 1f);
		}
	}

	private void HandleAnimation(FateAnimator animator, FateSequenceData sequence) {
		KillBubble();
	}

	/// <summary>
	/// Both tweens, the path and the bob, are killed before Destroy so that none keeps driving a
	/// destroyed transform.
	/// </summary>
	private void KillBubble() {
		DG.Tweening.DOTween.Kill(transform);
		DG.Tweening.DOTween.Kill(bubble.transform);
		Destroy(gameObject);
	}

	public override void ResetItem(bool deactivate) {
		base.ResetItem(deactivate);
		KillBubble();
	}

	void MoveOn() {
		float speed = 1;
		Ease easeType = Ease.InOutQuad;

		Vector3[] path = new Vector3[3];
		//End point
		if (spawned) {
			path[2] = new Vector3(UnityEngine.Random.Range(-1400, 1400), UnityEngine.Random.Range(500, 1100), 0);
			speed = (Mathf.Abs((path[2] - transform.localPosition).magnitude)) / 100;
		} else {
			path[2] = new Vector3(UnityEngine.Random.Range(-800, 800), UnityEngine.Random.Range(500, 1100), 0);
			speed = UnityEngine.Random.Range(1f, 2f);
			easeType = Ease.OutQuad;
		}

		//Middle points
		float d = Mathf.Abs((path[2] - transform.localPosition).magnitude);
		// Sideways wobble grows with distance up to 100 units, so a 500-unit path allows ±50. dir
		// is perpendicular to the travel in the XY plane.
		float randOff = Mathf.Clamp01(d / 1000) * 100;

		Vector3 dir = Vector3.Cross(path[2] - transform.localPosition, Vector3.forward);
		dir = dir.normalized;
		path[1] = transform.localPosition + (path[2] - transform.localPosition) * 0.66f + dir * UnityEngine.Random.Range(-randOff, randOff);
		path[0] = transform.localPosition + (path[2] - transform.localPosition) * 0.33f + dir * UnityEngine.Random.Range(-randOff, randOff);

		transform.DOLocalPath(path, speed, PathType.CatmullRom, PathMode.Full3D).SetEase(easeType).SetDelay(UnityEngine.Random.Range(0, 0.2f)).OnComplete(MoveOn);
	}

	public void Spawn() {
		ActivateItem();
		MoveOn();
		bubble.transform.DOLocalMoveY(25, UnityEngine.Random.Range(1f, 2f), false).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
		timer = UnityEngine.Random.Range(3, 10f);
		spawned = true;
	}
}
