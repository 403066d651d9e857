using UnityEngine;
using DG.Tweening;

/// <summary>
/// Feeding page: food dragged near Oops's open mouth is eaten, chewed and swallowed, then one
/// random payoff plays before feeding is allowed again.
/// </summary>
public class OopsStory4 : StoryPage
{
	public FateAnimator oops;
	public OopsStory4_Food[] foods;
	public Transform mouthPos;
	public ParticleSystem burpParticles;
	public ParticleSystem burpGasParticles;
	public ParticleSystem chomp1;
	public ParticleSystem chomp2;

	OopsStory4_Food dragFood;
	OopsStory4_Food eatFood;

	Vector3 dragOffset;
	Randomizer eatRandomizer;
	Randomizer openRandomizer;

	/// <summary>
	/// Starts far above the 0.125 blink threshold so the eyes stay open until ResetPage seeds a
	/// real timer.
	/// </summary>
	float blinkTimer = 999;

	protected override void AddHandlers()
	{
		base.AddHandlers();

		foreach (var food in foods) {
			food.item.OnDownUIItem += HandleItemDown;
			food.item.OnReleaseUIItem += HandleItemRelease;
		}

		oops.AnimationCompleted += HandleAnimation;
		oops.AnimationEventTriggered += HandleTrigger;
	}

	protected override void RemoveHandlers()
	{
		base.RemoveHandlers();

		foreach (var food in foods) {
			food.item.OnDownUIItem -= HandleItemDown;
			food.item.OnReleaseUIItem -= HandleItemRelease;
		}
	
		oops.AnimationCompleted -= HandleAnimation;
		oops.AnimationEventTriggered -= HandleTrigger;
	}

	protected override void SetupPage()
	{
		base.SetupPage();

		randomizer.AddString("PayoffHiccup");
		randomizer.AddString("PayoffTummyRub");
		randomizer.AddString("PayoffBurp");

		eatRandomizer = new Randomizer();
		eatRandomizer.AddInts(1,3);

		openRandomizer = new Randomizer();
		openRandomizer.AddInts(1,3);
	}

	public override void ResetPage()
	{
		foreach (var food in foods) {
			food.Show();
		}

		base.ResetPage();

		oops.SetSequence("Default");

		chomp1.Clear();
		chomp2.Clear();

		burpParticles.Clear();
		burpGasParticles.Clear();

		dragFood = null;
		eatFood = null;

		// Applied at once so the eye layers match the new timer before the first Update.
		blinkTimer = Random.Range(1.0f, 4);
		UpdateBlink();
	
	}

	public override void PlayIntro()
	{
		base.PlayIntro();
		oops.Play("Idle1");
	}

	protected override void Update() 
	{
		base.Update();
		
		if (!isActivePage) return;

		if (dragFood != null) {
			// update position of food
			var p = cam.camera.ScreenToWorldPoint(dragFood.item.Touch.position);
			p.z = dragFood.transform.position.z;
			dragFood.transform.position = p - dragOffset;

			// check for proximity to mouth when mouth is open
			if (oops.currentSequence.name == "OpenIdle") {
				// Distance is taken from a point 100 units above the food. Example: food at (0,0)
				// and mouth at (0,250) gives diff (0,-150), length 150, under 200, so it is eaten.
				Vector2 diff = (Vector2)dragFood.transform.position + Vector2.up * 100 - (Vector2)mouthPos.position;
				float dist = diff.magnitude;
				if (dist < 200) {
					eatFood = dragFood;
					// Cleared before Eat so a later release does not Restore the food that is now
					// being eaten.
					dragFood = null;
					eatFood.Eat(mouthPos.position);
					oops.Play("MouthCloseFull");

					// ToString("00") pads to two digits, so 1 becomes "char_oops_4_Eat_01".
					SoundManager.instance.PlaySound("char_oops_4_Eat_" + eatRandomizer.RandomInt().ToString("00"), "SFX", "Oops", true, true);
				}
			}

			// if food is inside the mouth hole, should have mouth open
			if (oops.currentSequence.name == "Idle1") 
				OpenMouth();
		}

		// Counts down only while positive. Once below zero it is re-seeded to 0.25 to 3 seconds,
		// so the blink shows during the last 0.125 s of each countdown.
		if (blinkTimer > 0) {
			blinkTimer -= Time.deltaTime;
			if (blinkTimer < 0) {
				blinkTimer = Random.Range(0.25f, 3);
			}
		}

		UpdateBlink();

		// if we quickly get past a burp animation, need to stop the particles.
		if (oops.currentSequence.name != "PayoffBurp") {
			burpParticles.Stop();
			burpGasParticles.Stop();
		}
	}

