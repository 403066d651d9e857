/*
 * Drives one art character that emerges, waves after repeating random delays and blinks. On a tap
 * it plays a jump animation, followed by a tweened two-leg hop along pathPointsA and then
 * pathPointsB. After landing and a 1.5 second pause it raises OnComplete so its owner can move on.
 * ResetItem returns the holder to the pose captured in Awake and stops any running hop.
 */
using System;
using UnityEngine;
using DG.Tweening;
using TouchScript.Gestures;

public class ArtStory4_ArtSpot : MonoBehaviour {
	public tk2dUIItem item;
	public FateAnimator art;
	public Transform artHolder;

	public Transform[] pathPointsA;
	public Transform[] pathPointsB;
	public float jumpTime = 1f;

	public ParticleSystem[] landingParticles;

	Vector3 originalScale;
	Vector3 originalPosition;
	Quaternion originalRotation;
	Sequence jumpSequence;
	public Action OnComplete;
	float waveTimer;

	float blinkTimer = 999f;

	/// <summary>
	/// The randomizers are static, so every spot shares one sequence of voice-line numbers.
	/// SetupRandom builds them on the first ResetItem call.
	/// </summary>
	static bool isSetup;
	static Randomizer emergeRandomizer;

	static Randomizer jumpRandomizer;

	AudioSource charSound;

	static void SetupRandom () {
		if (!isSetup) {
			print("SetupRandom");
			isSetup = true;
			emergeRandomizer = new Randomizer();
			emergeRandomizer.AddInts(1, 3);

			jumpRandomizer = new Randomizer();
			jumpRandomizer.AddInts(1, 4);
		}
	}

	/// <summary>
	/// Captured before any tween moves artHolder, so that ResetItem can restore it.
	/// </summary>
	void Awake () {
		originalScale = artHolder.localScale;
		originalPosition = artHolder.localPosition;
		originalRotation = artHolder.localRotation;
		ResetBlink();
	}

	void OnEnable () {
		item.OnClick += HandleOnClick;
		art.AnimationCompleted += HandleAnimation;
	}

	void OnDisable () {
		item.OnClick -= HandleOnClick;
		art.AnimationCompleted -= HandleAnimation;
	}

	public void ResetItem () {
		artHolder.localScale = originalScale;
		artHolder.localPosition = originalPosition;
		artHolder.localRotation = originalRotation;
		artHolder.gameObject.SetActive(false);
		collider2D.enabled = false;

		// Kill(false) stops the hop without completing it, so JumpComplete and OnComplete do not
		// fire on reset.
		if (jumpSequence != null) {
			jumpSequence.Kill(false);
		}

		foreach (var particle in landingParticles) {
			particle.Stop();
		}

		waveTimer = 0f;

		SetupRandom();
	}

	public void Show () {
		artHolder.gameObject.SetActive(true);
		art.Play("Emerge");
		collider2D.enabled = true;
		SoundManager.instance.PlaySound("sfx_art_4_popup", "SFX", "Art");
	}

	void HandleOnClick () {
		art.Play("Jump");
		SoundManager.instance.PlaySound("sfx_art_4_jump_01", "SFX", "Art");
		// Disabling the collider makes the tap count once per appearance; Show turns it back on.
		collider2D.enabled = false;

		// ToString("00") pads the number to two digits, so 3 gives GlitterJump_03.
		PlayCharSound("GlitterJump_" + jumpRandomizer.RandomInt().ToString("00"));
	}

	void Wave () {
		art.Play("EmergeWave");
		waveTimer = UnityEngine.Random.Range(2f, 5f);

		PlayCharSound("EmergeWave_" + emergeRandomizer.RandomInt().ToString("00"));
	}

	void PlayCharSound (string s) {
		// Stops the previous voice line so that two lines never overlap on this spot.
		if (charSound != null) {
			charSound.Stop();
		}
		charSound = SoundManager.instance.PlaySound("char_art_" + s, "SFX", "Art");
	}

