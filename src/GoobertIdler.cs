/*
 * Runs a character's idle loop on its FateAnimator. Breathe picks either a random idle or the
 * breathe sequence, and React plays a random reaction unless an idle or reaction is already
 * running. When any of these sequences completes, HandleAnimation calls Breathe again, so the loop
 * keeps itself going for as long as the component is enabled. Update runs a separate blink timer
 * that swaps the eye and blink layers. The current character sound is kept so that each new
 * sequence cuts off the previous voice clip.
 */
using UnityEngine;

public class GoobertIdler : MonoBehaviour
{
	public string[]	reactions;
	public string[] idles;
	public string	charSoundPrefix;
	public string	idleBreatheName;
	public float	blinkMin = 2F;
	public float	blinkMax = 5F;
	public int		idleOdds = 6;
	
	private FateAnimator goobert;
	private Randomizer reactionRandomizer;
	private Randomizer idleRandomizer;
	private Randomizer idleSoundRandomizer;
	private float blinkTimer = 999; // high starting value to make sure blinking does not happen instantly
	private AudioSource charSound;
	
	public void Awake()
	{
		goobert = GetComponent<FateAnimator>();
		
		// setup randomizers
		idleRandomizer = new Randomizer();
		// Breathe plays an idle only when this int pool draws 0, so idleOdds sets how rarely an
		// idle replaces a plain breath.
		idleRandomizer.AddInts(0, idleOdds);
		if (idles != null) idleRandomizer.AddStrings(idles);
		
		idleSoundRandomizer = new Randomizer();
		// This pool is used only to number the "IdleGlasses" sound variants.
		idleSoundRandomizer.AddInts(1, 4);
		
		reactionRandomizer = new Randomizer();
		if (reactions != null) reactionRandomizer.AddStrings(reactions);
		
		// reset blink
		ResetBlink();
	}
	
	private void OnEnable()
	{
		// Pages disable this component on reset, and removing the handler in OnDisable means
		// completed sequences stop calling Breathe.
		goobert.AnimationCompleted += HandleAnimation;
	}
	
	private void OnDisable()
	{
		goobert.AnimationCompleted -= HandleAnimation;
	}
	
	private void ResetBlink()
	{
		blinkTimer = Random.Range(blinkMin, blinkMax);
	}
	
	public void ResetBreathe()
	{
		goobert.SetSequence(idleBreatheName);
	}
	
	public void Breathe()
	{
		// Does nothing while a sequence from the lists or the breathe sequence is playing, so
		// repeated calls never restart it.
		if (!IsPlayingIdle())
		{
			// random idle
			if (idles != null && idles.Length > 0 && idleRandomizer.RandomInt() == 0)
			{
				// play idle
				string idlename = idleRandomizer.RandomString();
				goobert.Play(idlename);
				
				// The animation plays under the plain name, but the sound gets a two-digit suffix:
				// a draw of 3 gives "IdleGlasses_03".
				if (idlename == "IdleGlasses")
				{
					idlename = idlename + "_" + idleSoundRandomizer.RandomInt().ToString("00");
				}
				
				PlayCharSound(idlename);
			}
			else
			{
				// play breathe
				goobert.Play(idleBreatheName);
				PlayCharSound(idleBreatheName);
			}
		}
	}
	
	public void React()
	{
		// A reaction may interrupt breathing but not a running idle or reaction. Otherwise the
		// call falls back to Breathe, which then does nothing if such a sequence is already
		// playing.
		if (reactions != null && reactions.Length > 0 && (!IsPlayingIdle() || goobert.currentSequence.name == idleBreatheName))
		{
			string name = reactionRandomizer.RandomString();
			
			goobert.Play(name);
			PlayCharSound(name);
		}
		else
		{
			Breathe();
		}
	}
	
	public bool IsPlayingIdle()
	{
		// When nothing is playing the result is false, which lets Breathe start something.
		if (!goobert.IsPlaying()) return false;
		string name = goobert.currentSequence.name;
		
		// check idles
		if (idles != null)
		{
			foreach (string s in idles)
			{
				if (s == name) return true;
			}
		}
		
		// check reactions
		if (reactions != null)
		{
			foreach (string s in reactions)
			{
				if (s == name) return true;
			}
		}
		
		// check breathe
		if (name == idleBreatheName)
		{
			return true;
		}
		
		return false;
	}
	
	private void Update()
	{
		// update blink timer
		if (blinkTimer > 0)
		{
			blinkTimer -= Time.deltaTime;
			// Once the countdown drops below zero a new interval starts, so blinks repeat. The
			// blink itself shows during the last 0.25 s of each interval.
			if (blinkTimer < 0)
			{
				ResetBlink();
			}
		}
		
		// update blink
		if (blinkTimer > 0.25f)
		{
			goobert.SetLayerVisibility("EyeR", true);
			goobert.SetLayerVisibility("EyeL", true);
			goobert.SetLayerVisibility("BlinkR", false);
			goobert.SetLayerVisibility("BlinkL", false);
		}
		else
		{
			// EyeR is still visible only on the first frame of a blink, so the sound plays once
			// per blink.
			if (goobert.GetLayerVisibility("EyeR"))
			{
				// play blink sound
				SoundManager.instance.PlaySound("char_goobert_Blink", "SFX", "Goobert", true, true);
			}
			
			goobert.SetLayerVisibility("EyeR", false);
			goobert.SetLayerVisibility("EyeL", false);
			goobert.SetLayerVisibility("BlinkR", true);
			goobert.SetLayerVisibility("BlinkL", true);
		}
	}
	
	private void HandleAnimation(FateAnimator animator, FateSequenceData sequence)
	{
		// A completion of the breathe sequence, an idle or a reaction starts the next breath. Any
		// other sequence is left alone, so outside code can drive the animator.
		string name = sequence.name;
		
		// rebreathe if we're done with animations
		if (name == idleBreatheName)
		{
			Breathe();
			return;
		}
		
		if (idles != null)
		{
			foreach (string s in idles)
			{
				if (s == name)
				{
					Breathe();
					return;
				}
			}
		}
		
		if (reactions != null)
		{
			foreach (string s in reactions)
			{
				if (s == name)
				{
					Breathe();
					return;
				}
			}
		}
	}
	
	private void PlayCharSound(string s)
	{
		// Stops the previous clip first so that voices never overlap.
		if (charSound != null) charSound.Stop();
		charSound = SoundManager.instance.PlaySound(charSoundPrefix + s, "SFX", "Goobert", true, true);
	}
}
