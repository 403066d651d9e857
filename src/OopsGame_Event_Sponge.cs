/*
 * Runs the spill-cleanup event. The character plays HearSound on load, then idles in liquid while
 * the menu is enabled. All liquid layers are tinted with one random color. Once LoadItem places
 * the sponge, it follows the mouse while pressed, and its collider hides liquid layers and calls
 * CheckEventComplete. That call shrinks the puddle and, once every tracked layer is gone, plays
 * the payoff once, then moves to the next event and destroys this object.
 */
using UnityEngine;
using System;
using DG.Tweening;
 
public class OopsGame_Event_Sponge : MonoBehaviour
{
	public OopsGame GameManager;
	
	private FateAnimator FateItem;
	private FateAnimator FateOops;
	private FateAnimator FateMonstercat;	
	private tk2dUIItem CurrentItem;
	
	[HideInInspector]
	public bool itemIsDown;
	
	private float blinkTimer;
	
	private bool isCompleted;
	/// <summary>
	/// Kept so the wiping sound can be stopped when the payoff animation finishes.
	/// </summary>
	private OopsGame_Event_Sponge_Collider spongeCollider;
 
	private void Start()
	{
		LoadEvent();
		// Runs after LoadEvent because it needs FateOops to exist.
		RandomizeEvent();
	}
	
	private void RandomizeEvent()
	{
		Color useColor = GameManager.SpongeEvents.RandomColor();
		// These are child object names with numeric prefixes, found through transform lookup
		// rather than by layer name.
		string[] colorAffectedLayers = {"0-liquid splatter","1-liquid stream", "10-liquid lip", "16-liquid leg R", "19-liquid leg L", "22-liquid body 12", "23-liquid body 11", "24-liquid body 10", "25-liquid body 9", "26-liquid body 8", "27-liquid body 7", "28-liquid body 6", "29-liquid body 5", "30-liquid body 4", "31-liquid body 3", "32-liquid body 2", "33-liquid body 1", "37-puddle"};
		foreach(string cal in colorAffectedLayers)
		{
			FateSprite FS = FateOops.transform.Find(cal).GetComponent<FateSprite>();
			FS.colorMode = FateSpriteColorMode.OverrideColor;
			FS.color = useColor;
		}
	}
 
	private void LoadEvent()
	{
		GameObject FateObj = null;
		
		// Create Fate Oops
		FateObj = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Sponge_FateOops")) as GameObject;
		FateObj.name = "FateOops";
		FateObj.transform.parent = this.transform;
		FateObj.transform.localPosition = new Vector3(0,-300,0);
		FateOops = FateObj.GetComponent<FateAnimator>();
		FateOops.AnimationCompleted += OopsAnimComplete;
		
		// Create Item
		FateObj = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Sponge_ItemSponge")) as GameObject;
		FateObj.name = "ItemSponge";
		FateObj.transform.parent = this.transform;
		FateObj.transform.localPosition = new Vector3(0,0,-25);
		FateObj.SetActive(false);
		CurrentItem = FateObj.GetComponent<tk2dUIItem>();
		
		// Setup Fate Sprites
		FateItem = FateObj.transform.Find("FateSponge").GetComponent<FateAnimator>();
		spongeCollider = FateObj.transform.Find("FateSponge").GetComponent<OopsGame_Event_Sponge_Collider>();
		spongeCollider.Manager = this;
		
		GameManager.DisableDefaultOops();
		FateOops.Play("HearSound");
		SoundManager.instance.PlaySound("splat_uh-oh","SFX","Oops",true,true);
		SoundManager.instance.PlaySound("white splat","SFX","Oops",true,false,0.75f);
	}
	
	private void OopsAnimComplete(FateAnimator fateAnim, FateSequenceData fateData)
	{
		switch(fateData.name)
		{
		case "HearSound":
			FateOops.Play("LiquidIdle",FateLoopType.Loop);
			GameManager.MenuManager.EnableMenu();
			break;
		case "SpongePayoff":
			EventComplete();
			// CleanEvent's Destroy calls are deferred, so the collider is still reachable here to
			// stop its sound.
			spongeCollider.StopSound();
			break;
		}
	}
	
	private void Payoff()
	{
		if(isCompleted)
			return;
		
		isCompleted = true;
		
		CleanItem();
		
		// Clears the puddle sprite override as well as the hidden layers before the payoff plays.
		FateOops.ResetSpriteOverrideNames();
		FateOops.ResetLayerVisibility();
		FateOops.Play("SpongePayoff");
		SoundManager.instance.PlaySound("sponge payoff","SFX","Oops",true,false,0.5f);
	}
	
	private void EventComplete()
	{
		GameManager.MenuManager.PlayCompleteVO();
		GameManager.NextEvent(false);
		CleanEvent();
	}
	
