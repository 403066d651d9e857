/*
 * Holds one tappable puddle whose sprite grows through the stages Puddle1 to Puddle5 as splashes
 * land on it. PlaySplash shows and restarts the splash animation. Each animation event in it
 * advances the stage by one, up to the fifth, and completion hides the splash. ResetState returns
 * to stage one.
 */
using UnityEngine;

public class ArtStory6_Puddle : MonoBehaviour
{
	public tk2dUIItem item;
	public tk2dSprite puddle;
	public tk2dSpriteAnimator splash;
	
	int puddleIndex;
	
	void OnEnable ()
	{
		splash.AnimationCompleted += HandleSplash;
		splash.AnimationEventTriggered += HandleSplashTrigger;
	}
	
	void OnDisable ()
	{
		splash.AnimationCompleted -= HandleSplash;
		splash.AnimationEventTriggered -= HandleSplashTrigger;
	}
	
	public void ResetState ()
	{
		splash.gameObject.SetActive(false);
		item.enabled = true;
		
		puddleIndex = 0;
		AdjustPuddle();
	}
	
	void AdjustPuddle ()
	{
		puddle.SetSprite("Puddle"+(puddleIndex+1));
	}
	
	public void PlaySplash ()
	{
		splash.gameObject.SetActive(true);
		
		tk2dSpriteAnimationClip clip = splash.GetClipByName("PuddleSplash");
		// Resetting to the first frame lets a new splash restart even while an earlier one is
		// still playing.
		splash.StopAndResetFrame();
		splash.Play(clip);
	}
	
	void HandleSplash (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		splash.gameObject.SetActive(false);
	}
	
	void HandleSplashTrigger (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int trigger)
	{
		puddleIndex++;
		if (puddleIndex > 4) puddleIndex = 4;
		AdjustPuddle();
	}
}
