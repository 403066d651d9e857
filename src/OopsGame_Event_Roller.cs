/*
 * Runs the lint-roller event. A cat crawls in from a random side to the centre, the character is
 * shown in its lint state, and the cat walks off, after which the menu is enabled. Once LoadItem
 * places the roller, it follows the mouse while pressed. Its child collider hides lint layers and
 * calls CheckEventComplete, which triggers Payoff once all lint is gone. When the payoff animation
 * finishes, the next event starts and this object is destroyed.
 */
using UnityEngine;
using System;
using DG.Tweening;
 
public class OopsGame_Event_Roller : MonoBehaviour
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
	/// Holds 1 or -1, choosing the side the cat enters from and mirroring its scale.
	/// </summary>
	private int Direction = 1;
 
	private void Start()
	{
		// Direction must be set before LoadEvent, which uses it for the cat's start position and
		// scale.
		RandomizeEvent();
		LoadEvent();
	}
	
	private void RandomizeEvent()
	{
		if(UnityEngine.Random.value > 0.5f)
		{
			Direction = -1;
		}
		else
		{
			Direction = 1;
		}
	}
 
	private void LoadEvent()
	{
		GameObject FateObj = null;
		
		// Create Fate Oops
		FateObj = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Roller_FateOops")) as GameObject;
		FateObj.name = "FateOops";
		FateObj.transform.parent = this.transform;
		FateObj.transform.localPosition = new Vector3(0,-300,0);
		// Stays hidden until LintAttack runs, when the cat reaches the centre.
		FateObj.SetActive(false);
		FateOops = FateObj.GetComponent<FateAnimator>();
		FateOops.AnimationCompleted += OopsAnimComplete;
		
		// Create Item
		FateObj = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Roller_ItemRoller")) as GameObject;
		FateObj.name = "ItemRoller";
		FateObj.transform.parent = this.transform;
		FateObj.transform.localPosition = new Vector3(0,0,-25);
		FateObj.SetActive(false);
		CurrentItem = FateObj.GetComponent<tk2dUIItem>();
		
		// Setup Fate Sprites
		FateItem = FateObj.transform.Find("FateRoller").GetComponent<FateAnimator>();
		FateObj.transform.Find("FateRoller").GetComponent<OopsGame_Event_Roller_Collider>().Manager = this;
		
		// Create Cat
		FateObj = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Roller_FateMonstercat")) as GameObject;
		FateObj.name = "FateMonstercat";
		FateObj.transform.parent = this.transform;
		// Direction -1 starts the cat at x=-2200 with x-scale -1, and the tween below brings it to
		// x=0 over two seconds.
		FateObj.transform.localPosition = new Vector3(2200*(Direction),0,-5);
		FateObj.transform.localScale = new Vector3(Direction,1,1);
		FateMonstercat = FateObj.GetComponent<FateAnimator>();
		FateMonstercat.AnimationCompleted += CatAnimComplete;
		FateMonstercat.Play("CrawlStart");
		FateObj.transform.DOLocalMoveX(0,2).SetEase(Ease.Linear).OnComplete(LintAttack);
		SoundManager.instance.PlaySound("sfx_game_squeaker_cat_purr","SFX","Oops",true,true);
	}
	
	private void OopsAnimComplete(FateAnimator fateAnim, FateSequenceData fateData)
	{
		switch(fateData.name)
		{
		case "LintPayoff":
			EventComplete();
			break;
		}
	}
	
	private void CatAnimComplete(FateAnimator fateAnim, FateSequenceData fateData)
	{
		switch(fateData.name)
		{
		case "CrawlStart":
			fateAnim.Play("Crawl",FateLoopType.Loop);
			break;
		case "CrawlStop":
			fateAnim.Play("Purr");
			SoundManager.instance.PlaySound("sfx_game_squeaker_cat_purr_loop","SFX","Oops",true,true);
			break;
		case "Purr":
			fateAnim.Play("CrawlStart");
			// Leaves toward the side opposite its entry, and LintAttackComplete then destroys it.
			FateMonstercat.transform.DOLocalMoveX(-2200*(Direction),2).SetEase(Ease.Linear).OnComplete(LintAttackComplete);
			break;
		}
	}
	
	private void Payoff()
	{
		// The collider can call CheckEventComplete on many frames, so this guard keeps the payoff
		// from running twice.
		if(isCompleted)
			return;
		
		isCompleted = true;
		
		CleanItem();
		
		// Resets layer visibility, bringing back the layers the roller hid, before the payoff
		// animation plays.
		FateOops.ResetLayerVisibility();
		FateOops.Play("LintPayoff");
		SoundManager.instance.PlaySound("lintpayoff","SFX","Oops",true,false);
	}
	
	private void EventComplete()
	{
		GameManager.MenuManager.PlayCompleteVO();
		GameManager.NextEvent(false);
		CleanEvent();
	}
	
	private void CleanItem()
	{
		// Unsubscribing first keeps a late press or release from restarting or resnapping the item
		// while it is being hidden.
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
			// Destroy is deferred to the end of the frame, so destroying children while iterating
			// the transform does not disturb the loop.
			GameObject.Destroy(TF.gameObject);
		}
		GameObject.Destroy(this.gameObject);
	}
	
	private void LintAttackComplete()
	{
		GameObject.Destroy(FateMonstercat.gameObject);
		GameManager.MenuManager.EnableMenu();
	}
	
	private void LintAttack()
	{
		GameManager.DisableDefaultOops();
		FateOops.gameObject.SetActive(true);
		FateOops.Play("LintIdle",FateLoopType.Loop);
		FateMonstercat.Play("CrawlStop");
	}
	
	public void LoadItem(Vector3 pos)
	{
		CurrentItem.OnDownUIItem += HandleOnDownUIItem;
		CurrentItem.OnReleaseUIItem += HandleOnReleaseUIItem;
		// The item appears at half scale at the given position, and SnapItem then grows it to full
		// size at SnapPoint over 0.5 seconds.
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
		FateItem.Play("RollingLoop",FateLoopType.Loop);
	}
	
	private void StopItem()
	{
		itemIsDown = false;
		FateItem.SetSequence("StaticIcon",0,true,FateLoopType.Once);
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
		
		// The blink shows during the last 0.125 seconds of each random 0.25 to 3 second countdown.
		// A freshly reset timer is at least 0.25, so no blink shows on the reset frame.
		bool blinkState = (blinkTimer < 0.125f);
		FateOops.SetLayerVisibility("BLINK R",blinkState);
		FateOops.SetLayerVisibility("BLINK L",blinkState);
		FateOops.SetLayerVisibility("Eye Oval",!blinkState);
	}
	
	public void CheckEventComplete()
	{
		// The event is complete only when none of these lint layers is still visible, and the
		// first visible one ends the scan.
		string[] matchLayers = {"-LINT body 1","-LINT body 2","-LINT body 3","-LINT body 4","-LINT body 5","-LINT body 6","-LINT body 7","-LINT body 8","-LINT Arm r", "-LINT arm l","-LINT leg R","-LINT leg L"};
		bool EventComplete = true;
		foreach(string matchLayer in matchLayers)
		{
			if(FateOops.GetLayerVisibility(matchLayer))
			{
				EventComplete = false;
				break;
			}
		}
		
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
			// A lerp factor of deltaTime*20 moves the item about a third of the remaining distance
			// per frame at 60 fps, so it trails the pointer smoothly.
			CurrentItem.transform.position = Vector3.Lerp(CurrentItem.transform.position, new Vector3(mPos.x, mPos.y,CurrentItem.transform.position.z), Time.deltaTime * 20);
		}
		
		OopsBlink();
	}
}