	private void CleanItem()
	{
		// Unsubscribing first keeps a late press or release from restarting the item while it is
		// being hidden.
		CurrentItem.OnDownUIItem -= HandleOnDownUIItem;
		CurrentItem.OnReleaseUIItem -= HandleOnReleaseUIItem;
		
		StopItem();
		SnapItem();	
		RemoveItem();
	}
	
	private void RemoveItem()
	{
		CurrentItem.GetComponent<OopsGame_Item>().Hide();
	}
	
	private void CleanEvent()
	{
		foreach(Transform TF in this.transform)
		{
			GameObject.Destroy(TF.gameObject);
		}
		GameObject.Destroy(this.gameObject);
	}
	
	public void LoadItem(Vector3 pos)
	{
		CurrentItem.OnDownUIItem += HandleOnDownUIItem;
		CurrentItem.OnReleaseUIItem += HandleOnReleaseUIItem;
		CurrentItem.transform.localScale = Vector3.one*0.5f;
		CurrentItem.transform.position = new Vector3(pos.x,pos.y,CurrentItem.transform.position.z);
		CurrentItem.gameObject.SetActive(true);
		CurrentItem.gameObject.AddComponent<OopsGame_Item>();
		SnapItem();
	}
	
	private void SnapItem() 
	{
		// Kills tweens already running on the transform so a new snap does not compete with an
		// earlier one.
		DOTween.Kill(CurrentItem.transform, false);
		CurrentItem.transform.DOLocalMove(new Vector3(GameManager.SnapPoint.localPosition.x,GameManager.SnapPoint.localPosition.y,
			CurrentItem.transform.localPosition.z), 0.5f).SetEase(Ease.OutCubic);
		CurrentItem.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
	}
	
	private void StartItem()
	{
		itemIsDown = true;
		FateItem.Play("DragLoop",FateLoopType.Loop);
	}
	
	private void StopItem()
	{
		itemIsDown = false;
		FateItem.SetSequence("Static",0,true,FateLoopType.Once);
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
	
	private void OopsBlink()
	{
		if(FateOops == null) return;
		blinkTimer -= Time.deltaTime;
		if(blinkTimer <= 0)
		{
			blinkTimer = UnityEngine.Random.Range(0.25f,3);
		}
		
		// The blink shows during the last 0.125 seconds of each random 0.25 to 3 second countdown,
		// and never on the frame the timer resets.
		bool blinkState = (blinkTimer < 0.125f);
		FateOops.SetLayerVisibility("BLINK R",blinkState);
		FateOops.SetLayerVisibility("BLINK L",blinkState);
		FateOops.SetLayerVisibility("Eye Oval",!blinkState);
	}
	
	public void UpdatePuddleState()
	{
		string[] dropLayers = {"liquid body 1", "liquid body 2", "liquid body 3", "liquid body 4", "liquid body 5", "liquid body 6", "liquid body 7", "liquid body 8", "liquid body 9", "liquid body 10", "liquid body 11", "liquid body 12"};
		// Starts at 1 and rises by one per hidden body layer, so it ranges from 1 to 13. For
		// example, three wiped layers give 4 and the puddle sprite ending in 0004.
		int currPuddleLevel = 1;
		foreach(string layerName in dropLayers)
		{
			if(!FateOops.GetLayerVisibility(layerName))
			{
				currPuddleLevel++;
			}
		}
		
		if(currPuddleLevel <= 12)
		{
			FateSprite FS = FateOops.transform.Find("37-puddle").GetComponent<FateSprite>();
			FS.overrideSpriteName = "oopsgame_oops_sponge-puddle-00"+(currPuddleLevel).ToString("00");
		}
		else
		{
			// All twelve body layers gone gives 13, which is past the last puddle frame, so the
			// puddle is hidden.
			FateOops.SetLayerVisibility("puddle",false);
		}
	}
	
	public void CheckEventComplete()
	{
		// Splatter, stream and puddle are not in this list, so they do not block completion.
		string[] matchLayers = {"liquid body 1", "liquid body 2", "liquid body 3", "liquid body 4", "liquid body 5", "liquid body 6", "liquid body 7", "liquid body 8", "liquid body 9", "liquid body 10", "liquid body 11", "liquid body 12", "liquid leg R", "liquid leg L", "liquid lip"};
		bool EventComplete = true;
		foreach(string matchLayer in matchLayers)
		{
			if(FateOops.GetLayerVisibility(matchLayer))
			{
				EventComplete = false;
				break;
			}
		}
		
		// Runs on every wipe, not only on completion, so the puddle shrinks as the character is
		// cleaned.
		UpdatePuddleState();
		
		if(EventComplete)
		{
			Payoff();
		}
	}
	
	private void Update()
	{
		if(itemIsDown)
		{
			Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// A lerp factor of deltaTime*20 covers about a third of the remaining distance per
			// frame at 60 fps, so the item trails the pointer.
			CurrentItem.transform.position = Vector3.Lerp(CurrentItem.transform.position, new Vector3(mPos.x, mPos.y,CurrentItem.transform.position.z), Time.deltaTime * 20);
		}
		
		OopsBlink();
	}
}
