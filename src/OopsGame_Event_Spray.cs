/*
 * Runs one spray mini-event. On Start it spawns the fungus character and a hidden spray item under
 * this object, then plays the grow animation; when that animation completes, the menu is enabled.
 * LoadItem is called from outside; it shows the item and hooks up its press and release handlers.
 * Holding the item plays a lead-in animation, and when that completes, isSpraying is set. Update
 * then drains a timer shared across every hold, and when the timer reaches zero the item is
 * cleaned up and the payoff plays. When the payoff animation completes, the game advances and this
 * object is destroyed along with its children.
 */
using UnityEngine;
using DG.Tweening;

public class OopsGame_Event_Spray : MonoBehaviour
{
	public OopsGame GameManager;

	private FateAnimator FateItem;
	private FateAnimator FateOops;

	private tk2dUIItem CurrentItem;

	bool isSpraying;
	/// <summary>
	/// triggerEnd asks Update to play SprayEnd, but only once the item has reached SprayLoop, so a
	/// release during the Trans2Hold lead-in waits until the loop starts.
	/// </summary>
	bool triggerEnd;
	float sprayTimer;
	/// <summary>
	/// Seconds of spraying needed in total. sprayTimer counts down from this only while spraying
	/// and is only set from it in LoadEvent, so short holds add up.
	/// </summary>
	float sprayTime = 4.0f;

	float blinkTimer;

	bool isCompleted;

	/// <summary>
	/// Blocks a new hold until SprayEnd finishes; StopItem also sets it back.
	/// </summary>
	bool canUse = true;

	AudioSource currAudio;

	// Use this for initialization
	void Start()
	{
		LoadEvent();
	}

	void LoadEvent ()
	{
		sprayTimer = sprayTime;

		GameObject newObject = null;

		newObject = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Spray_FateOops")) as GameObject;
		newObject.name = "FateOops";

		newObject.transform.parent = transform;

		newObject.transform.localPosition = new Vector3(0, -300, 0);

		FateOops = newObject.GetComponent<FateAnimator>();
		FateOops.AnimationCompleted += OopsAnimComplete;

		newObject = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Spray_ItemSpray")) as GameObject;
		newObject.name = "ItemSpray";

		newObject.transform.parent = transform;
		newObject.transform.localPosition = new Vector3(0, 0, -25);
		// Stays inactive until LoadItem shows it.
		newObject.SetActive(false);

		CurrentItem = newObject.GetComponent<tk2dUIItem>();
		FateItem = newObject.transform.Find("FateSpray").GetComponent<FateAnimator>();
		FateItem.AnimationCompleted += ItemAnimComplete;

		GameManager.DisableDefaultOops();

		FateOops.Play("FungusGrow");

		SoundManager.instance.PlaySound("fungusgrow", "SFX", "Oops", true, true, 0, 1, 1, true);
	}

	void ItemAnimComplete (FateAnimator fateAnim , FateSequenceData fateData)
	{
		switch (fateData.name)
		{
			case "Trans2Hold":
				// Spraying, and so the timer, starts only when the lead-in finishes, not on the
				// press itself.
				isSpraying = true;

				fateAnim.Play("SprayLoop" , FateLoopType.Loop);
			break;

			case "SprayEnd":
				canUse = true;
			break;
		}
	}

	void OopsAnimComplete (FateAnimator fateAnim , FateSequenceData fateData)
	{
		switch (fateData.name)
		{
			case "FungusGrow":
				fateAnim.Play("Fungus Idle" , FateLoopType.Loop);
				GameManager.MenuManager.EnableMenu();
			break;

			case "StartCure":
				fateAnim.Play("CureLoop" , FateLoopType.Loop);
			break;

			case "EndPayoff":
				EventComplete();
			break;
		}
	}

	void Payoff ()
	{
		// StopItem reaches Payoff on every call once the timer is spent, whether from a release or
		// from the timeout in Update.
		if (isCompleted == true)
			return;

		isCompleted = true;

		CleanItem();

		FateOops.ResetLayerVisibility();

		FateOops.Play("EndPayoff");

		SoundManager.instance.PlaySound("fungus endpayoff", "SFX", "Oops", true, false, 0.25f, 1, 1, true);
	}

	void EventComplete ()
	{
		GameManager.MenuManager.PlayCompleteVO();

		GameManager.NextEvent(false);

		CleanEvent();
	}

	void CleanItem ()
	{
		// Unhooked first so the item can no longer restart spraying; it is then hidden after 0.25
		// s.
		CurrentItem.OnDownUIItem -= HandleOnDownUIItem;
		CurrentItem.OnReleaseUIItem -= HandleOnReleaseUIItem;

		StopItem();
		SnapItem();

		Invoke("RemoveItem", 0.25f);
	}

