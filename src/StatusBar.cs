/*
 * Shows a value as the fill's x scale, clamped to 0–1, set at once or tweened over animateTime;
 * SetPercent and Hide first kill the bar's running tween.
 */
using UnityEngine;
using DG.Tweening;

public class StatusBar : MonoBehaviour {
	public Transform fill;
	public float percent;
	public float animateTime = 0.5f;

	public void SetPercent(float p, bool animate = false) {
		DOTween.Kill(this);
		if (animate) {
			DOTween.To(() => percent, x => { percent = x; UpdateFill(); }, Mathf.Clamp01(p), animateTime).SetTarget(this);
		}
		else {
			percent = Mathf.Clamp01(p);
			UpdateFill();
		}
	}

	void UpdateFill() {
		if (fill != null) {
			fill.localScale = new Vector3(percent, fill.localScale.y, fill.localScale.z);
		}
	}

	public void Hide() {
		DOTween.Kill(this);
		gameObject.SetActive(false);
	}

	public void LocalMoveTo(Vector3 position, float duration) {
		// This tween targets the transform, so those kills leave it running.
		transform.DOLocalMove(position, duration).SetEase(Ease.InOutSine);
	}
}
