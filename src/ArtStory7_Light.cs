/*
 * Flips a light sprite between LightOn and LightOff when tapped, and also on its own after a
 * random 10 to 20 seconds without a flip; every flip restarts that countdown.
 */
using UnityEngine;

public class ArtStory7_Light : MonoBehaviour
{
	float idleTime;
	
	void Start ()
	{
		ResetIdle();
	}
	
	void Update ()
	{
		if (idleTime > 0)
		{
			idleTime -= Time.deltaTime;
			// Toggle resets idleTime, so the countdown never stays below zero and the cycle
			// repeats.
			if (idleTime < 0)
				Toggle();
		}
	}
	
	void ResetIdle ()
	{
		idleTime = Random.Range(10f, 20f);
	}
	
	void OnEnable ()
	{
		tk2dUIItem item = GetComponent<tk2dUIItem>();
		item.OnDown += HandleOnDown;
	}
	
	void OnDisable ()
	{
		tk2dUIItem item = GetComponent<tk2dUIItem>();
		item.OnDown -= HandleOnDown;
	}
	
	void HandleOnDown ()
	{
		Toggle();
	}
	
	void Toggle ()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		sprite.SetSprite(sprite.CurrentSprite.name == "LightOn" ? "LightOff" : "LightOn");
		
		ResetIdle();
	}
}
