/*
 * Runs a page where one art spot at a time appears, chosen by the page's randomizer. When a spot
 * finishes its jump, the page hides it and shows another. Meanwhile a random sparkle plays every
 * 0.5 to 1.5 seconds.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;

public class ArtStory4 : StoryPage {
	public ArtStory4_ArtSpot[] artSpots;

	ArtStory4_ArtSpot currentSpot;
	int currentSpotIndex;

	ArtStory4_Sparkle[] sparkles;
	float sparkleTimer = 999f;

	protected override void AddHandlers () {
		base.AddHandlers();
		foreach (var spot in artSpots) {
			spot.OnComplete += ShowRandomSpot;
		}
	}

	protected override void RemoveHandlers () {
		base.RemoveHandlers();
		foreach (var spot in artSpots) {
			spot.OnComplete -= ShowRandomSpot;
		}
	}

	protected override void SetupPage () {
		base.SetupPage();
		randomizer.AddInts(0, artSpots.Length);
	}

	public override void ResetPage () {
		base.ResetPage();
		sparkles = GetComponentsInChildren<ArtStory4_Sparkle>(true);
		foreach (var sparkle in sparkles) {
			sparkle.ResetItem();
		}
		// The value 999 keeps sparkles from firing until PlayIntro sets a short timer.
		sparkleTimer = 999f;

		foreach (var spot in artSpots) {
			spot.ResetItem();
			spot.gameObject.SetActive(false);
		}
	}

	public override void PlayIntro () {
		base.PlayIntro();
		ResetSparkle();
		ShowRandomSpot();
	}

	protected override void Update () {
		base.Update();
		if (!isActivePage) {
			return;
		}

		// When the countdown drops below zero, one sparkle plays and a new delay is drawn.
		if (sparkleTimer > 0f) {
			sparkleTimer -= Time.deltaTime;
			if (sparkleTimer < 0f) {
				RandomSparkle();
				ResetSparkle();
			}
		}
	}

	void ResetSparkle () {
		sparkleTimer = UnityEngine.Random.Range(0.5f, 1.5f);
	}

	void RandomSparkle () {
		int randomIndex = UnityEngine.Random.Range(0, sparkles.Length);
		sparkles[randomIndex].ShowThenHide();
	}

	/// <summary>
	/// Called by PlayIntro and by each spot's OnComplete, so the spots keep chaining for as long as
	/// the page runs.
	/// </summary>
	void ShowRandomSpot () {
		if (currentSpot != null) {
			currentSpot.ResetItem();
			currentSpot.gameObject.SetActive(false);
		}
		currentSpot = artSpots[randomizer.RandomInt()];
		currentSpot.ResetItem();
		currentSpot.gameObject.SetActive(true);
		currentSpot.Show();
	}
}
