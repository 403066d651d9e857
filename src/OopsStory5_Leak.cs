/*
 * A leak effect that follows its target transform each frame while active. OopsStory5 calls Start
 * and Stop on it every frame, so both check the animator's sequence first. Start plays the Start
 * sequence and its loop sound, then switches to a looping Loop when Start completes. Stop plays
 * Stop and fades the sound out.
 */
using UnityEngine;

public class OopsStory5_Leak : StoryItem 
{
	public Transform target;

	[HideInInspector]
	public bool canLeak;

	AudioSource currAudio;
	FateAnimator leak;

	void OnEnable()
	{
		// Unity runs Awake before OnEnable, so leak is already set here.
		leak.AnimationCompleted += HandleAnimation;
	}

	void OnDisable()
	{
		leak.AnimationCompleted -= HandleAnimation;
	}

	void Awake()
	{
		leak = GetComponent<FateAnimator>();
	}

	public override void ResetItem(bool deactivate)
	{
		base.ResetItem(deactivate);
		leak.SetSequence("Default");

	}

	void Update()
	{
		if (!isActive) return;

		transform.position = target.position;
	}

	public void Start()
	{
		if (!leak.IsPlayingSequence("Start") && !leak.IsPlayingSequence("Loop")) {
			leak.Play("Start");
			// The loop sound starts only while the item is active; the animation plays either way.
			if (isActive) {
				currAudio = SoundManager.instance.PlaySound("sfx_oops_story_leakywaterbottle_loop", "SFX", "Oops");
			}
		}
	}

	public void Stop()
	{

		if (leak.IsPlayingSequence("Start") || leak.IsPlayingSequence("Loop")) {
			leak.Play("Stop");
			Utilities_ZB.FadeAudio (currAudio, 0.5f, 0, false);
		}
	}


	void HandleAnimation(FateAnimator animator, FateSequenceData s)
	{
		// start is only played once, should always go into a loop
		if (s.name == "Start") 
			leak.Play("Loop", FateLoopType.Loop);
	}


}
