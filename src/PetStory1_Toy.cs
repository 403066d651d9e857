/*
 * Logs every trigger contact and plays a thud when a Dangleball object is entered by the collider
 * named MouseCollider.
 */
using UnityEngine;

public class PetStory1_Toy : MonoBehaviour 
{
	void OnTriggerEnter2D(Collider2D collider)
	{
		print("HIT: " + name + ", " + collider.gameObject.name);

		if (name.Contains("Dangleball") && collider.gameObject.name == "MouseCollider")
		{
			SoundManager.instance.PlaySound("sfx_petstory_puff ball_thud", "SFX", "Pet", true, true, 0f, 1f, 1f, true);
		}
	}
}
