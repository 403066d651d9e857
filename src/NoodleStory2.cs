/*
 * Keeps the noodle on this page cycling through random animations, each with a matching voice
 * clip, over a soup loop that starts with the intro and stops on reset.
 */
using UnityEngine;

public class NoodleStory2 : StoryPage {
	#region Variables

	public FateAnimator noodle;

	#endregion


	#region Functions

	override protected void AddHandlers() {
		base.AddHandlers();

		noodle.AnimationCompleted += HandleAnimation;
	}

	override protected void RemoveHandlers() {
		base.RemoveHandlers();

		noodle.AnimationCompleted -= HandleAnimation;
	}

	override protected void SetupPage() {
		base.SetupPage();

		randomizer.AddString("Idle");
		randomizer.AddString("Nod");
		randomizer.AddString("Spin");
	}

	public override void ResetPage() {
		base.ResetPage();

		SoundManager.instance.StopSound("sfx_noodle_2_soup_loop_01", "SFX", "Noodle");
		noodle.SetSequence("Idle", 0, true, FateLoopType.Once);
	}

	public override void PlayIntro() {
		base.PlayIntro();

		SoundManager.instance.PlaySound("sfx_noodle_2_soup_loop_01", "SFX", "Noodle", false);

		noodle.Play("Idle");
	}

	private void HandleAnimation(FateAnimator animator, FateSequenceData sequence) {
		// Every finished sequence starts another, so the chain runs on until RemoveHandlers; a
		// pick of Spin also plays char_noodle_2_Spin.
		string str = randomizer.RandomString();

		noodle.Play(str);
		SoundManager.instance.PlaySound("char_noodle_2_" + str, "SFX", "Noodle");
	}

	#endregion
}
