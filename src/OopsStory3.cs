/*
 * An alarm-clock page. A hammock tap sets canSnore, and the next "Snore" trigger plays "TapSnore"
 * and starts SpazSnore, which spawns three drifting Z sprites. A clock tap while the hammock idles
 * or snores starts the ring and "SpazzStart"; when that sequence completes, StartSpaz launches the
 * Spaz body in a random diagonal and lets it bounce under physics, with a trail chasing it. A
 * clock tap during "RingLoop" makes StopSpaz tween the body home, and ReachedEnd then hides it and
 * plays "SpazzEnd" before idling again. The Sleepies list is shared by SpawnSleepy, which adds to
 * it, MoveSleepies, which ages and removes entries, and ResetPage, which clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class OopsStory3 : StoryPage
{
	public FateAnimator FateHammock;
	public FateAnimator FateSpaz;
	public FateAnimator FateClock;

	public tk2dUIItem ItemClock;
	public tk2dUIItem ItemHammock;

	public Rigidbody2D BodySpaz;
	public Transform SpazHome;
	public OopsStory3_Spaz Spaz;
	public TrailRenderer SpazTrail;

	public GameObject SleepyZPrefab;
	public Transform SleepyZAnchor;
	/// <summary>
	/// Grows by 0.25 per spawned Z; times π/2 it gives each new Z a time offset π/8 larger, so its
	/// sway leads the previous one by π/4 radians.
	/// </summary>
	private float currentOffset;

	private List<SleepyZ> Sleepies;
	private Vector2 prevPos;
	private bool canSnore;
	private AudioSource currAudio;
	private AudioSource spazLoop;

	protected override void AddHandlers()
	{
		ItemClock.OnClickUIItem += HandleOnClickUIItem;
		ItemHammock.OnClickUIItem += HandleOnClickUIItem;
		FateClock.AnimationCompleted += AnimCompleteClock;
		FateHammock.AnimationCompleted += AnimCompleteHammock;
		FateHammock.AnimationEventTriggered += AnimTriggerHammock;

		base.AddHandlers();
	}

	protected override void RemoveHandlers()
	{
		ItemClock.OnClickUIItem -= HandleOnClickUIItem;
		ItemHammock.OnClickUIItem -= HandleOnClickUIItem;
		FateClock.AnimationCompleted -= AnimCompleteClock;
		FateHammock.AnimationCompleted -= AnimCompleteHammock;
		FateHammock.AnimationEventTriggered -= AnimTriggerHammock;

		base.RemoveHandlers();
	}

	protected override void SetupPage()
	{
		base.SetupPage();
	}

	public override void ResetPage()
	{
		canSnore = false;
		SpazTrail.enabled = false;

		// Destroys any Zs still floating before starting a fresh list.
		if (Sleepies != null)
		{
			foreach(SleepyZ z in Sleepies)
			{
				Destroy(z.obj.gameObject);
			}
		}
		Sleepies = new List<SleepyZ>();


		// The Spaz body ends the reset parked at its home position, kinematic, still and inactive.
		BodySpaz.gameObject.SetActive(true);
		FateHammock.SetSequence("ContinuousIdle");
		FateSpaz.SetSequence("SpazzLoop");
		FateClock.SetSequence("Default");

		BodySpaz.velocity = Vector2.zero;
		BodySpaz.isKinematic = true;
		BodySpaz.transform.localPosition = SpazHome.localPosition;
		BodySpaz.gameObject.SetActive(false);

		base.ResetPage();

		if (currAudio != null && currAudio.isPlaying)
		{
			Utilities_ZB.FadeAudio(currAudio, 0.5f, 0.0f, true);
		}

		if (spazLoop != null)
		{
			spazLoop.Stop();
		}
	}

	public override void PlayIntro()
	{
		FateHammock.Play("ContinuousIdle", FateLoopType.Loop);

		base.PlayIntro();
	}

	protected override void Update()
	{
		base.Update();

		if (!isActivePage) return;

		// Every frame the hammock is in "ContinuousIdle", the snoring loop is requested again and
		// the returned source is kept in currAudio.
		if (FateHammock.currentSequence.name == "ContinuousIdle")
		{
			currAudio = SoundManager.instance.PlaySound("char_oops_3_Snoring", "SFX", "Oops", false, true, 0.0f, 1.0f, 1.0f, true);
		}

		MoveSleepies();
		LerpTrail();
	}

	protected override void FixedUpdate()
	{
		// SpazRotate runs per physics step, where Time.deltaTime reads as the fixed timestep.
		SpazRotate();
	}

	void LerpTrail()
	{
		float lerpSpeed = 10.0f;
		// The trail chases the body 5 units deeper in z, closing 10·deltaTime of the gap each
		// frame, about a sixth at 60 fps.
		SpazTrail.transform.localPosition = Vector3.Lerp(SpazTrail.transform.localPosition, new Vector3(BodySpaz.transform.localPosition.x, BodySpaz.transform.localPosition.y, BodySpaz.transform.localPosition.z + 5), Time.deltaTime * lerpSpeed);
		SpazTrail.transform.localRotation = Quaternion.Lerp(SpazTrail.transform.localRotation, BodySpaz.transform.localRotation, Time.deltaTime * lerpSpeed);
	}

	void SpazRotate()
	{
		Vector2 dif = (Vector2)BodySpaz.transform.localPosition - prevPos;
		// Heading of the last step's movement in degrees; subtracting 90 turns the local up axis
		// toward it, e.g. moving right (0°) gives -90°.
		float angle = (Mathf.Atan2(dif.y, dif.x)) * 180.0f / Mathf.PI;
		float lerpSpeed = 20.0f;
		BodySpaz.transform.localRotation = Quaternion.Lerp(BodySpaz.transform.localRotation, Quaternion.Euler(0, 0, angle - 90), Time.deltaTime * lerpSpeed);
		prevPos = BodySpaz.transform.localPosition;
	}

	void StartSpaz()
	{
		BodySpaz.transform.localPosition = SpazHome.localPosition;
		BodySpaz.gameObject.SetActive(true);
		prevPos = BodySpaz.transform.localPosition;
		FateSpaz.Play("SpazzLoop", FateLoopType.Loop);
		BodySpaz.isKinematic = false;
		SpazTrail.enabled = true;
		float force = 10000.0f;
		// An impulse of 10000 on each axis with random signs, so the launch follows one of four
		// diagonals.
		BodySpaz.AddForce(Vector2.up * force * (UnityEngine.Random.value > 0.5f ? 1 : -1) + Vector2.right * force * (UnityEngine.Random.value > 0.5f ? 1 : -1), ForceMode2D.Impulse);
	}

	void StopSpaz()
	{
		// Physics is switched off first so the tweens alone move the body; ReachedEnd fires after
		// the 0.25 s move, while the rotation tween runs to 0.5 s.
		BodySpaz.velocity = Vector2.zero;
		BodySpaz.isKinematic = true;
		BodySpaz.transform.DOLocalMove(SpazHome.localPosition, 0.25f).SetEase(Ease.Linear).OnComplete(ReachedEnd);
		BodySpaz.transform.DOLocalRotate(Vector3.zero, 0.5f).SetEase(Ease.OutCubic);
	}

	void ReachedEnd()
	{
		SpazTrail.enabled = false;
		BodySpaz.transform.localPosition = SpazHome.localPosition;
		BodySpaz.gameObject.SetActive(false);
		FateHammock.Play("SpazzEnd");
		SoundManager.instance.PlaySound("char_oops_3_SpazzEnd", "SFX", "Oops", true, true, 0.0f, 1.0f, 1.0f, true);
		if (spazLoop != null)
		{
			spazLoop.Stop();
		}
	}

	void MoveSleepies()
	{
		for (int i = 0; i < Sleepies.Count; i++)
		{
			// Each Z sways ±100 units in x, rises 150 units per second and shrinks from full scale
			// to zero over its 5 s life.
			float offsetX = Mathf.Sin((Time.time + Sleepies[i].timeOffset) * 2) * 100;
			Sleepies[i].obj.localPosition = new Vector3(offsetX, Sleepies[i].obj.localPosition.y + 150.0f * Time.deltaTime, Sleepies[i].obj.localPosition.z);
			Sleepies[i].obj.localScale = Vector3.one * (Sleepies[i].duration / 5.0f);

			// The entry is copied out, changed and stored back so the new duration holds even if
			// SleepyZ is a value type.
			SleepyZ thisZ = Sleepies[i];
			thisZ.duration -= Time.deltaTime;
			Sleepies[i] = thisZ;

			if (Sleepies[i].duration < 0.0f)
			{
				Destroy(Sleepies[i].obj.gameObject);
				Sleepies.RemoveAt(i);
				// Stepping back keeps the element shifted into slot i from being skipped.
				i--;
			}
		}
	}
	
	IEnumerator SpazSnore()
	{
		SpawnSleepy();
		yield return new WaitForSeconds(0.5f);
		SpawnSleepy();
		yield return new WaitForSeconds(0.5f);
		SpawnSleepy();
	}

	void SpawnSleepy()
	{
		GameObject sleepy = (GameObject)Instantiate(SleepyZPrefab);
		sleepy.name = "SleepyZ";
		sleepy.transform.parent = SleepyZAnchor;
		sleepy.transform.localPosition = Vector3.zero;
		// Puts the Z and its children on this page's layer.
		Utilities_ZB.SetLayerRecursive(sleepy, this.gameObject.layer);
		tk2dSprite zSprite = sleepy.GetComponent<tk2dSprite>();
		zSprite.color = new Color(1, 1, 1, 0);
		// Fades in over 0.5 s, then fades out from 2 s to 4 s, before the 5 s life ends and
		// MoveSleepies destroys it.
		DOTween.ToAlpha(()=> zSprite.color, x => zSprite.color = x, 1.0f, 0.5f);
		DOTween.ToAlpha(()=> zSprite.color, x => zSprite.color = x, 0.0f, 2.0f).SetDelay(2.0f);
		Sleepies.Add(new SleepyZ(sleepy.transform, 5.0f, currentOffset * Mathf.PI / 2));
		currentOffset += 0.25f;
	}

	void AnimCompleteClock(FateAnimator fateAnim, FateSequenceData fateData)
	{
		switch(fateData.name)
		{
		case "StartRing":
			fateAnim.Play("RingLoop", FateLoopType.Loop);
			break;
		case "StopRing":
			fateAnim.SetSequence("Default");
			break;
		}

	}

	void AnimCompleteHammock(FateAnimator fateAnim, FateSequenceData fateData)
	{
		switch(fateData.name)
		{
		case "TapSnore":
			fateAnim.Play("ContinuousIdle", FateLoopType.Loop);
			break;
		case "SpazzStart":
			// Clearing canSnore keeps an earlier hammock tap from causing a snore once the Spaz
			// sequence begins.
			canSnore = false;
			fateAnim.Play("SpazzLoop");
			StartSpaz();
			break;
		case "SpazzEnd":
			fateAnim.Play("ContinuousIdle", FateLoopType.Loop);
			break;
		}
	}

	void AnimTriggerHammock(FateAnimator fateAnim, FateSequenceData fateData, FateTriggerData fateTrigger)
	{
		switch(fateTrigger.name)
		{
		case "Snore":
			// canSnore is used up by one trigger, so each hammock tap gives at most one snore.
			if (canSnore)
			{
				canSnore = false;
				StartCoroutine(SpazSnore());
				FateHammock.Play("TapSnore");
			}
			break;
		}
	}

	void HandleOnClickUIItem(tk2dUIItem obj)
	{
		switch(obj.name)
		{
		case "FateHammock":
			// Taps are ignored while the Spaz sequence or a tap snore is playing.
			if (FateHammock.currentSequence.name != "SpazzStart" && FateHammock.currentSequence.name != "SpazzLoop" && FateHammock.currentSequence.name != "SpazzEnd" && FateHammock.currentSequence.name != "TapSnore")
			{
				canSnore = true;
			}
			break;
		case "FateClock":
			// Starting the ring needs the clock at rest and the hammock idle or tap-snoring; a tap
			// during "StartRing" or "StopRing" does nothing.
			if (FateClock.currentSequence.name != "StartRing" && FateClock.currentSequence.name != "RingLoop" && FateClock.currentSequence.name != "StopRing")
			{
				if (FateHammock.currentSequence.name == "ContinuousIdle" || FateHammock.currentSequence.name == "TapSnore")
				{
					FateHammock.Play("SpazzStart");
					FateClock.Play("StartRing");
					if (currAudio != null && currAudio.isPlaying)
					{
						currAudio.Stop();
					}
					currAudio = SoundManager.instance.PlaySound("Oops_alarm_loop", "SFX", "Oops", false, true, 0.0f, 1.0f, 1.0f, true);
					// spazLoop is kept apart from currAudio so ReachedEnd or ResetPage can stop
					// the holler on its own.
					spazLoop = SoundManager.instance.PlaySound("char_oops_3_holler_loop", "SFX", "Oops", false, true, 0.0f, 1.0f, 1.0f, true);
				}
			}

			// Only a tap during "RingLoop" stops the Spaz; the tap that started the ring leaves
			// the clock in "StartRing", so this check fails on it.
			if (FateClock.currentSequence.name == "RingLoop")
			{
				StopSpaz();
				FateClock.Play("StopRing");
				if (currAudio != null && currAudio.isPlaying)
				{
					currAudio.Stop();
				}
			}

			break;
		}
	}
}
