/*
 * A button that shows by scaling up from zero to its Awake-time scale and hides by scaling to zero
 * before deactivating, 0.25 s each way. Its tweens target this component, so each call first kills
 * any tween still running.
 */
using UnityEngine;
using DG.Tweening;

public class GameButton : MonoBehaviour {
	const float tweenTime = 0.25f;
	Vector3 scale;

	void Awake() {
		scale = transform.localScale;
	}

	public void Show(bool animate) {
		DOTween.Kill(this);
		gameObject.SetActive(true);
		if (animate) {
			transform.localScale = Vector3.zero;
			transform.DOScale(scale, tweenTime).SetEase(Ease.OutBack).SetTarget(this);
		} else {
			transform.localScale = scale;
		}
	}

	public void Hide(bool animate) {
		DOTween.Kill(this);
		// An object that is not active in the hierarchy is simply deactivated without a tween.
		if (animate && gameObject.activeInHierarchy) {
			transform.DOScale(Vector3.zero, tweenTime).SetEase(Ease.InBack).SetTarget(this).OnComplete(() => gameObject.SetActive(false));
		} else {
			gameObject.SetActive(false);
		}
	}
}
