/*
 * A hammock page driven by a 2D physics rocker. Dragging moves a finger body that pushes the
 * rocker, and while no full swing plays, the rocker's angle scrubs the "Swing" animation. Past
 * ±100° with enough angular speed, Spin starts "FullSwing", which HandleAnimation repeats three
 * times before an end sequence that puts the rocker back near 100° and eases it to 70°. A touch on
 * the tap button that ends without moving over 10 units spins; moving further turns it into a
 * drag. After a second of near stillness the rocker is snapped upright and the snoring idle
 * resumes, its volume easing up in idle and down during spins.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class OopsStory2 : StoryPage
{
	public FateAnimator hammock;
	public tk2dUIItem tapButton;
	public tk2dUIItem swipeButton;
	public Transform rocker;
	public GameObject finger;


	bool possibleTap;
	Vector3 tapStart;
	tk2dUIItem swipingButton;
	/// <summary>
	/// Sign of the last spin; positive picks the clockwise end sequence.
	/// </summary>
	int spinDirection = 1;
	/// <summary>
	/// Seconds the rocker has stayed under 10°/s; once past one second, Update stops scrubbing the
	/// swing and FixedUpdate stops counting until motion resets it.
	/// </summary>
	float idleTime;
	/// <summary>
	/// Completed "FullSwing" loops since the last Spin.
	/// </summary>
	int swingCount;
	/// <summary>
	/// Last normalised angle and its change, kept to detect a reversal of direction for the creak
	/// sound.
	/// </summary>
	float prevRockerAngle;
	float prevRockerDelta;
	AudioSource currAudio;

	protected override void AddHandlers()
	{
		base.AddHandlers();

		hammock.AnimationCompleted += HandleAnimation;
		tapButton.OnDown += HandleTapDown;
		tapButton.OnUp += HandleTapUp;
		// The tap button's release also ends dragging, because a tap can turn into a drag in
		// Update.
		tapButton.OnRelease += HandleSwipeRelease;
		swipeButton.OnDown += HandleSwipeDown;
		swipeButton.OnRelease += HandleSwipeRelease;
	}

	protected override void RemoveHandlers()
	{
		base.RemoveHandlers();

		hammock.AnimationCompleted -= HandleAnimation;
		tapButton.OnDown -= HandleTapDown;
		tapButton.OnUp -= HandleTapUp;
		tapButton.OnRelease -= HandleSwipeRelease;
		swipeButton.OnDown -= HandleSwipeDown;
		swipeButton.OnRelease -= HandleSwipeRelease;
	}

	protected override void SetupPage()
	{
		base.SetupPage();
		// The rocker body never sleeps, so it is simulated continuously even while at rest.
		rocker.rigidbody2D.sleepMode = RigidbodySleepMode2D.NeverSleep;
	}

	public override void ResetPage()
	{
		base.ResetPage();

		swingCount = 0;
		rocker.rigidbody2D.angularVelocity = 0.0f;
		rocker.transform.rotation = Quaternion.identity;
		
		hammock.SetSequence("ContinuousIdle");
		rocker.localRotation = Quaternion.identity;
		rocker.rigidbody2D.angularVelocity = 0.0f;
		
		// Hides the finger and drops any drag left over from before the reset.
		StopSwiping();
		if (currAudio != null && currAudio.isPlaying)
		{
			Utilities_ZB.FadeAudio(currAudio, 0.5f, 0.0f, true);
		}
	}

	public override void PlayIntro()
	{
		base.PlayIntro();

		PlayIdle();
	}

	protected override void Update()
	{
		base.Update();
		if (!isActivePage) return;
		// A pending tap becomes a drag once the touch moves more than 10 world units from where it
		// started.
		if (possibleTap)
		{
			Vector3 tapPos = cam.camera.ScreenToWorldPoint(tapButton.Touch.position);
			float dist = (tapPos - tapStart).magnitude;
			if (dist > 10.0f)
			{
				possibleTap = false;
				StartSwiping(tapButton);
			}
		}

		if (!hammock.IsPlaying() || !hammock.currentSequence.name.Contains("FullSwing"))
		{
			if (idleTime < 1.0f)
			{
				float rotation = rocker.localRotation.eulerAngles.z;
				while (rotation > 180.0f) rotation -= 360.0f;
				while (rotation < -180.0f) rotation += 360.0f;

				// Maps -120°..120° onto 0..1, e.g. -10° gives 110/240 ≈ 0.46.
				float percent = (rotation + 120.0f) / 240.0f;
				hammock.SetSequencePercent("Swing", percent);

				if (rotation != prevRockerAngle)
				{
					float delta = prevRockerAngle - rotation;
					// A sign change means the rocker reversed direction; the creak volume is ten
					// times the step's angle change, e.g. 0.05° gives 0.5.
					if (Mathf.Sign( delta ) != Mathf.Sign( prevRockerDelta ))
					{
						float vol = Mathf.Clamp01( Mathf.Abs( delta ) * 10.0f );
						// The integer range excludes 3, so only variants 1 and 2 play.
						SoundManager.instance.PlaySound( "Oops_swing_creak_" + UnityEngine.Random.Range( 1, 3 ), "SFX", "Oops", true, false, 0.0f, 1.0f, vol, true );
					}
					prevRockerAngle = rotation;
					prevRockerDelta = delta;
				}
			
			}
			else if (!hammock.IsPlayingSequence("ContinuousIdle"))
			{
				PlayIdle();
			}
		}

		if (currAudio != null)
		{
			if (hammock.IsPlayingSequence("ContinuousIdle") || hammock.currentSequence.name == "Swing")
			{
				// Each frame closes a fraction 2·deltaTime of the gap to the target, about 3% at
				// 60 fps, so the snore fades up to full in idle or swing and down toward 0.25
				// otherwise.
				currAudio.volume += (1.0f - currAudio.volume) * 2.0f * Time.deltaTime;
			}
			else
			{
				currAudio.volume += (0.25f - currAudio.volume) * 2.0f * Time.deltaTime;
			}
		}
	
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if (!isActivePage) return;
		if (swipingButton != null)
		{
			Vector3 pos = cam.camera.ScreenToWorldPoint(swipingButton.Touch.position);
			finger.rigidbody2D.WakeUp();
			// The finger's velocity is set to this step's displacement rather than a per-second
			// rate; OopsStory2_Finger scales it to size its push.
			Vector2 delta = (Vector2)pos - finger.rigidbody2D.position;
			finger.rigidbody2D.MovePosition(pos);
			finger.rigidbody2D.velocity = delta;
		}

		if (!hammock.IsPlaying() || !hammock.currentSequence.name.Contains("FullSwing"))
		{

			// Slower than 10°/s counts as still; any faster motion resets idleTime.
			if (Mathf.Abs(rocker.rigidbody2D.angularVelocity) < 10.0f)
			{
				if (idleTime < 1.0f)
				{
					idleTime += Time.fixedDeltaTime;
					if (idleTime > 1.0f)
					{
						// After a full second of stillness the rocker is snapped back to upright
						// and at rest.
						rocker.rigidbody2D.angularVelocity = 0.0f;
						rocker.transform.rotation = Quaternion.identity;
						if (!hammock.IsPlayingSequence("ContinuousIdle"))
						{
							PlayIdle();
						}
					}
				}
			}
			else
			{
				idleTime = 0.0f;
			}
			
			float rotation = rocker.localRotation.eulerAngles.z;
			while (rotation > 180.0f) rotation -= 360.0f;
			while (rotation < -180.0f) rotation += 360.0f;

			// Beyond 100° a fast rocker spins the hammock the other way; a slow one is pulled back
			// to 90° instead.
			if (rotation > 100.0f)
			{
				if (Mathf.Abs(rocker.rigidbody2D.angularVelocity) > 100.0f)
				{
					Spin(-1);
				}
				else
				{
					rocker.rigidbody2D.MoveRotation(90.0f);
				}
			}
			if (rotation < -100.0f)
			{
				if (Mathf.Abs(rocker.rigidbody2D.angularVelocity) > 100.0f)
				{
					Spin(1);
				}
				else
				{
					rocker.rigidbody2D.MoveRotation(-90.0f);
				}
			}
		}
	}

	void PlayIdle()
	{
		hammock.Play("ContinuousIdle", FateLoopType.Loop);
		currAudio = SoundManager.instance.PlaySound("char_oops_3_Snoring", "SFX", "Oops", false, true, 0.0f, 1.0f, 1.0f, true);
	}

	void HandleAnimation (FateAnimator animator, FateSequenceData sequence)
	{
		if (sequence.name == "FullSwing")
		{
			swingCount++;
			// Three loops, then the end sequence matching spinDirection.
			if (swingCount >= 3)
			{
				hammock.Play(spinDirection > 0 ? "FullSwingEndCW" : "FullSwingEndCCW");
			}
			else
			{
				hammock.Play("FullSwing");
			}
		}
		if (sequence.name == "FullSwingEndCW")
		{
			// Leaves the swing pose at its 100% end and the rocker at 100°, then moves it to 70°,
			// back inside the ±100° spin limits.
			hammock.SetSequencePercent("Swing", 1.0f);
			rocker.rigidbody2D.WakeUp();
			rocker.transform.localRotation = Quaternion.Euler(0, 0, 100);
			rocker.rigidbody2D.angularVelocity = 0.0f;
			rocker.rigidbody2D.MoveRotation(70);
		}
		if (sequence.name == "FullSwingEndCCW")
		{
			hammock.SetSequencePercent("Swing", 0);
			rocker.rigidbody2D.WakeUp();
			rocker.transform.localRotation = Quaternion.Euler(0, 0, -100);
			rocker.rigidbody2D.angularVelocity = 0.0f;
			rocker.rigidbody2D.MoveRotation(-70);
		}
	}

	void Spin(int direction)
	{
		spinDirection = direction;
		// Each spin restarts the loop count, so it always makes three loops.
		swingCount = 0;
		hammock.Play("FullSwing");
		SoundManager.instance.PlaySound("Oops_hammock_spin", "SFX", "Oops", true, true, 0.0f, 1.0f, 1.0f, true);
	}


	void HandleTapDown()
	{
		tapStart = cam.camera.ScreenToWorldPoint(tapButton.Touch.position);
		possibleTap = true;
	}

	void HandleTapUp()
	{
		// Only a touch that never turned into a drag counts as a tap.
		if (possibleTap)
		{
			Spin(1);
		}
		possibleTap = false;
	}

	void HandleSwipeDown()
	{
		StartSwiping(swipeButton);
	}

	void HandleSwipeRelease()
	{
		StopSwiping();
	}

	void StartSwiping(tk2dUIItem button)
	{
		swipingButton = button;
		finger.SetActive(true);
		Vector3 pos = cam.camera.ScreenToWorldPoint(swipingButton.Touch.position);
		// The finger keeps its own depth and takes only the touch's x and y.
		pos.z = finger.transform.position.z;
		finger.transform.position = pos;
	}

	void StopSwiping()
	{
		swipingButton = null;
		finger.SetActive(false);
	}

}