	void UpdateBlink()
	{
		var b = blinkTimer < 0.125f;
		oops.SetLayerVisibility("blink R", b);
		oops.SetLayerVisibility("blink L", b);
		oops.SetLayerVisibility("Eye R", !b);
		oops.SetLayerVisibility("Eye L", !b);
	}

	void OpenMouth()
	{
		oops.Play("MouthOpen");
		SoundManager.instance.PlaySound("char_oops_4_OpenIdle_" + openRandomizer.RandomInt().ToString("00"), "SFX", "Oops", true, true);
	}

	void HandleItemDown(tk2dUIItem item)
	{
		var f = item.GetComponent<OopsStory4_Food>();
		if (f != null) {
			StartDragging(f);
		}
	}
	
	void HandleItemRelease(tk2dUIItem item)
	{
		if (item.GetComponent<OopsStory4_Food>() != null) {
			StopDragging();
		}
	}

	void StartDragging(OopsStory4_Food food)
	{
		// Sends back any food already held before taking the new one, so only one food is dragged
		// at a time.
		StopDragging();
		dragFood = food;
		
		// set food to be in the middle of the play field
		dragFood.transform.Translate(Vector3.forward * -100);

		// plot a drag offset so food remains at same position relative to finger
		var p = cam.camera.ScreenToWorldPoint(dragFood.item.Touch.position);
		p.z = dragFood.transform.position.z;
		dragOffset = p - dragFood.transform.position;
	}
	
	void StopDragging()
	{
		if (dragFood) {
			dragFood.Restore();
		}
		dragFood = null;
	}


	/// <summary>
	/// Sequences are chained here: Idle1 or MouthCloseEmpty goes to MouthOpen or Idle1, MouthOpen
	/// and OpenIdle hold while dragging, and MouthCloseFull, Chew1, Chew2, Swallow, payoff, Idle1
	/// follow in that order.
	/// </summary>
	void HandleAnimation(FateAnimator animator, FateSequenceData sequence)
	{
		// idle animation, make sure to open mouth if still dragging
		if (sequence.name == "Idle1" || sequence.name == "MouthCloseEmpty") {
			if (dragFood != null) {
				OpenMouth();
			} else {
				oops.Play("Idle1");
			}
		}

		// open animation, make sure to close if food was let go
		else if (sequence.name == "MouthOpen" || sequence.name == "OpenIdle") {
			if (dragFood != null) {
				oops.Play("OpenIdle");
			} else {
				oops.Play("MouthCloseEmpty");
			}
		}

		// eat animation, need to chew
		else if (sequence.name == "MouthCloseFull")
			oops.Play("Chew1");
		else if (sequence.name == "Chew1")
			oops.Play("Chew2");
		else if (sequence.name == "Chew2")
			oops.Play("Swallow");

		// swallow animation, go into a random payoff
		else if (sequence.name == "Swallow") {
			var name = randomizer.RandomString();
			oops.Play(name);

			// The payoff name is also the sound suffix, so every string added in SetupPage needs a
			// matching sound.
			SoundManager.instance.PlaySound("char_oops_4_" + name, "SFX", "Oops", true, true);
		}
		
		// after payoff animation is complete, allow user to feed again
		else if (sequence.name == "PayoffHiccup" || sequence.name == "PayoffTummyRub" || sequence.name == "PayoffBurp") {
			oops.Play("Idle1");

			// hide the food after it is eaten
			if (eatFood != null) {
				eatFood.Hide();
				// The eaten food drops back in at its start spot after a one-second delay.
				eatFood.Spawn(1);
				eatFood = null;
			}
		}
	}

	void HandleTrigger(FateAnimator animator, FateSequenceData sequence, FateTriggerData trigger)
	{
		if (trigger.name == "Chomp") {
			// Chomp particles take the colors of the food set when the mouth closed on it.
			chomp1.startColor = eatFood.color1;
			chomp2.startColor = eatFood.color2;

			chomp1.Play();
			chomp2.Play();
		}

		if (trigger.name == "BurpStart") {
			burpParticles.Play();
			burpGasParticles.Play();
		}

		if (trigger.name == "BurpEnd") {
			burpParticles.Stop();
			burpGasParticles.Stop();
		}
	}
}
