/*
 * Plays a flour poof sound and particle burst when its tk2d item is pressed, but only while the
 * story item is active.
 */
using UnityEngine;

public class NoodleStory1_Flour : StoryItem {
	#region Variables

	private tk2dUIItem item;
	private ParticleSystem particles;

	#endregion


	#region Functions

	private void Awake() {
		item = GetComponent<tk2dUIItem>();
		particles = GetComponent<ParticleSystem>();
	}

	private void OnEnable() {
		item.OnDown += HandleOnDown;
	}

	private void OnDisable() {
		item.OnDown -= HandleOnDown;
	}

	private void HandleOnDown() {
		if(isActive) {
			SoundManager.instance.PlaySound("sfx_noodle_1_flour_poof_01", "SFX", "Noodle");
			particles.Play();
		}
	}

	public override void ResetItem(bool deactivate) {
		base.ResetItem(deactivate);

		// Clear removes particles already emitted, so a reset leaves no flour on screen.
		particles.Stop();
		particles.Clear();
	}

	#endregion
}
