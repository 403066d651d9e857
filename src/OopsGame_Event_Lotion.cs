/*
 * Runs the lotion round. LoadEvent builds the character, lotion item, desert and overlay, and the
 * menu is enabled once the desert's Exit finishes after the character's Start. A press plays
 * TapSqueeze when canUse allows; pouring begins through the BeginCover trigger or the end of
 * SqueezeStart. Update then fills the overlay by currCompletion until it reaches 1 and Payoff
 * runs. Release only sets triggerEnd, which Update acts on once the item reaches HoldLoop, ending
 * the pour and restoring canUse through End. LoadItem must follow Start.
 */
using UnityEngine;
using DG.Tweening;

public class OopsGame_Event_Lotion : MonoBehaviour {
    public OopsGame GameManager;

    /// <summary>
    /// False from a squeeze until the item's End animation completes, so a new press during a
    /// squeeze is ignored.
    /// </summary>
    private bool canUse = true;

    #region private variables
    private FateAnimator FateItem;
    private FateAnimator FateOops;
    private FateAnimator FateDesert;
    private FateAnimator FateOverlay;
    private tk2dUIItem CurrentItem;

    /// <summary>
    /// Holds a release request until the item is in HoldLoop; see Update.
    /// </summary>
    private bool triggerEnd = false;
    private bool isPouring;
    private float blinkTimer = 0;
    /// <summary>
    /// Fill rate per second of pouring: at 1, one second of total pouring reaches completion.
    /// </summary>
    private float lotionSpeed = 1f;
    private bool isCompleted = false;
    /// <summary>
    /// Fraction 0–1 of the overlay fill. It is not reset between squeezes, so several short pours
    /// add up; for example, 0.4 s plus 0.6 s completes it.
    /// </summary>
    private float currCompletion = 0;
    #endregion private variables

    // Use this for initialization
    void Start () {
        LoadEvent();
    }

    private void LoadEvent()
    {
        GameObject objTemp = null;
        objTemp = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Lotion_FateOops")) as GameObject;
        objTemp.name = "FateOops";
        objTemp.transform.parent = transform;
        objTemp.transform.localPosition = new Vector3(0, -300, 0);
        FateOops = objTemp.GetComponent<FateAnimator>();
        FateOops.AnimationCompleted += OopsAnimComplete;

        objTemp = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Lotion_ItemLotion")) as GameObject;
        objTemp.name = "ItemLotion";
        objTemp.transform.parent = transform;
        objTemp.transform.localPosition = new Vector3(0, 0, -25);
        objTemp.SetActive(false);
        CurrentItem = objTemp.GetComponent<tk2dUIItem>();
        FateItem = objTemp.transform.Find("FateLotion").GetComponent<FateAnimator>();
        FateItem.AnimationCompleted += ItemAnimComplete;
        FateItem.AnimationEventTriggered += AnimationTrigger;

        objTemp = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Lotion_FateDesert")) as GameObject;
        objTemp.name = "FateDesert";
        objTemp.transform.parent = transform;
        objTemp.transform.localPosition = new Vector3(0, -350, -5);
        FateDesert = objTemp.GetComponent<FateAnimator>();
        FateDesert.AnimationCompleted += DesertAnimComplete;

        objTemp = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Lotion_FateOverlay")) as GameObject;
        objTemp.name = "FateOverlay";
        objTemp.transform.parent = transform;
        objTemp.transform.localPosition = new Vector3(0, -300, -5);
        FateOverlay = objTemp.GetComponent<FateAnimator>();

        GameManager.DisableDefaultOops();
        // The desert and character start together; the menu waits for the desert's Exit, which
        // OopsAnimComplete starts after Start finishes.
        FateDesert.Play("Enter");
        FateOops.Play("Start");

        SoundManager.instance.PlaySound("drystart", "SFX", "Oops", true, true);
    }

    private void OopsAnimComplete(FateAnimator fateAnim, FateSequenceData fateData) {
        switch (fateData.name) {
            case "Start":
                fateAnim.Play("DryIdle",FateLoopType.Loop);
                FateDesert.Play("Exit");
                break;
            case "LotionPayoff":
                EventComplete();
                break;
        }
    }

    private void DesertAnimComplete(FateAnimator fateAnim, FateSequenceData fateData) {
        switch (fateData.name) {
            case "Enter":
                break;
            case "Exit":
                GameManager.MenuManager.EnableMenu();
                break;
        }
    }