	void Update () {
		if (waveTimer > 0f) {
			// The countdown only runs while EmergeWave is the current sequence, so once Jump
			// starts no further waves fire.
			if (art.currentSequence.name == "EmergeWave") {
				waveTimer -= Time.deltaTime;
				if (waveTimer <= 0f) {
					Wave();
				}
			}
		}
		UpdateBlink();
	}

	void HandleAnimation (FateAnimator animator, FateSequenceData sequence) {
		// When Emerge finishes, the first wave starts; when Jump finishes, the tweened hop starts.
		if (sequence.name == "Emerge") {
			Wave();
		}
		if (sequence.name == "Jump") {
			Vector3[] pathA = new Vector3[2];
			pathA[0] = pathPointsA[0].position;
			pathA[1] = pathPointsA[1].position;

			Vector3[] pathB = new Vector3[2];
			pathB[0] = pathPointsB[0].position;
			pathB[1] = pathPointsB[1].position;

			Ease easeA = Ease.OutQuad;
			Ease easeB = Ease.InQuad;
			Vector3 scaleA = Vector3.one * 0.8f;
			Vector3 scaleB = Vector3.one * 0.6f;

			Vector3 rotA = pathPointsA[1].localRotation.eulerAngles;
			Vector3 rotB = pathPointsB[1].localRotation.eulerAngles;

			jumpSequence = DOTween.Sequence();
			jumpSequence.OnComplete(JumpComplete);

			// With a jumpTime of 1, the first leg runs from 0 to 0.5 s toward scale 0.8. The
			// second leg starts at 0.3 s and ends at 1.0 s at scale 0.6, so the two legs overlap
			// for 0.2 s.
			jumpSequence.Insert(0f, artHolder.DOPath(pathA, jumpTime * 0.5f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(easeA));
			jumpSequence.Insert(0f, artHolder.DOScale(scaleA, jumpTime * 0.5f).SetEase(easeA));
			jumpSequence.Insert(0f, artHolder.DOLocalRotate(rotA, jumpTime * 0.5f).SetEase(easeA));

			jumpSequence.Insert(jumpTime * 0.3f, artHolder.DOPath(pathB, jumpTime * 0.7f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(easeB));
			jumpSequence.Insert(jumpTime * 0.3f, artHolder.DOScale(scaleB, jumpTime * 0.7f).SetEase(easeB));
			jumpSequence.Insert(jumpTime * 0.3f, artHolder.DOLocalRotate(rotB, jumpTime * 0.7f).SetEase(easeB));

			// Landing particles start at 0.7 of jumpTime. The holder is hidden when the hop ends,
			// and OnComplete fires 1.5 s later.
			jumpSequence.InsertCallback(jumpTime * 0.7f, PlayLandingParticles);

			jumpSequence.AppendCallback(ArtComplete);
			jumpSequence.AppendInterval(1.5f);

			jumpSequence.Play();

			art.Play("GlitterJump", FateLoopType.Loop);
		}
	}

	void PlayLandingParticles () {
		foreach (var particle in landingParticles) {
			particle.Play();
		}
	}

	void ArtComplete () {
		artHolder.gameObject.SetActive(false);
	}

	void JumpComplete () {
		if (OnComplete != null) {
			OnComplete();
		}
	}

	void ResetBlink () {
		blinkTimer = UnityEngine.Random.Range(1f, 3f);
	}

	void UpdateBlink () {
		if (blinkTimer > 0f) {
			blinkTimer -= Time.deltaTime;
			if (blinkTimer < 0f) {
				ResetBlink();
			}
		}
		// The eyes show as closed during the last 0.25 s of each cycle, which lasts 1 to 3
		// seconds.
		if (blinkTimer > .25f) {
			art.SetLayerVisibility("EyeR", true);
			art.SetLayerVisibility("EyeL", true);
			art.SetLayerVisibility("BlinkR", false);
			art.SetLayerVisibility("BlinkL", false);
		}
		else {
			art.SetLayerVisibility("EyeR", false);
			art.SetLayerVisibility("EyeL", false);
			art.SetLayerVisibility("BlinkR", true);
			art.SetLayerVisibility("BlinkL", true);
		}
	}
}
