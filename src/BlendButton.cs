/*
 * Drives the blender's start button: holding it plays the blender's blend animations and spin
 * sound while Update raises BlenderGame.juiceSaturation and re-tints the juice, and releasing it
 * lets the loops run to their end and restarts the glow pulse. AnimationComplete listens to both
 * the button's and the blender's animators and moves the blender through BlendUp, BlendLoop and
 * BlendDown. The state is static so that BlenderGame and animation triggers can call StopBlender,
 * RaiseButton and LowerButton. Start must run before the static methods are used.
 */
using UnityEngine;
using DG.Tweening;

public class BlendButton : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake, so it is ready before any Start in the scene calls the static methods.
	/// </summary>
	public static BlendButton instance 		 {	get ; private set;	}
	
	public static FateAnimator animator;
	private static FateAnimator blenderAnim;
	tk2dUIItem uiItem;
	private static FateSprite buttonSprite;
	/// <summary>
	/// Static, so it keeps its value across scene loads; white is the "not yet captured" marker.
	/// </summary>
	private static Color startColor = Color.white;
	/// <summary>
	/// Holds the looping glow tween, so a new one can replace the old one without both running at
	/// once.
	/// </summary>
	private static Sequence tweenSequence;
	
	public Color glowColor;
	public Color downColor;

	private AudioSource currAudio;
	void Awake() 
	{
		instance = this;
	}
	void Start() 
	{
		animator = GetComponent<FateAnimator>();
		animator.AnimationCompleted += AnimationComplete;
		
		blenderAnim = GameObject.Find("Blender").GetComponent<FateAnimator>();
		blenderAnim.AnimationCompleted += AnimationComplete;

		buttonSprite = transform.Find("0-Button Mix").gameObject.GetComponent<FateSprite>();

		//always make sure this is set to the original color, because the game instance isnt destroyed when we go back to the main menu.
		if(startColor == Color.white)
			startColor = buttonSprite.color;

		//clear any existing tween sequence
		if(tweenSequence != null)
			tweenSequence.Kill();

		tweenSequence = DOTween.Sequence();

	}
	void OnEnable() 
	{
		AddListeners();

		//Start subscribes on the first enable; subscribe again on every later enable
		if(animator == GetComponent<FateAnimator>())
		{
			animator.AnimationCompleted += AnimationComplete;
			blenderAnim.AnimationCompleted += AnimationComplete;
		}
	}
	void OnDisable() 
	{
		RemoveListeners();

		animator.AnimationCompleted -= AnimationComplete;
		blenderAnim.AnimationCompleted -= AnimationComplete;

	}
	
	void AddListeners() 
	{
		uiItem = GetComponent<tk2dUIItem>();
		uiItem.OnDown += ButtonDown;
		uiItem.OnUp += ButtonUp;
	}
	void RemoveListeners() 
	{
		uiItem.OnDown -= ButtonDown;
		uiItem.OnUp -= ButtonUp;
	}
	
	void Update() 
	{
		// Saturation climbs 0.5 per second, so a fill from 0 to 1 takes about two seconds of
		// holding, and about 0.03 of status is added per second.
		if(animator.currentSequence.name == "On")
		{
			if(BlenderGame.juiceSaturation < 1.0f)
			{
				BlenderGame.juiceSaturation += Time.deltaTime * 0.5f;
				BlenderGame.instance.AddStatusComplete(Time.deltaTime * 0.03f);
			}
			else //we have just finished the blend, automatically turn it off
			{
				// Clamped, because the last step can overshoot 1.0.
				BlenderGame.juiceSaturation = 1.0f;
				StopBlender();
				LowerButton();
				SoundManager.instance.PlaySound("goobert_game_blender_finish", "SFX", "Goobert", true, true, 0, 1, 1, true);
			}
			BlenderGame.UpdateAllColors();
		}
	}

	/// <summary>
	/// Subscribed to both the button and the blender, so sequence names from either animator arrive
	/// here.
	/// </summary>
	void AnimationComplete(FateAnimator callAnimator, FateSequenceData sequence) 
	{
		bool stopBlending = false;
		// BlendLoop only completes after StopBlender has set its loop type to Once.
		if(sequence.name == "BlendLoop" || animator.currentSequence.name == "Off")
			stopBlending = true;

		if(sequence.name == "BlendUp")
		{
			// BlendUp finishing is when the fruit inside is hidden; the loop only starts if the
			// button was not released during BlendUp.
			BlenderGame.ClearBlenderFruits();
			if(!stopBlending)
				blenderAnim.Play("BlendLoop", FateLoopType.Loop);
		}
		if(stopBlending)
		{
			// Skips this case so that BlendDown finishing does not start itself again.
			if(sequence.name != "BlendDown")
				blenderAnim.Play("BlendDown");
		}
		if(sequence.name == "Raise")
		{
			// Turns back on the collider that LowerButton switched off, so the button takes input
			// again once it has fully risen.
			instance.GetComponent<PolygonCollider2D>().enabled = true;
		}
	}
	void ButtonDown() 
	{
		if(animator.currentSequence.name != "On")
		{
			SoundManager.instance.PlaySound("sfx_blender_button_click_01", "SFX", "Goobert", true, true, 0, 1, 1, true);

			animator.SetSequence("On", 0f, true, FateLoopType.Once);
			Goobert.animator.Play("Blend", FateLoopType.Loop);
			
			// From an empty blender the BlendUp intro plays first, and AnimationComplete then
			// moves on to the loop.
			if(blenderAnim.currentSequence.name == "Empty")
			{
				blenderAnim.Play("BlendUp");
			}
			else
			{
				blenderAnim.Play("BlendLoop", FateLoopType.Loop);
			}
			
			if(SoundManager.instance.isPlayingSound("sfx_blender_spin_01", "SFX", "Goobert"))
			{
				// Cuts off any fade still running from an earlier release before the spin sound
				// starts again.
				DOTween.Kill("FadeAudio",false);
				if(currAudio != null)
					currAudio.Stop();
			}
			
			currAudio = SoundManager.instance.PlaySound("sfx_blender_spin_01", "SFX", "Goobert", false, true, 0, 1, 1, true);
			//need to stop any existing tweens because we may not have the
			//chance to call ButtonUp again in the case that a kill blend time
			//puts us into an off state
			tweenSequence.Kill();
			
			buttonSprite.color = downColor;
		}
	}
	public static void StopBlender()
	{
		if(animator.currentSequence.name == "On")
		{
			// Setting the loop types to Once lets the current loops finish their cycle instead of
			// being cut off, and the blender's completion then leads to BlendDown.
			animator.SetSequence("Off", 0f, true, FateLoopType.Once);
			Goobert.animator.currentLoopType = FateLoopType.Once;
			blenderAnim.currentLoopType = FateLoopType.Once;
		}
	}
	public static void ButtonUp() 
	{
		StopBlender();
		Utilities_ZB.FadeAudio(instance.currAudio, 0.75f, 0f, true);
		buttonSprite.color = startColor;
		
		Glow();
	}
	public static void RaiseButton()
	{
		animator.visible = true;
		animator.Play("Raise");
		Glow();
		SoundManager.instance.PlayVoiceOver("Were Ready To Blend_NEW_3_Goobert", "Goobert", 0, false, false);
	}
	public static void LowerButton()
	{
		instance.GetComponent<PolygonCollider2D>().enabled = false;
		animator.Play("Lower");
		SoundManager.instance.PlayVoiceOver("Woah What A Ride_3_Crumbsters", "Goobert", 0, false, false);
	}
	public static void Glow()
	{
		tweenSequence.Kill();
		tweenSequence = DOTween.Sequence();
		buttonSprite.color = startColor;
		// Fades from the start color to glowColor over 0.5 s, and the endless yoyo (-1 loops)
		// makes a pulse that lasts one second.
		tweenSequence.Append (DOTween.To(() => buttonSprite.color, x => buttonSprite.color = x, instance.glowColor, 0.5f).SetEase(Ease.InOutSine));
		tweenSequence.SetLoops(-1, LoopType.Yoyo);
		tweenSequence.Play();
	}

}