	void RemoveItem ()
	{
		CurrentItem.GetComponent<OopsGame_Item>().Hide();
	}

	void CleanEvent ()
	{
		foreach (Transform t in transform)
		{
			Destroy(t.gameObject);
		}

		Destroy(gameObject);
	}

	public void LoadItem (Vector3 pos)
	{
		CurrentItem.OnDownUIItem += HandleOnDownUIItem;
		CurrentItem.OnReleaseUIItem += HandleOnReleaseUIItem;
		CurrentItem.transform.localScale = Vector3.one * 0.5f;
		CurrentItem.transform.position = new Vector3(pos.x , pos.y , CurrentItem.transform.position.z);
		CurrentItem.gameObject.SetActive(true);
		CurrentItem.gameObject.AddComponent<OopsGame_Item>();

		SnapItem();
	}

	void SnapItem ()
	{
		// Stops any running move or scale so the two new 0.5 s tweens don't fight an earlier snap.
		CurrentItem.transform.DOKill();

		CurrentItem.transform.DOLocalMove(new Vector3(-625, -30, CurrentItem.transform.localPosition.z), 0.5f).SetEase(Ease.OutCubic);
		CurrentItem.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
	}

	void StartItem ()
	{
		if (canUse == false)
			return;

		canUse = false;
		FateItem.Play("Trans2Hold");
		FateOops.Play("StartCure");

		currAudio = SoundManager.instance.PlaySound("Oops_foot_spray_loop", "SFX", "Oops", false, true, 0, 1, 1, true);

		triggerEnd = false;
	}

	void StopItem ()
	{
		triggerEnd = true;
		canUse = true;

		// Releasing with time left leaves the fungus in place; a release or timeout with the timer
		// spent triggers the payoff.
		if (sprayTimer <= 0)
		{
			Payoff();
		}
		else
		{
			FateOops.Play("EndStillFungus");
		}

		if (currAudio != null && currAudio.isPlaying == true)
			Utilities_ZB.FadeAudio(currAudio, 0.25f, 0, true);
	}

	void HandleOnDownUIItem (tk2dUIItem obj)
	{
		StartItem();
	}

	void HandleOnReleaseUIItem (tk2dUIItem obj)
	{
		StopItem();
		SnapItem();
	}

	void OopsBlink ()
	{	
		if (FateOops == null)
			return;

		// Each interval is a random 0.25 to 3 s, and the eyes show closed only in its last 0.125
		// s. For example, a 2 s draw gives 1.875 s open and then one short blink.
		blinkTimer -= Time.deltaTime;
		if (blinkTimer <= 0)
		{
			blinkTimer = Random.Range(0.25f , 3);
		}

		bool visible = blinkTimer < 0.125f;

		FateOops.SetLayerVisibility("BLINK R" , visible);
		FateOops.SetLayerVisibility("BLINK L" , visible);
		FateOops.SetLayerVisibility("Eye Oval" , !visible);
	}

	void UpdatePuddleState ()
	{
		// Maps spray progress to a frame from 1 to 13. With 1 s left, (4-1)/4*13 = 9.75 rounds to
		// 10 and picks the frame ending 0010. Values that round to 13 near the end hide the puddle
		// layer instead.
		float value = ((sprayTime - sprayTimer) / sprayTime) * 13.0f;

		if (value < 1)
			value = 1;

		if (Mathf.Round(value) <= 12)
		{
			FateSprite spr = FateOops.transform.Find("25-Fungus Puddle").GetComponent<FateSprite>();
			spr.overrideSpriteName = "oopsgame_oops_spray-fungus-puddle-00" + Mathf.Round(value).ToString("00");
		}
		else
			FateOops.SetLayerVisibility("Fungus Puddle" , false);
	}

	// Update is called once per frame
	void Update()
	{
		if (isSpraying == true)
		{
			sprayTimer -= Time.deltaTime;

			UpdatePuddleState();

			if (sprayTimer <= 0)
			{
				CleanItem();
			}

			// Applied again after CleanItem, because its payoff resets layer visibility within the
			// same frame.
			UpdatePuddleState();
		}

		// Also runs after the timeout's StopItem, so the item leaves SprayLoop in the same frame
		// the timer ends.
		if (triggerEnd == true && FateItem.currentSequence.name == "SprayLoop")
		{
			isSpraying = false;
			triggerEnd = false;
			FateItem.Play("SprayEnd");
		}

		OopsBlink();
	}
}
