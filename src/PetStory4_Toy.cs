/*
 * Plays a thump when two toys collide, louder with impact speed: a relative speed of 500 gives
 * volume 0.5, and anything under 100 stays silent.
 */
using UnityEngine;

public class PetStory4_Toy : StoryItem 
{
	void OnCollisionEnter2D(Collision2D collision)
	{
		if (!isActive){return;}
		
		if (collision.gameObject.GetComponent<PetStory4_Toy>() != null)
		{
			float volume = Mathf.Clamp01(collision.relativeVelocity.magnitude / 1000);
			if (volume > 0.1f)
			{
				SoundManager.instance.PlaySound("sfx_story_hanging_toy_thump_0" + Random.Range(1,5), "SFX", "Pet").volume = volume;	
				print ("VOL: " + volume);
			}
		}

	}
}
