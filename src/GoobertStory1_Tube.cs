/*
 * Taps recolour the tube with a random palette pair and play its sequence from one end to the
 * other. The tube and bubble colours share one random index, so SetColors must run before the
 * first tap. The play direction is chosen by a coin flip, and the tween moves the sequence time
 * linearly over `time` seconds. `isFlowing` stays true from the tap until the tween completes.
 */
using UnityEngine;
using DG.Tweening;

public class GoobertStory1_Tube : StoryFateTapToPlay {

	private Color[] tubeColors;
	private Color[] bubbleColors;
	
	private Tweener tweener;

	[HideInInspector]
	public bool isFlowing;
	public float time = 1.0f;
	
	public void SetColors (Color[] tube, Color[] bubble) {
		tubeColors = tube;
		bubbleColors = bubble;
	}
	
	private void RandomColor () {
		// Both arrays are indexed with n, so bubbleColors must be at least as long as tubeColors;
		// an empty tubeColors gives n = 0 and the indexing throws.
		int n = Random.Range(0, tubeColors.Length);
		Color tubeColor = tubeColors[n];
		Color bubbleColor = bubbleColors[n];
		
		var sprites = transform.GetComponentsInChildren<FateSprite>(true);
		for (var i = 0; i < sprites.Length; i++) {
			if (sprites[i].gameObject.name.Contains("Bubble")) {
				sprites[i].colorMode = FateSpriteColorMode.OverrideColor;
				sprites[i].color = bubbleColor;
			} else if (sprites[i].gameObject.name.Contains("Fill") || sprites[i].gameObject.name.Contains("Cap")) {
				sprites[i].colorMode = FateSpriteColorMode.OverrideColor;
				sprites[i].color = tubeColor;
			}
		}
	}
	
	protected override void HandleClick () {
		// A tap while a flow is still running is ignored.
		if (tweener != null && tweener.IsPlaying()) {
			return;
		}
		
		RandomColor();
		
		if (tweener != null) {
			tweener.Kill(false);
		}
		
		float at;
		// Half the time it starts at 0 and tweens to the full duration; otherwise it starts at the
		// end and plays backwards to 0.
		if (Random.value < 0.5f) {
			animator.currentSequenceTime = 0;
			at = animator.currentSequence.duration;
		} else {
			animator.currentSequenceTime = animator.currentSequence.duration;
			at = 0;
		}
		
		SoundManager.instance.PlaySound("sfx_goobert_1_tubes", "SFX", "Goobert", true, true);
		
		isFlowing = true;
		
		tweener = DOTween.To(
			() => animator.currentSequenceTime, 
			x => animator.currentSequenceTime = x, 
			at, 
			time
		).SetEase(Ease.Linear).OnComplete(Done);
	}
	
	private void Done () {
		isFlowing = false;
	}
	
	public override void ResetItem (bool deactivate) {
		base.ResetItem(deactivate);
		
		if (tweener != null) {
			// Kill(true) completes the tween before killing it, so OnComplete runs Done and
			// isFlowing is cleared.
			tweener.Kill(true);
		}
		
		animator.SetSequence("Tap", 0, true, FateLoopType.Once, -1);
	}
}
