/*
 * ResetPage destroys any existing Goobert and builds a fresh one from the prefab under the holder.
 * It also puts back every berry and stops the slime loop. PlayIntro starts the slime loop
 * silently, and others raise it through FadeSlimeLoop. PlayHit plays one wall-hit sound at a time,
 * picking the sound from randomizer.RandomInt.
 */
using UnityEngine;
using DG.Tweening;

public class GoobertStory4 : StoryPage {

	public Transform goobertHolder;
	public GoobertStory4_Draw goobertPrefab;
	
	private GoobertStory4_Draw goobert;
	private AudioSource slimeLoop;
	private AudioSource hitSound;

	protected override void SetupPage () {
		base.SetupPage();
		
		randomizer.AddInts(1, 5);
	}

	public override void ResetPage () {
		base.ResetPage();
		
		if (goobert != null) {
			Destroy(goobert.gameObject);
		}
		goobert = (Instantiate(goobertPrefab)) as GoobertStory4_Draw;
		// Berries check that a collision's parent is named "Goobert" before playing a hit.
		goobert.name = "Goobert";
		goobert.page = this;
		goobert.transform.parent = goobertHolder;
		goobert.transform.localPosition = Vector3.zero;
		goobert.transform.localScale = Vector3.one;
		goobert.transform.localRotation = Quaternion.identity;
		
		var berries = GetComponentsInChildren<GoobertStory4_Berry>(true);
		for (var i = 0; i < berries.Length; i++) {
			berries[i].ResetItem();
		}
		
		StopSlimeLoop();
	}
	
	public override void PlayIntro () {
		base.PlayIntro();
		
		StartSlimeLoop();
	}
	
	private void StartSlimeLoop () {
		slimeLoop = SoundManager.instance.PlaySound("sfx_goobert_3_slime_loop_01", "SFX", "Goobert", false, true);
		slimeLoop.volume = 0;
	}

	private void StopSlimeLoop () {
		if (slimeLoop) {
			slimeLoop.Stop();
		}
	}

	public void FadeSlimeLoop (float volume) {
		if (slimeLoop) {
			slimeLoop.DOFade(volume, 0.5f);
		}
	}
	
	public void PlayHit () {
		// A new hit sounds only when none has played yet or the last one has finished, so
		// overlapping hits are dropped.
		if (hitSound == null || hitSound.isPlaying == false) {
			// The random number is padded to two digits, so 3 becomes "03".
			hitSound = SoundManager.instance.PlaySound("sfx_goobert_4_wallhit_" + randomizer.RandomInt().ToString("00"), "SFX", "Goobert", false, false);
		}
	}
}
