/*
 * Makes a toy react to hits and shaking. A hit from the collider named "ToyHitter" adds pet status
 * and plays hit, squeak and jingle sounds, and a hard floor impact also jingles. Vertical shaking
 * while an item is in hand builds a shake value that starts a looping jingle, which fades out once
 * the shake drains.
 */
using UnityEngine;

public class CatToy : MonoBehaviour 
{
	bool isLooping;
	AudioSource currAudio;
	AudioSource hitAudio;

	float shakeAmount;
	Vector3 prevPos;

	PetObject petObj;

	// Use this for initialization
	void Start () 
	{
		prevPos = transform.position;
	}

	void OnCollisionEnter (Collision collision) 
	{
		if(collision.collider.name == "ToyHitter")
		{
			PetGame.instance.AddStatusComplete(0.002f);

			if(!isLooping)
				PlaySingleJingle();

			if(hitAudio == null)
			{
				// hitAudio stays set until Update sees the clip finish, so hit sounds never
				// overlap. The int range picks clip 1 to 4, and the squeak has a one in four
				// chance.
				hitAudio = SoundManager.instance.PlaySound("toy_hit_" + UnityEngine.Random.Range(1, 5), "SFX", "Pet");

				if(UnityEngine.Random.Range(0, 4) == 0)
					SoundManager.instance.PlaySound("toy_squeak_" + UnityEngine.Random.Range(1, 3), "SFX", "Pet", true, true);
			}
		}

		if(collision.collider.name.Contains("Floor"))
		{
			if(collision.relativeVelocity.magnitude > 2000)
				PlaySingleJingle();
		}
	}

	public void PlaySingleJingle()
	{
		if(!SoundManager.instance.isPlayingSound("toy_jingle", "SFX", "Pet"))
			SoundManager.instance.PlaySound("toy_jingle", "SFX", "Pet", true, true);
	}

	public void PlayJingleLoop()
	{
		if(!SoundManager.instance.isPlayingSound("toy_jingle_loop", "SFX", "Pet"))
			currAudio = SoundManager.instance.PlaySound("toy_jingle_loop", "SFX", "Pet", false, true);

		isLooping = true;
	}

	// Update is called once per frame
	void Update () 
	{
		if(!isLooping && currAudio != null && currAudio.isPlaying)
			Utilities_ZB.FadeAudio(currAudio, 0.25f, 0, true);

		// Shake grows with vertical travel per frame but drains at 20 per second, so only
		// sustained shaking passes 1. When it drops to zero the loop flag clears, and the next
		// frame fades the loop.
		if(PetGame.itemInHand != null && shakeAmount < 1.5)
			shakeAmount += Mathf.Abs(prevPos.y - transform.position.y) * Time.deltaTime * 5;

		if(shakeAmount > 1)
			PlayJingleLoop();

		if(shakeAmount > 0)
		{
			shakeAmount -= Time.deltaTime * 20;

			if(shakeAmount <= 0)
				isLooping = false;
		}		

		if(hitAudio != null && !hitAudio.isPlaying)
			hitAudio = null;

		prevPos = transform.position;
	}
}
