/*
 * Animates a gallery creature that idles, walks back and forth at random, and plays a tap reaction
 * with a sound chosen by its GameObject name. While no animation plays, a 1 to 3 second timer runs
 * down. It then starts a looping walk or a single Idle, with even odds. Each walk reverses
 * direction and mirrors the sprite. During Walk the creature moves every frame. Its collider is
 * off during Tap, so it can't be tapped again mid-reaction.
 */
using UnityEngine;

public class ArtStory7_Monster : MonoBehaviour
{
	public tk2dUIItem item;
	public FateAnimator fateAnimator;
	
	public float speed = 1;
	public int facingDirection = 1;
	public int walkLoops = 1;
	
	int direction = 1;
	/// <summary>
	/// The starting value is replaced by a 1 to 3 second one in Awake.
	/// </summary>
	float idleTimer = 999;
	
	Vector3 originalPosition;
	
	void Awake ()
	{
		originalPosition = this.transform.localPosition;
		ResetIdle();
	}
	
	void OnEnable ()
	{
		item.OnClick += HandleOnClick;
		fateAnimator.AnimationCompleted += HandleAnimator;
	}
	
	void OnDisable ()
	{
		item.OnClick -= HandleOnClick;
		fateAnimator.AnimationCompleted -= HandleAnimator;
	}
	
	void Update ()
	{
		// The timer only runs while nothing is playing, so each walk or idle finishes before the
		// next is chosen.
		if(!fateAnimator.IsPlaying() && idleTimer > 0)
		{
			idleTimer -= Time.deltaTime;
			
			if (idleTimer < 0)
			{
				if (Random.value > 0.5f)
				{
					fateAnimator.Play("Walk", FateLoopType.Loop, walkLoops);
					if (renderer.isVisible && this.gameObject.name == "MrDragonBall")
						SoundManager.instance.PlaySound(
							"sfx_art_7_croc_01",
							"SFX",
							"Art",
							true, false, 0.5f);
					
					direction *= -1;
					
					Vector3 temp = this.transform.localScale;
					// Sets scale x to exactly +1 or -1, dropping any other x magnitude, to mirror
					// the sprite.
					temp.x = direction;
					this.transform.localScale = temp;
				}
				else
				{
					fateAnimator.Play("Idle");
				}
				
				ResetIdle();
			}
		}
		
		if(fateAnimator.IsPlaying() && fateAnimator.currentSequence.name == "Walk")
		{
			// The per-frame step is speed × direction × facingDirection along the transform's
			// right vector; facingDirection lets art drawn facing the other way still walk the
			// right way.
			this.transform.Translate(this.transform.right*speed*direction*facingDirection);
		}
		
		collider2D.enabled = !fateAnimator.IsPlayingSequence("Tap");
	}
	
	void HandleOnClick ()
	{
		if (!fateAnimator.IsPlayingSequence("Tap"))
		{
			fateAnimator.Play("Tap");
			
			switch (this.gameObject.name)
			{
				case "MrScarfyNeck":
					SoundManager.instance.PlaySound(
						"sfx_art_7_fall_01",
						"SFX",
						"Art",
						true, true);
					break;
				case "MrEyeballSlug":
					SoundManager.instance.PlaySound(
						"sfx_art_7_slug_01",
						"SFX",
						"Art",
						true, true);
					break;
				case "MrDragonBall":
					SoundManager.instance.PlaySound(
						"sfx_art_7_croc_02",
						"SFX",
						"Art",
						true, true);
					break;
			}
		}
	}
	
	void ResetIdle()
	{
		idleTimer = Random.Range(1f, 3f);
	}
	
	public void ResetMonster()
	{
		this.transform.localPosition = originalPosition;
		ResetIdle();
	}
	
	void HandleAnimator (FateAnimator animator, FateSequenceData sequence)
	{
	}
}
