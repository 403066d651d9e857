/*
 * Runs the sleeping-pet story page. PlayIntro clears leftover Z sprites, loops the sleep animation
 * and starts a looping snore, which TurnPage fades out. While the page is active, Update drags
 * MouseBody to the cursor and forwards presses on the dangle ball as clicks. It also spawns
 * floating Z sprites every 1 to 1.5 seconds; these sway, rise and shrink, and are destroyed after
 * five seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PetStory1 : StoryPage  
{
	public GameObject SleepyZPrefab;
	public Transform SleepyZAnchor;
	public Rigidbody2D MouseBody;
	public FateAnimator PetFate;

	private float currentOffset = 0f;
	private float SleepyZTimer = 0f;
	/// <summary>
	/// Created in PlayIntro; Update reads it every active frame.
	/// </summary>
	private List<SleepyZ> Sleepies;
	private AudioSource currAudio;

	protected override void Start()
	{
		base.Start();
		ScreenFader.PlayScreenMusic("PetStory");
	}

	protected override void AddHandlers()
	{
		base.AddHandlers();		
	}

	protected override void RemoveHandlers()
	{
		base.RemoveHandlers();		
	}

	protected override void SetupPage()
	{
		base.SetupPage();
	}
	
	public override void ResetPage()
	{
		PetFate.SetSequence("SleepLoop", 0f, true, FateLoopType.Once, -1);
		base.ResetPage();
	}
	
	public override void TurnPage()
	{
		base.TurnPage();

		if (currAudio != null && currAudio.isPlaying)
		{
			Utilities_ZB.FadeAudio(currAudio, 0.5f, 0f, true);
		}
	}
	
	public override void PlayIntro()
	{
		//Delete extra sleepyz
		if (Sleepies != null)
		{
			foreach (SleepyZ sleepy in Sleepies)
			{
				Destroy(sleepy.obj.gameObject);
			}
		}
		Sleepies = new List<SleepyZ>();

		//Start sleep animation
		PetFate.Play("SleepLoop", FateLoopType.Loop);
		base.PlayIntro();

		currAudio = SoundManager.instance.PlaySound("sfx_story_snore_loop", "SFX", "Pet", false, true, 0f, 1f, 1f, true);
	}

	protected override void EnablePhysics()
	{
		// The fixed timestep set below applies to every physics object in the scene, not only this
		// page's ropes.
		base.EnablePhysics();

		//Make sure the bendy ropes are snappy
		Time.fixedDeltaTime = 0.001f;
	}

	void SpawnSleepyZ()
	{
		GameObject sleepy = Instantiate(SleepyZPrefab) as GameObject;
		sleepy.name = "SleepyZ";
		sleepy.transform.parent = SleepyZAnchor;
		sleepy.transform.localPosition = Vector3.zero;

		tk2dSprite sprite = sleepy.GetComponent<tk2dSprite>();
		sprite.color = new Color(1, 1, 1, 0);
		// Alpha rises to full over 0.5 s. The second tween waits 2 s and then fades to zero over 2
		// s, so the sprite is invisible from 4 s, before its 5 s lifetime ends.
		DOTween.ToAlpha(() => sprite.color, x=> sprite.color = x, 1f, 0.5f);
		DOTween.ToAlpha(() => sprite.color, x=> sprite.color = x, 0f, 2f).SetDelay(2f);

		// As currentOffset steps 0 to 1 in quarters and wraps to 0, the phase offset goes 0, π/8,
		// π/4, 3π/8, π/2.
		Sleepies.Add(new SleepyZ(sleepy.transform, 5f, currentOffset*Mathf.PI*.5f));

		currentOffset += 0.25f;
		if (currentOffset > 1f)
		{
			currentOffset = 0f;
		}
	}

	void CheckRaycast()
	{
		// A zero direction turns the cast into a point test at the cursor; only the first hit
		// named PetStory1_Dangleball is clicked.
		RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
		foreach(RaycastHit2D hit in hits)
		{
			if (hit.collider.name == "PetStory1_Dangleball")
			{
				hit.collider.GetComponent<tk2dUIItem>().SimulateClick();
				break;
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		if (!isActivePage)
		{
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			CheckRaycast();
			MouseBody.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}

		if (Input.GetMouseButton(0))
		{

			MouseBody.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}

		if (Input.GetMouseButtonUp(0))
		{

		}

		SleepyZTimer -= Time.deltaTime;
		if (SleepyZTimer < 0)
		{
			SleepyZTimer = Random.Range(1f, 1.5f);
			SpawnSleepyZ();
		}

		for (int i = 0; i < Sleepies.Count; i++)
		{
			// Sways between -100 and 100 local x while climbing 150 units per second; scale falls
			// from 1 toward 0 as duration counts down from 5.
			float xPos = Mathf.Sin((Time.time+Sleepies[i].timeOffset)*2f)*100;
			Sleepies[i].obj.localPosition = new Vector3(xPos, Sleepies[i].obj.localPosition.y+150*Time.deltaTime, Sleepies[i].obj.localPosition.z);
			Sleepies[i].obj.localScale = Vector3.one*(Sleepies[i].duration/5f);

			// SleepyZ is a struct and C# does not allow assigning a field of one returned by a
			// list indexer, so it is copied, changed and stored back.
			SleepyZ oz = Sleepies[i];
			oz.duration = Sleepies[i].duration - Time.deltaTime;
			Sleepies[i] = oz;

			if (Sleepies[i].duration < 0)
			{
				Destroy(Sleepies[i].obj.gameObject);
				// Stepping i back keeps the element that slides into this slot from being skipped.
				Sleepies.RemoveAt(i);
				i--;
			}
		}
	}
}

/// <summary>
/// Per-sprite record of its transform, remaining lifetime in seconds and sine phase offset.
/// </summary>
public struct SleepyZ
{
	public Transform obj;
	public float duration;
	public float timeOffset;

	public SleepyZ(Transform _obj, float _duration, float _timeOffset)
	{
		obj = _obj;
		duration = _duration;
		timeOffset = _timeOffset;
	}
}
