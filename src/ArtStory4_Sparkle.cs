/*
 * A sparkle that pops in and out. ShowThenHide resets it, scales it from zero to its original
 * scale and back, 0.3 s each way, and then deactivates it. ResetItem kills any running sequence
 * and leaves the sparkle hidden at zero scale.
 */
using UnityEngine;
using DG.Tweening;

public class ArtStory4_Sparkle : MonoBehaviour {
	Vector3 originalScale;
	bool initialized;
	Sequence sequence;

	public void ResetItem () {
		if (!initialized) {
			// The first call records the scale set up for the object before anything shrinks it to
			// zero.
			originalScale = transform.localScale;
			initialized = true;
		}
		if (sequence != null) {
			sequence.Kill(false);
		}
		transform.localScale = Vector3.zero;
		gameObject.SetActive(false);
	}

	public void ShowThenHide () {
		ResetItem();
		gameObject.SetActive(true);
		sequence = DOTween.Sequence();
		sequence.Append(transform.DOScale(originalScale, 0.3f).SetEase(Ease.OutBack));
		sequence.Append(transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack));
		sequence.AppendCallback(() => { gameObject.SetActive(false); });
	}
}
