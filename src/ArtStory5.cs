/*
 * Runs a page where holding the art character makes it blast a rainbow at a dull pencil,
 * sharpening it while shavings fall. On release, the current rainbow pass finishes; then rays
 * burst and the pencil is swapped for a new one in another colour. A press is ignored while the
 * pencil is sharp or moving, or while a stop is pending.
 */
using UnityEngine;
using DG.Tweening;

public class ArtStory5 : StoryPage {
	public tk2dUIItem artButton;
	public FateAnimator art;
	public ArtStory_ArtIdler artIdler;

	public FateAnimator rainbowBarf;

	public ArtStory5_Pencil pencil;
	public ArtStory5_Shavings shavings;
	public GameObject rays;
	public GameObject sparkles;

	bool shouldStop;

	protected override void AddHandlers () {
		base.AddHandlers();
		artButton.OnDown += HandleOnDown;
		artButton.OnUp += HandleOnUp;
		art.AnimationCompleted += HandleAnimation;
		art.AnimationEventTriggered += HandleAnimationTrigger;
		rainbowBarf.AnimationCompleted += HandleAnimation;
	}

	protected override void RemoveHandlers () {
		base.RemoveHandlers();
		artButton.OnDown -= HandleOnDown;
		artButton.OnUp -= HandleOnUp;
		art.AnimationCompleted -= HandleAnimation;
		art.AnimationEventTriggered -= HandleAnimationTrigger;
		rainbowBarf.AnimationCompleted -= HandleAnimation;
	}

	protected override void SetupPage () {
		base.SetupPage();
		art.SetLayerVisibility("TailTip", false);
	}

	public override void ResetPage () {
		base.ResetPage();
		shavings.gameObject.SetActive(false);
		rays.SetActive(false);
		rays.transform.localScale = Vector3.zero;
		sparkles.SetActive(false);
		rainbowBarf.SetSequence("RainbowEnter", 0f, true, FateLoopType.Once, -1);
		rainbowBarf.gameObject.SetActive(false);

		pencil.Setup();

		artIdler.enabled = false;
		artIdler.ResetBreathe();
		SoundManager.instance.StopSound("sfx_art_5_blast_loop_01", "SFX", "Art");
	}

	public override void PlayIntro () {
		base.PlayIntro();
		artIdler.enabled = true;
		artIdler.Breathe();
	}

	void HandleOnDown () {
		// shouldStop stays set between a release and the end of the rainbow pass, so a press in
		// that gap is ignored.
		if (pencil.AllowSharpen() && !shouldStop) {
			art.Play("BlastLoop", FateLoopType.Loop);
			SoundManager.instance.PlaySound("sfx_art_5_blast_loop_01", "SFX", "Art", false, true);
			rainbowBarf.gameObject.SetActive(true);
			SoundManager.instance.PlaySound("sfx_art_5_blast_01", "SFX", "Art");
			rainbowBarf.Play("RainbowLoop");
			sparkles.SetActive(true);
			pencil.Sharpen();
			shavings.gameObject.SetActive(true);
			shavings.StartShaving();

			shouldStop = false;
		}
	}

	void HandleAnimation (FateAnimator animator, FateSequenceData sequence) {
		// Each RainbowLoop pass ends here, and it replays until a release has set shouldStop.
		if (animator == rainbowBarf) {
			if (sequence.name == "RainbowLoop") {
				if (shouldStop) {
					StopRainbow();
				}
				else {
					rainbowBarf.Play("RainbowLoop");
				}
			}
		}
	}

	void HandleAnimationTrigger (FateAnimator animator, FateSequenceData sequence, FateTriggerData trigger) {
	}

	void HandleOnUp () {
		// A release only counts while BlastLoop is the current sequence.
		if (art.currentSequence.name == "BlastLoop") {
			if (!shouldStop) {
				shouldStop = true;
			}
		}
	}

	void StopRainbow () {
		// The ray burst and pencil swap only run if the pencil is still dull and at rest. The
		// cleanup below runs either way.
		if (pencil.AllowSharpen()) {
			if (rainbowBarf.currentSequence.name == "RainbowLoop") {
				shavings.StopShaving();
				shavings.gameObject.SetActive(false);
				rays.SetActive(true);
				float rayDuration = 1f;

				pencil.ShowNew(rayDuration);

				Sequence raySequence = DOTween.Sequence();

				raySequence.Append(rays.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
				// The rays grow for 0.5 s and hold until rayDuration, which is the same delay
				// ShowNew waits before lifting the pencil.
				raySequence.AppendInterval(rayDuration - 0.5f);
				raySequence.AppendCallback(()=> { sparkles.SetActive(false); });
				raySequence.AppendCallback(()=> { rays.SetActive(false); });
				raySequence.Append(rays.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack));
				raySequence.Play();
			}
		}
		SoundManager.instance.StopSound("sfx_art_5_blast_loop_01", "SFX", "Art");
		if (art.currentSequence.name == "BlastLoop") {
			artIdler.React();
		}
		else {
			artIdler.Breathe();
		}
		rainbowBarf.gameObject.SetActive(false);
		// Returning the rainbow to the start of RainbowEnter and clearing shouldStop leaves the
		// page ready for the next press.
		rainbowBarf.SetSequence("RainbowEnter", 0f, true, FateLoopType.Once, -1);
		shouldStop = false;
	}
}