    /// <summary>
    /// Chains Lock2ScreenTop into SqueezeStart into a looping HoldLoop, where pouring is switched
    /// on; End frees the item for another squeeze.
    /// </summary>
    private void ItemAnimComplete(FateAnimator fateAnim, FateSequenceData fateData) {
        switch(fateData.name) {
            case "Lock2ScreenTop":
                fateAnim.Play("SqueezeStart");
                break;
            case "SqueezeStart":
                fateAnim.Play("HoldLoop", FateLoopType.Loop);
                isPouring = true;
                break;
            case "End":
                canUse = true;
                break;
        }
    }

    /// <summary>
    /// Lets pouring begin from an animation trigger before HoldLoop is reached.
    /// </summary>
    private void AnimationTrigger(FateAnimator animator, FateSequenceData sequence, FateTriggerData trigger) {
        if(trigger.name == "BeginCover") {
            isPouring = true;
        }
    }

    private void Payoff() {
        if (isCompleted) {
            return;
        }
        isCompleted = true;

        CleanItem();
        FateOverlay.gameObject.SetActive(false);

        FateOops.ResetSpriteOverrideNames();
        FateOops.ResetLayerVisibility();
        
        FateOops.Play("LotionPayoff");
        SoundManager.instance.PlaySound("lotionpayoff", "SFX", "Oops", true, false);
    }

    private void EventComplete() {
        GameManager.MenuManager.PlayCompleteVO();
        GameManager.NextEvent();
        CleanEvent();
    }

    #region item
    private void CleanItem() {
        CurrentItem.OnDownUIItem -= HandleOnDownUIItem;
        CurrentItem.OnReleaseUIItem -= HandleOnReleaseUIItem;

        StopItem();
        SnapItem();
        RemoveItem();
    }

    private void RemoveItem() {
        CurrentItem.GetComponent<OopsGame_Item>().Hide();
    }

	private void CleanEvent()
	{
		foreach(Transform child in transform) {
			Destroy(child.gameObject);
		}

		Destroy(gameObject);
	}

	public void LoadItem(Vector3 pos) {
        CurrentItem.OnDownUIItem += HandleOnDownUIItem;
        CurrentItem.OnReleaseUIItem += HandleOnReleaseUIItem;
        CurrentItem.transform.localScale = Vector3.one * 0.5f;
        CurrentItem.transform.position = new Vector3(pos.x, pos.y, CurrentItem.transform.position.z);
        CurrentItem.gameObject.SetActive(true);
        CurrentItem.gameObject.AddComponent<OopsGame_Item>();
        SnapItem();
    }

    private void SnapItem() {
        CurrentItem.transform.DOKill();
        // Snaps to a fixed local position, keeping the current z.
        CurrentItem.transform.DOLocalMove(new Vector3(-25, 1050, CurrentItem.transform.localPosition.z), 0.5f).SetEase(Ease.OutCubic);
        CurrentItem.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
    }

    private void StartItem() {
        if(!canUse) {
            return;
        }

        canUse = false;
        // Cleared so pouring starts only when this squeeze's trigger or the end of SqueezeStart
        // sets it again.
        isPouring = false;
        FateItem.Play("TapSqueeze");
        SoundManager.instance.PlaySound("white splat", "SFX", "Oops", true, true);
    }

    private void StopItem() {
        triggerEnd = true;
    }

    private void HandleOnDownUIItem(tk2dUIItem obj) {
        StartItem();
    }

    private void HandleOnReleaseUIItem(tk2dUIItem obj) {
        StopItem();
        SnapItem();
    }
    #endregion item

    private void OopsBlink() {
        if (FateOops == null) {
            return;
        }

        blinkTimer -= Time.deltaTime;
        if (blinkTimer <= 0f) {
            blinkTimer = Random.Range(0.25f, 3f);
        }
        bool blink = blinkTimer < 0.125f;

        FateOops.SetLayerVisibility("BLINK R", blink);
        FateOops.SetLayerVisibility("BLINK L", blink);
        FateOops.SetLayerVisibility("Eye Oval", !blink);
    }

    // Update is called once per frame
    void Update () {
	    if(isPouring) {
            currCompletion += (Time.deltaTime * lotionSpeed);
            // Clamped to 1 so the overlay percent never goes past full. isCompleted keeps Payoff
            // from rerunning while isPouring stays true.
            if(currCompletion >= 1) {
                currCompletion = 1;
                Payoff();
            }

            FateOverlay.SetSequencePercent("LotionSequence", currCompletion);
        }

        if(triggerEnd) {
            // A release before HoldLoop waits here, so End is only played from the hold loop.
            // Pouring already started by BeginCover continues until then.
            if(FateItem.currentSequence.name == "HoldLoop") {
                isPouring = false;
                triggerEnd = false;
                FateItem.Play("End");
            }
        }

        OopsBlink();
    }
}
