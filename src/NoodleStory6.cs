/*
 * While the page is active and the oven is animating, a smoke puff spawns about once a second into
 * a capped holder, and a random oven voice line plays every 3 to 6 seconds. ResetPage clears the
 * smoke, stops the looping sound and holds the oven on its first frame. PlayIntro starts the oven
 * loop and the sound.
 */
using UnityEngine;


public class NoodleStory6 : StoryPage {
	
	public FateAnimator oven;
	
	public NoodleStory6_Smoke smokePrefab;
	public Transform smokeHolder;
	
	/// <summary>
	/// Starts at 0, so the first active frame plays a voice line at once.
	/// </summary>
	float charTimer = 0;
	
	protected override void SetupPage () {
		base.SetupPage();
		
		randomizer.AddString("char_noodle_6_Oven_01");
		randomizer.AddString("char_noodle_6_Oven_02");
		randomizer.AddString("char_noodle_6_Oven_03");
		randomizer.AddString("char_noodle_6_Oven_04");
		randomizer.AddString("char_noodle_6_Oven_05");
		randomizer.AddString("char_noodle_6_Oven_06");
	}
	
	public override void ResetPage () {
		base.ResetPage();
		
		Utilities_ZB.DestroyChildren(smokeHolder);
		
		// Restarts the spawn countdown so the first puff appears one second after the oven starts.
		timer = 1;
		
		oven.SetSequence("OvenLoop", 0, true, FateLoopType.Once);
		
		SoundManager.instance.StopSound("sfx_noodle_6_smoke_loop", "SFX", "Noodle");
	}
	
	public override void PlayIntro () {
		base.PlayIntro();
		
		oven.Play("OvenLoop", FateLoopType.Loop);
		SoundManager.instance.PlaySound("sfx_noodle_6_smoke_loop", "SFX", "Noodle", false, true);
	}
	
	float timer = 1;
	protected override void Update () {
		base.Update();
		
		if (!isActivePage) {
			return;
		}
		
		// The timer is set back to 1 as soon as it drops below zero, so it stays positive and this
		// countdown keeps repeating.
		if (oven.IsPlaying() && timer > 0) {
			timer -= Time.deltaTime;
			
			if (timer < 0) {
				timer = 1;
				
				SpawnSmoke();
			}
		}
		
		UpdateChar();
	}
	
	void ResetCharTimer () {
		charTimer = Random.Range(3f, 6f);
	}
	
	void UpdateChar () {
		charTimer -= Time.deltaTime;
		
		if (charTimer <= 0) {
			SoundManager.instance.PlaySound(randomizer.RandomString(), "SFX", "Noodle", true, true);
			ResetCharTimer();
		}
	}
	
	void SpawnSmoke () {
		
		// Past 30 children the oldest puff is removed before another is added, which holds the
		// holder at about 31 puffs.
		if (smokeHolder.childCount > 30) {
			Destroy(smokeHolder.GetChild(0).gameObject);
		}
		
		NoodleStory6_Smoke smoke = Instantiate(smokePrefab) as NoodleStory6_Smoke;
		smoke.transform.parent = smokeHolder;
		smoke.gameObject.SetLayerRecursive(smokeHolder.gameObject.layer);
		smoke.transform.localPosition = Vector3.zero;
		smoke.Spawn();
	}
	
}
