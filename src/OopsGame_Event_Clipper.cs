/*
 * Runs the nail-clipping event. It spawns its own Oops animator and a draggable clipper, and while
 * the clipper is held, Update drags it and aims it at the character. The clipper's collider script
 * trims nails on contact and calls TapItem and CheckEventComplete. Once every fingernail layer is
 * hidden, Payoff plays the finishing clip, and when that clip completes, the game moves on and
 * this event destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class OopsGame_Event_Clipper : MonoBehaviour 
{
	public OopsGame GameManager;
	
	private FateAnimator FateItem;
	private FateAnimator FateOops;
	private GameObject NailParticle;
	private tk2dUIItem CurrentItem;
	
	/// <summary>
	/// Read by the collider script, so trims happen only while the player holds the clipper.
	/// </summary>
	[HideInInspector] public bool itemIsDown;
	
	/// <summary>
	/// Horizontal gap between cursor and item, chosen by which side of Oops the cursor is on.
	/// </summary>
	private float grabOffset;
	private string eventType;
	
	private void Start () 
	{
		LoadEvent();
	}
	
	private void LoadEvent () 
	{
		
		NailParticle = OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Clipper_NailParticle");
		GameObject newObject = null;
		
		newObject = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Clipper_FateOops")) as GameObject;
		newObject.name = "FateOops";
		newObject.transform.parent = transform;
		newObject.transform.localPosition = new Vector3(0, -300, 0);
		FateOops = newObject.GetComponent<FateAnimator>();
		FateOops.AnimationCompleted += OopsAnimComplete;
		
		newObject = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Clipper_ItemClipper")) as GameObject;
		newObject.name = "ItemClipper";
		newObject.transform.parent = transform;
		newObject.transform.localPosition = new Vector3(0, 0, -25);
		// Stays inactive until LoadItem places and enables it.
		newObject.SetActive(false);
		CurrentItem = newObject.GetComponent<tk2dUIItem>();
		FateItem = newObject.transform.Find("FateClipper").GetComponent<FateAnimator>();
		// Gives the clipper's collider this manager, so it can read itemIsDown and report trims.
		newObject.transform.Find("FateClipper").GetComponent<OopsGame_Event_Clipper_Collider>().Manager = this;
		
		// This event draws its own Oops, so the idle one is hidden; NextEvent shows it again.
		GameManager.DisableDefaultOops();
		
		FateOops.Play("NailsStart");
		SoundManager.instance.PlaySound("Nailstart", "SFX", "Oops");
	}
	
	private void OopsAnimComplete (FateAnimator fateAnim, FateSequenceData fateData) 
	{
		switch (fateData.name) 
		{
		case "NailsStart":
			GameManager.MenuManager.EnableMenu();
			// The idle clip loops until Payoff replaces it with NailsPayoff.
			fateAnim.Play("NailsIdle", FateLoopType.Loop);
			break;
		
		case "NailsPayoff":
			EventComplete();
			break;
		}
	}
	
	private bool isCompleted;
	private void Payoff () 
	{
		// CheckEventComplete runs after every trim, so without this guard a later check would
		// restart the payoff clip and sound.
		if (isCompleted) 
		{ 
			return;
		}
		
		isCompleted = true;
		
		CleanItem();
		FateOops.ResetSpriteOverrideNames();
		FateOops.ResetLayerVisibility();
		FateOops.Play("NailsPayoff");
		
		SoundManager.instance.PlaySound("Nailpayoff", "SFX", "Oops");
	}
	
	private void EventComplete () 
	{
		GameManager.MenuManager.PlayCompleteVO();
		// NextEvent runs before the event objects are destroyed; it adds progress and may show the
		// round-over screen.
		GameManager.NextEvent();
		
		CleanEvent();
	}
	
	private void CleanItem () 
	{
		CurrentItem.OnDownUIItem -= HandleOnDownUIItem;
		CurrentItem.OnReleaseUIItem -= HandleOnReleaseUIItem;
		
		StopItem();
		SnapItem();
		RemoveItem();
	}
	
	private void RemoveItem () 
	{
		CurrentItem.GetComponent<OopsGame_Item>().Hide();
	}
	
	private void CleanEvent () 
	{
		foreach (Transform child in transform) 
		{
			Destroy(child.gameObject);
		}
		Destroy(gameObject);
	}
	
	public void LoadItem (Vector3 pos) 
	{
		CurrentItem.OnDownUIItem += HandleOnDownUIItem;
		CurrentItem.OnReleaseUIItem += HandleOnReleaseUIItem;
		
		// Starts at half size; SnapItem then tweens it to full scale at SnapPoint over 0.5 s.
		CurrentItem.transform.localScale = Vector3.one * .5f;
		
		CurrentItem.transform.position = new Vector3(
			pos.x, 
			pos.y, 
			CurrentItem.transform.position.z
			);

		CurrentItem.gameObject.SetActive(true);
		CurrentItem.gameObject.AddComponent<OopsGame_Item>();
		
		SnapItem();
	}
	
	private void SnapItem () 
	{
		// Kills tweens running on the item transform, so a new snap does not fight an earlier one.
		DG.Tweening.DOTween.Kill(CurrentItem.transform);
		
		CurrentItem.transform.DOLocalMove(new Vector3(GameManager.SnapPoint.localPosition.x, GameManager.SnapPoint.localPosition.y, CurrentItem.transform.localPosition.z), .5f).SetEase(DG.Tweening.Ease.OutBack);
		FateItem.transform.DOLocalRotate(Vector3.zero, .5f).SetEase(DG.Tweening.Ease.OutBack);
		CurrentItem.transform.DOScale(Vector3.one, .5f).SetEase(DG.Tweening.Ease.OutBack);
	}
	
	private void StartItem () 
	{
		itemIsDown = true;
	}
	
	private void StopItem () 
	{
		itemIsDown = false;
		
		// Holds the clipper on frame 0 of its Static sequence while it is not held.
		FateItem.SetSequence("Static", 0);
	}
	
	public void TapItem () 
	{
		FateItem.Play("Tap");
		
		SpawnParticle();
	}
	
	private void SpawnParticle () 
	{
		GameObject newParticle = Instantiate(NailParticle) as GameObject;
		newParticle.name = "NailParticle";
		// The particle is not parented to this event, so CleanEvent does not destroy it.
		newParticle.transform.position = FateItem.collider2D.bounds.center;
	}
	
	private void HandleOnDownUIItem (tk2dUIItem obj) 
	{
		StartItem();
	}
	
	private void HandleOnReleaseUIItem (tk2dUIItem obj) 
	{
		StopItem();
		SnapItem();
	}
	
	private float blinkTimer;
	private void OopsBlink () 
	{
		if (FateOops == null) 
		{
			return;
		}
		
		blinkTimer -= Time.deltaTime;
		
		if (blinkTimer <= 0) 
		{
			blinkTimer = Random.Range(.25f, 3f);
		}
		
		bool blinkActive = (blinkTimer < .125f);
		
		FateOops.SetLayerVisibility("BLINK R", blinkActive);
		FateOops.SetLayerVisibility("BLINK L", blinkActive);
		
		FateOops.SetLayerVisibility("Eye Oval", !blinkActive);
	}
	
	public void CheckEventComplete () 
	{
		string[] layerNames = {"Fingernail_R1", "Fingernail_R2", "Fingernail_R3", "Fingernail_R4",
			"Fingernail_L1", "Fingernail_L2", "Fingernail_L3", "Fingernail_L4"};
		
		bool allClipped = true;
		foreach (string layerName in layerNames) 
		{
			// A visible layer means that nail still has frames left; the collider script hides the
			// layer only after its last frame.
			if (FateOops.GetLayerVisibility(layerName)) 
			{
				allClipped = false;
				break;
			}
		}
		
		if (allClipped) 
		{
			Payoff();
		}
	}
	
	private void Update () 
	{
		if (itemIsDown) 
		{
			Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// With a factor of deltaTime times 20, at 60 fps the item covers about a third of the
			// remaining distance each frame. The grabOffset used here is the one set on the
			// previous frame.
			CurrentItem.transform.position = Vector3.Lerp(
				CurrentItem.transform.position,
				new Vector3(
					mPos.x + grabOffset,
					mPos.y,
					CurrentItem.transform.position.z
					),
				Time.deltaTime * 20f);
			
			// Left of Oops, the clipper is mirrored with no offset; right of Oops, it is
			// unmirrored and shifted 200 units.
			if (mPos.x > FateOops.transform.position.x) 
			{
				FateItem.transform.localScale = new Vector3(1, 1, 1);
				grabOffset = 200f;
			}
			else 
			{
				FateItem.transform.localScale = new Vector3(-1, 1, 1);
				grabOffset = 0;
			}
			
			// Aims from a point 100 units above the Oops origin, with an offset of -135° when
			// mirrored and -45° otherwise. For example, a cursor straight to the right gives an
			// angle of 0, so the rotation is -45°.
			Vector2 diff = mPos - (FateOops.transform.position + Vector3.up * 100f);
			float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
			
			float offsetAngle = -80 - 55f;
			
			if (FateItem.transform.localScale.x == 1) 
			{
				offsetAngle = -45f;
			}
			
			FateItem.transform.localRotation = Quaternion.Euler(0f, 0f, angle + offsetAngle);
		}
		
		OopsBlink();
	}
}
