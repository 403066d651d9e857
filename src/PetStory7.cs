/*
 * A story page where the player drags a flying pet while clouds spawn from anchors in turn, rise
 * past it and shrink with height. Pressing the pet makes it follow the pointer, and releasing it
 * flings it with a smoothed velocity. Once it slows, the pet drifts back to its rest point at (0,
 * -200). ResetPage destroys existing clouds, creates the cloud list and restores the pet, and it
 * must run before Update reads that list. Each cloud is handed the pet's transform so it can
 * detect hits itself.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using com.ootii.Messages;

public class PetStory7 : StoryPage {

	public GameObject[] CloudPrefabs;

	public Transform[] Anchors;

	public tk2dUIItem PetItem;

	public Collider2D[] FrontItems;
	public Collider2D[] BackItems;

	public FateAnimator PetFate;

	List<CloudData> Clouds;

	float CloudTimer;

	int currentAnchor;

	bool isDown;

	protected override void AddHandlers() {
		PetItem.OnDownUIItem += HandleOnDownUIItem;
		PetItem.OnReleaseUIItem += HandleOnUpUIItem;

		PetFate.AnimationEventTriggered += AnimationTrigger;

		base.AddHandlers();
	}

	protected override void RemoveHandlers() {
		PetItem.OnDownUIItem -= HandleOnDownUIItem;
		PetItem.OnReleaseUIItem -= HandleOnUpUIItem;

		PetFate.AnimationEventTriggered -= AnimationTrigger;

		base.RemoveHandlers();
	}

	protected override void SetupPage() {
		base.SetupPage();
	}

	public override void ResetPage() {

		if (Clouds != null) {
			foreach (CloudData cloud in Clouds) {
				Destroy(cloud.cloud.gameObject);
			}
		}

		Clouds = new List<CloudData>();

		PetItem.transform.localPosition = new Vector3(0, -200, PetItem.transform.localPosition.z);

		PetFate.SetSequence("Loop", 0, true, FateLoopType.Once, -1);

		AdjustCollision();
		AdjustScale();

		base.ResetPage();
	}

	public override void PlayIntro() {
		PetFate.Play("Loop", FateLoopType.Loop);
		base.PlayIntro();
	}


	/// <summary>
	/// Physics contacts are turned off between every active front item and every active back item.
	/// Inactive ones are skipped and keep colliding.
	/// </summary>
	private void AdjustCollision() {
		for (int i = 0; i < FrontItems.Length; i++) {
			for (int j = 0; j < BackItems.Length; j++) {
				if (FrontItems[i].isActiveAndEnabled && BackItems[j].isActiveAndEnabled) {
					Physics2D.IgnoreCollision(FrontItems[i], BackItems[j]);
				}
			}
		}
	}

	/// <summary>
	/// Zeroing both velocities makes a new drag start still, and prevPos seeds the per-frame
	/// velocity estimate in Update.
	/// </summary>
	private void HandleOnDownUIItem(tk2dUIItem obj) {
		PetItem.rigidbody2D.velocity = Vector2.zero;
		prevPos = PetItem.rigidbody2D.position;
		storedVelocity = Vector2.zero;
		isDown = true;
		Interaction();
	}

	/// <summary>
	/// On release, the smoothed drag velocity is handed to the rigidbody so the pet is flung.
	/// </summary>
	private void HandleOnUpUIItem(tk2dUIItem obj) {
		PetItem.rigidbody2D.velocity = storedVelocity;
		isDown = false;
	}

	private void SpawnCloud() {
		GameObject newCloud = Instantiate(CloudPrefabs[UnityEngine.Random.Range(0, CloudPrefabs.Length)]) as GameObject;
		newCloud.name = "Cloud";
		newCloud.transform.parent = this.transform;
		newCloud.transform.position = Anchors[currentAnchor].position;
		Utilities_ZB.SetLayerRecursive(newCloud, gameObject.layer);

		newCloud.GetComponent<PetStory7_Cloud>().Pet = PetItem.transform;

		// The stored anchor index lets Update push clouds from anchor 0 to the pet's left and all
		// others to its right. The index wraps to 0 after the last anchor.
		Clouds.Add(new CloudData(newCloud.transform, currentAnchor));
		currentAnchor ++;

		if (currentAnchor >= Anchors.Length) {
			currentAnchor = 0;
		}
	}

	private void AdjustScale() {
		// Scale grows as the pet moves down: y = 768 gives 0.25, y = -200 gives about 0.88, and y
		// = -768 gives 1.25.
		PetItem.transform.localScale = Vector3.one * (1 - (PetItem.transform.localPosition.y + 768) / (768 * 2) + 0.25f);
	}

	Vector2 prevPos;
	Vector2 storedVelocity = new Vector2();

	protected override void Update () {
		base.Update();

		if (!isActivePage) {
			return;
		}

		AdjustScale();

		if (isDown) {
			Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			PetItem.rigidbody2D.MovePosition(Vector3.Lerp(PetItem.rigidbody2D.position, new Vector3(mousePos.x, mousePos.y, PetItem.transform.position.z), Time.deltaTime * 4) );

			Vector2 currPos = PetItem.rigidbody2D.position;
			// The estimate is half the frame's displacement over deltaTime, averaged evenly with
			// the previous value, so one jerky frame moves the fling velocity only halfway.
			storedVelocity = Vector2.Lerp ((currPos - prevPos) * 0.5f / Time.deltaTime, storedVelocity, 0.5f);
			prevPos = currPos;
		} else {
			// Free motion decays 1% per frame. Once both axes are below 100, the pet also moves
			// toward (0, -200) at 500 units per second.
			PetItem.rigidbody2D.velocity *= 0.99f;

			if (Mathf.Abs(PetItem.rigidbody2D.velocity.x) < 100) {
				if (Mathf.Abs(PetItem.rigidbody2D.velocity.y) < 100) {
					PetItem.rigidbody2D.MovePosition(Vector3.MoveTowards(PetItem.rigidbody2D.position, new Vector3(0, -200, PetItem.transform.position.z), Time.deltaTime * 500) );
				}
			}
		}

		CloudTimer -= Time.deltaTime;
		if (CloudTimer < 0) {
			CloudTimer = 1;
			SpawnCloud();
		}

		// Clouds destroyed by their own hit animation leave null entries, which are removed here.
		// The i-- keeps the loop on the element that shifted into place.
		for (int i = 0; i < Clouds.Count; i++) {
			if (Clouds[i].cloud == null) {
				Clouds.RemoveAt(i);
				i--;
			} else {
				float sideOff = 0;

				if (Clouds[i].anchor == 0) {
					sideOff = -100;
				} else {
					sideOff = 100;
				}

				Transform c = Clouds[i].cloud;
				c.localPosition = Vector3.Lerp(c.localPosition, new Vector3(PetItem.transform.localPosition.x + sideOff, c.localPosition.y, c.localPosition.z), Time.deltaTime * 0.5f);
				c.localPosition += Vector3.up * 500 * Time.deltaTime;
				// Cloud scale shrinks with height: local y = -384 gives 1 and y = 1152 gives 0.
				c.localScale = Vector3.one * (1-((c.localPosition.y + 384))/(768*2));

				// Clouds get z -10 while below the pet and 10 once above it, so their depth
				// relative to the pet flips as they pass.
				if (Clouds[i].cloud.localPosition.y < PetItem.transform.localPosition.y) {
					c.localPosition = new Vector3(c.localPosition.x, c.localPosition.y, -10);
				} else {
					c.localPosition = new Vector3(c.localPosition.x, c.localPosition.y, 10);
				}

				if (Clouds[i].cloud.position.y > 1024) {
					Destroy(Clouds[i].cloud.gameObject);
					Clouds.RemoveAt(i);
					i--;
				}
			}
		}
	}

	void AnimationTrigger(FateAnimator animator, FateSequenceData sequence, FateTriggerData trigger) {
		if (trigger.name == "Flap") {
			SoundManager.instance.PlaySound("flap_" + UnityEngine.Random.Range(1, 5), "SFX", "Pet", true, true);
		}
	}
}

public struct CloudData {
	public Transform cloud;
	public int anchor;

	public CloudData(Transform _cloud, int _anchor) {
		cloud = _cloud;
		anchor = _anchor;
	}
}
