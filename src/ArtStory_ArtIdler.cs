/*
 * Layers idle behaviour on the character's FateAnimator: blinking, breathing with occasional
 * random idles, and reactions, each with a matching char_art_ sound. Breathe starts a new idle
 * only when none is running. HandleAnimation calls Breathe again when an idle or reaction sequence
 * completes, so idles chain by themselves while the component is enabled. React plays a nod or
 * laugh, and PlayCharSound stops the previous voice line so only one plays at a time.
 */
using UnityEngine;

public class ArtStory_ArtIdler : MonoBehaviour
{
	FateAnimator art;
	
	string[] reactions = new string[] { "IdleNod", "IdleLaugh" };
	string[] idles = new string[] { "TailWag", "Wave", "Look" };
	string[] waveSounds = new string[] { "EmergeWave_01", "EmergeWave_02", "WaveMix" };
	
	Randomizer reactionRandomizer;
	Randomizer idleRandomizer;
	Randomizer waveSoundsRandomizer;
	Randomizer nodSoundsRandomizer;
	Randomizer laughSoundsRandomizer;
	
	float blinkTimer = 999f;
	
	AudioSource charSound;
	
	public void Awake ()
	{
		art = this.GetComponent<FateAnimator>();
		
		idleRandomizer = new Randomizer();
		// The same randomizer supplies both the roll in Breathe through RandomInt and the idle
		// name through RandomString.
		idleRandomizer.AddInts(0, 6);
		idleRandomizer.AddStrings(idles);
		
		reactionRandomizer = new Randomizer();
		reactionRandomizer.AddStrings(reactions);
		
		waveSoundsRandomizer = new Randomizer();
		waveSoundsRandomizer.AddStrings(waveSounds);
		
		nodSoundsRandomizer = new Randomizer();
		nodSoundsRandomizer.AddInts(1, 4);
		
		laughSoundsRandomizer = new Randomizer();
		laughSoundsRandomizer.AddInts(1, 4);
		
		ResetBlink();
	}
	
	void OnEnable ()
	{
		art.AnimationCompleted += HandleAnimation;
	}
	
	void OnDisable ()
	{
		art.AnimationCompleted -= HandleAnimation;
	}
	
	void ResetBlink()
	{
		blinkTimer = Random.Range(1f, 3f);
	}
	
	public void ResetBreathe ()
	{
		art.SetSequence("IdleBreathe", 0f, true, FateLoopType.Once, -1);
	}
	
	public void Breathe ()
	{
		if (!IsPlayingIdle())
		{
			// Only a roll of 0 plays a special idle; any other value plays plain breathing.
			if (idleRandomizer.RandomInt() == 0)
			{
				string idle = idleRandomizer.RandomString();
				art.Play(idle);
				
				// Wave takes its sound from waveSounds rather than from the animation name.
				if (idle == "Wave")
					idle = waveSoundsRandomizer.RandomString();
				
				PlayCharSound(idle);
			}
			else
			{
				art.Play("IdleBreathe");
			}
		}
	}
	
	public void React ()
	{
		string reaction = reactionRandomizer.RandomString();
		
		art.Play(reaction);
		
		// Appends a two-digit take number, e.g. IdleNod_03, which PlayCharSound turns into the key
		// char_art_IdleNod_03.
		if (reaction == "IdleNod")
			reaction += "_"+nodSoundsRandomizer.RandomInt().ToString("00");
		if (reaction == "IdleLaugh")
			reaction += "_"+laughSoundsRandomizer.RandomInt().ToString("00");
		
		PlayCharSound(reaction);
	}
	
	private void PlayCharSound (string s)
	{
		if (charSound != null)
			charSound.Stop();
		
		charSound = SoundManager.instance.PlaySound(
			"char_art_"+s,
			"SFX",
			"Art",
			true,
			true);
	}
	
	public bool IsPlayingIdle ()
	{
		// A stopped animator doesn't count as idling, so Breathe will start something.
		if (!art.IsPlaying())
			return false;
		
		string text = art.currentSequence.name;
		
		foreach (string idle in idles)
			if (idle == text)
				return true;
		
		foreach (string reaction in reactions)
			if (reaction == text)
				return true;
		
		if (text == "IdleBreathe") return true;
		
		return false;
	}
	
	void Update ()
	{
		if (blinkTimer > 0f)
		{
			blinkTimer -= Time.deltaTime;
			if (blinkTimer < 0f)
				ResetBlink();
		}
		
		// Eyes swap to the blink layers during the last 0.25 s of each 1 to 3 second countdown.
		if (blinkTimer > 0.25f)
		{
			art.SetLayerVisibility("EyeR", true);
			art.SetLayerVisibility("EyeL", true);
			art.SetLayerVisibility("BlinkR", false);
			art.SetLayerVisibility("BlinkL", false);
		}
		else
		{
			art.SetLayerVisibility("EyeR", false);
			art.SetLayerVisibility("EyeL", false);
			art.SetLayerVisibility("BlinkR", true);
			art.SetLayerVisibility("BlinkL", true);
		}
	}
	
	void HandleAnimation (FateAnimator animator, FateSequenceData sequence)
	{
		// A completed idle or reaction chains into the next Breathe; other sequences, such as
		// JumpUpAndDown or Walk, don't.
		switch (sequence.name)
		{
			case "IdleBreathe":
			case "TailWag":
			case "Look":
			case "Nod":
			case "Wave":
			case "IdleNod":
			case "IdleLaugh":
				Breathe();
				break;
		}
	}
}
