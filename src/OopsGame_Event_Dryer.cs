/*
 * Runs one dryer mini-event in Unity. Start picks a random event type and side, then spawns the
 * character, the draggable dryer item and the event animation, and plays a deluge that leaves the
 * character dripping. While the item is held, Update moves it vertically with the pointer and aims
 * the item, hair and blow particles. Once the character's StartBlow sequence finishes with the
 * item still held, blowing starts and dryerTimer drains. Completion callbacks from the three
 * FateAnimators drive each state change. Releasing early rewinds StartBlow or plays EndStillWet; a
 * drained timer leads to the payoff, after which the manager advances and this object is
 * destroyed.
 */
using UnityEngine;
using DG.Tweening;

public class OopsGame_Event_Dryer : MonoBehaviour {
	public OopsGame GameManager;
    /// <summary>
    /// Clamp range for the item's world y while it is dragged in Update; hair aiming uses the
    /// narrower range below.
    /// </summary>
    float UpperLimit = 250;
    float LowerLimit = -400;
    float UpperLimitHair = 250;
    float LowerLimitHair = -150;
    /// <summary>
    /// Seconds of blowing needed to finish; dryerTimer counts down from it only while isBlowing is
    /// set.
    /// </summary>
    float dryerTime = 5;
    /// <summary>
    /// Either +1 or -1; it mirrors the rain cloud's path, which enters at x 2200 * Direction and
    /// leaves to -2200 * Direction.
    /// </summary>
    int Direction = 1;
    /// <summary>
    /// FateItem animates the dryer item, FateOops the character and FateEvent the deluge source;
    /// their completion events drive most state changes.
    /// </summary>
    FateAnimator FateItem, FateOops, FateEvent;
    tk2dUIItem CurrentItem;

    [HideInInspector]
    public bool itemIsDown = false;
    /// <summary>
    /// isBlowing is set while the timer drains; hairIsBlowing records whether the blow particles
    /// are running, so they are not started or stopped twice.
    /// </summary>
    bool isBlowing = false, hairIsBlowing = false;
    float dryerTimer, blinkTimer, currentTime;
    /// <summary>
    /// Keeps Payoff from running twice, since CleanItem can lead back into StopBlowing.
    /// </summary>
    bool isCompleted = false;

    string eventType;
    AudioSource currAudio, lipsAudio, dripAudio;

    void Start() {
        RandomizeEvent();
        LoadEvent();
    }

    void RandomizeEvent() {
        // Random.value lies in [0,1], so each side is picked with about even odds.
        if(Random.value > 0.5f) {
            Direction = -1;
        }
        else {
            Direction = 1;
        }

        // eventType picks both the prefab "Dryer_Fate" + eventType and the case in LoadEvent's
        // switch; a value with no case plays nothing.
        eventType = GameManager.DryerEvents.RandomString();
    }

    void LoadEvent() {
        dryerTimer = dryerTime;

        GameObject go = null, eventObject;

        // FateOops is found as a direct child of this instance, so FateOops.transform.parent is
        // the instance itself; it stays inactive until an event case shows it.
        go = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Dryer_Oops")) as GameObject;
        go.name = "Oops";
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0, -300, 0);
        go.SetActive(false);

        FateOops = go.transform.Find("FateOops").GetComponent<FateAnimator>();
        FateOops.AnimationCompleted += OopsAnimComplete;

        go = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Dryer_ItemDryer")) as GameObject;
        go.name = "ItemDryer";
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0, 0, -25);
		go.SetActive(false);

        // The item stays inactive until LoadItem places and shows it.
        CurrentItem = go.GetComponent<tk2dUIItem>();

        FateItem = go.transform.Find("FateDryer").GetComponent<FateAnimator>();
        FateItem.AnimationCompleted += ItemAnimComplete;

        go = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Dryer_Fate" + eventType)) as GameObject;
        go.name = "Fate" + eventType;
		go.transform.parent = transform;
        FateEvent = go.GetComponent<FateAnimator>();
        FateEvent.AnimationCompleted += EventAnimComplete;

        // SquirtFish and Sneeze start the deluge at once, while RainCloud first slides the cloud
        // in and starts the deluge from the tween's OnComplete.
        switch(eventType) {
            case "SquirtFish":
                GameManager.DisableDefaultOops();

                FateEvent.transform.localPosition = new Vector3(0, 500, -5);

                FateEvent.Play("Enter");

                FateOops.transform.parent.gameObject.SetActive(true);
                FateOops.Play("Deluge");

                SoundManager.instance.PlaySound("deluge_start", "SFX", "Oops", true, true);
                SoundManager.instance.PlaySound("deluge_fish", "SFX", "Oops", true, false, 0.5f, 1, 1, true);
                SoundManager.instance.PlaySound("deluge_fishend", "SFX", "Oops", true, false, 2.75f, 1, 1, true);

                break;
            case "RainCloud":
                eventObject = FateEvent.gameObject;
                // With Direction -1 the cloud starts at x -2200 and tweens to 0 over 1 s.
                eventObject.transform.localPosition = new Vector3(2200 * Direction, 500, -5);

                FateEvent.Play("Travelling", FateLoopType.Loop);
                eventObject.transform.DOLocalMoveX(0f, 1f).SetEase(Ease.OutCubic).OnComplete(DelugeAttack);

                SoundManager.instance.PlaySound("deluge_start", "SFX", "Oops", true, true);

                break;
            case "Sneeze":
                GameManager.DisableDefaultOops();

                FateEvent.transform.localPosition = new Vector3(0, 500, -5);

                FateEvent.Play("Sneeze");

                FateOops.transform.parent.gameObject.SetActive(true);
                FateOops.Play("Deluge");

                SoundManager.instance.PlaySound("deluge", "SFX", "Oops", true, false, 0.5f, 1, 1, true);

                break;
        }
    }

    /// <summary>
    /// Called after the cloud has left the screen; it removes the cloud and hands control back to
    /// the menu.
    /// </summary>
    void DelugeAttackComplete() {
        Destroy(FateEvent.gameObject);
        GameManager.MenuManager.EnableMenu();
    }

    /// <summary>
    /// The same deluge start as the other cases, delayed until the cloud arrives; the character's
    /// Deluge completion then calls StartWet.
    /// </summary>
    void DelugeAttack() {
        GameManager.DisableDefaultOops();

        FateOops.transform.parent.gameObject.SetActive(true);
        FateOops.Play("Deluge");

        FateEvent.Play("Rain");

        SoundManager.instance.PlaySound("deluge", "SFX", "Oops", true, false, 0.25f, 1, 1, true);
    }

    /// <summary>
    /// Transition, started by StartItem, gives way to a looping DryingHold, which Update watches
    /// for; TransitionOut settles on StaticIcon.
    /// </summary>
    void ItemAnimComplete(FateAnimator fateAnim, FateSequenceData fateData) {
        switch(fateData.name) {
            case "Transition":
                fateAnim.Play("DryingHold", FateLoopType.Loop);
                break;
            case "TransitionOut":
                fateAnim.SetSequence("StaticIcon");
                break;
        }
    }

    void OopsAnimComplete(FateAnimator fateAnim, FateSequenceData fateData) {
        switch(fateData.name) {
            // If the item was released before StartBlow ended, isBlowing is forced true so that
            // StopBlowing passes its guard and handles the release.
            case "StartBlow":
                if(itemIsDown) {
                    BeginBlowing();
                }
                else {
                    isBlowing = true;
                    StopBlowing();
                }
                break;
            // EndStillWet and Deluge both return the character to a dripping WetIdle, which lets
            // Update start StartBlow again.
            case "EndStillWet":
                StartWet();
                break;
            case "Deluge": {
                StartWet();
                break;
			}
			case "EndPayoff":
				EventComplete();
				break;
        }
    }

    void StartBlowWet () {
		// Blow particles start only from WetIdle, and only once.
		if (FateOops.currentSequence.name != "WetIdle" || hairIsBlowing) {
			return;
		}

        // Every direct child named BlowParticle is toggled, not just the first one.
        foreach(Transform child in FateOops.transform.parent) {
            if(child.name == "BlowParticle") {
                child.gameObject.GetComponent<ParticleSystem>().Play();
            }
        }

        hairIsBlowing = true;
    }

    void StopBlowWet () {
		if (!hairIsBlowing) {
			return;
		}

        foreach(Transform child in FateOops.transform.parent) {
            if(child.name == "BlowParticle") {
                child.gameObject.GetComponent<ParticleSystem>().Stop();
            }
        }
        hairIsBlowing = false;

		print ("STOP BLOW WET");
    }

    /// <summary>
    /// WetIdle loops, and keeping dripAudio lets StopWet fade this same clip.
    /// </summary>
    void StartWet () {
        foreach(Transform child in FateOops.transform.parent) {
            if(child.name == "DripParticle") {
                child.gameObject.GetComponent<ParticleSystem>().Play();
            }
        }

        FateOops.Play("WetIdle", FateLoopType.Loop);
        dripAudio = SoundManager.instance.PlaySound("drip", "SFX", "Oops", false, true);
    }

    void StopWet () {
        foreach(Transform child in FateOops.transform.parent) {
            if(child.name == "DripParticle") {
                child.gameObject.GetComponent<ParticleSystem>().Stop();
            }
        }

        Utilities_ZB.FadeAudio(dripAudio, 0.5f, 0f, true);
    }

    /// <summary>
    /// SquirtFish runs Enter, Stream, then is destroyed; RainCloud runs Rain, RainLoop, RainEnd,
    /// then travels off; Sneeze is destroyed when it ends. Each of these paths re-enables the menu.
    /// </summary>
    void EventAnimComplete(FateAnimator fateAnim, FateSequenceData fateData) {
        switch(fateData.name) {
            case "Enter": {
                fateAnim.Play("Stream");
                SoundManager.instance.PlaySound("deluge", "SFX", "Oops", true, false, 0, 1, 1, true);

                break;
			}
			case "Stream": {
				Destroy(fateAnim.gameObject);
				GameManager.MenuManager.EnableMenu();

                SoundManager.instance.PlaySound("deluge_end", "SFX", "Oops", true, true);

                break;
			}
			case "Rain": {
				fateAnim.Play("RainLoop");
				break;
			}
			case "RainLoop": {
				fateAnim.Play("RainEnd");

                SoundManager.instance.PlaySound("deluge_end", "SFX", "Oops", true, true);

                break;
			}
			case "RainEnd": {
				fateAnim.Play("Travelling", FateLoopType.Loop);
                // The cloud leaves on the side opposite its entry: with Direction 1 it enters from
                // x 2200 and exits to -2200.
                fateAnim.transform.DOLocalMoveX(-2200f * Direction, 1f).SetEase(Ease.InCubic).OnComplete(DelugeAttackComplete);
				break;
			}
			case "Sneeze": {
				Destroy(fateAnim.gameObject);
				GameManager.MenuManager.EnableMenu();
				break;
			}
        }
    }

	/// <summary>
	/// Called only when StartBlow ends with the item held. It swaps the drips for blow particles,
	/// shows the hair and loops BlowLoop, and setting isBlowing lets Update drain dryerTimer.
	/// </summary>
	void BeginBlowing () {
        if(isBlowing) { return; }
        isBlowing = true;

        StopWet();
        StartBlowWet();

        FateOops.transform.parent.Find("HairContainer").gameObject.SetActive(true);
        EnableHair();

        FateOops.Play("BlowLoop", FateLoopType.Loop);
	}

    /// <summary>
    /// In BlowLoop the hair is hidden and the result is either the payoff (timer spent) or
    /// EndStillWet; partway through StartBlow the sequence is rewound instead.
    /// </summary>
    void StopBlowing () {
        if(!isBlowing) { return; }

        isBlowing = false;
        if (FateOops.currentSequence.name == "BlowLoop") {
            FateOops.transform.parent.Find("HairContainer").gameObject.SetActive(false);

            if (dryerTimer <= 0) {
                Payoff();
            }
            else {
                FateOops.Play("EndStillWet");
            }
        }
        else if(FateOops.currentSequence.name == "StartBlow") {
            // The rewind tweens currentTime from the current playhead to 0 over that many seconds,
            // so a release 0.4 s into StartBlow takes 0.4 s to unwind. Each update re-seeks
            // StartBlow, and the end restores WetIdle. The "currentTime" id lets a later release
            // kill an earlier rewind first.
            currentTime = FateOops.currentSequenceTime;
            float endVal = currentTime;
            DOTween.Kill("currentTime");
            DOTween.To(() => currentTime, x => currentTime = x, 0, endVal).SetEase(Ease.Linear).OnUpdate(UpdateSequenceTime).OnComplete(UpdateSequenceComplete).SetId("currentTime");
        }
    }

    void Payoff () {
        // CleanItem unhooks the press and release handlers, so the item cannot restart blowing
        // during the payoff.
        if(isCompleted) { return; }

        isCompleted = true;

        CleanItem();

        FateOops.Play("EndPayoff");

        SoundManager.instance.PlaySound("blow dryer endpayoff", "SFX", "Oops", true, true);
    }

    /// <summary>
    /// Runs when EndPayoff ends: it plays the completion voice, tells the manager to move on, then
    /// destroys the children and this object.
    /// </summary>
    void EventComplete () {
        GameManager.MenuManager.PlayCompleteVO();
        GameManager.NextEvent(false);
        CleanEvent();
    }

    void CleanItem () {
        CurrentItem.OnDownUIItem -= HandleOnDownUIItem;
        CurrentItem.OnReleaseUIItem -= HandleOnReleaseUIItem;

        StopItem();
        SnapItem();
        RemoveItem();
    }

    void RemoveItem () {
        CurrentItem.GetComponent<OopsGame_Item>().Hide();
    }

    void CleanEvent () {
        // Unity defers Destroy until after the current update, so enumerating the children while
        // destroying them is unaffected.
        foreach(Transform child in transform) {
            Destroy(child.gameObject);
        }

        Destroy(gameObject);
    }
    #region Item
	/// <summary>
	/// Hooks the press and release handlers and places the item at pos (keeping its own z) at half
	/// scale. SnapItem then tweens it to GameManager.SnapPoint at full scale. It relies on
	/// CurrentItem, which LoadEvent sets during Start.
	/// </summary>
	public void LoadItem (Vector3 pos) {
        CurrentItem.OnDownUIItem += HandleOnDownUIItem;
        CurrentItem.OnReleaseUIItem += HandleOnReleaseUIItem;

        CurrentItem.transform.localScale = Vector3.one * 0.5f;
        CurrentItem.transform.position = new Vector3(pos.x, pos.y, CurrentItem.transform.position.z);
        CurrentItem.gameObject.SetActive(true);
        CurrentItem.gameObject.AddComponent<OopsGame_Item>();

        SnapItem();
	}

    void SnapItem () {
		// Kill any tweens on the item
        DOTween.Kill(CurrentItem.transform);
    	
    	CurrentItem.transform.DOLocalMove(new Vector3(GameManager.SnapPoint.localPosition.x, GameManager.SnapPoint.localPosition.y, CurrentItem.transform.localPosition.z), .5f).SetEase(Ease.OutCubic);
    	// This also clears the rotation that Update applied to FateItem while the item was
    	// dragged.
    	FateItem.transform.DOLocalRotate(Vector3.zero, .5f).SetEase(Ease.OutCubic);
    	CurrentItem.transform.DOScale(Vector3.one, .5f).SetEase(Ease.OutCubic);
    }

    void StartItem () {
        itemIsDown = true;
        FateItem.Play("Transition");
        // Stops any fade still running on the previous clip before currAudio is replaced.
        Utilities_ZB.KillFadeAudio(currAudio);
        currAudio = SoundManager.instance.PlaySound("Oops_blow_dryer", "SFX", "Oops", false, false);
    }

    void StopItem () {
        itemIsDown = false;

        FateItem.Play("TransitionOut");
        // Every release passes through StopBlowing, which decides between the payoff, still wet
        // and a rewind.
        StopBlowing();

        if(currAudio != null && currAudio.isPlaying) {
            Utilities_ZB.FadeAudio(currAudio, 0.5f, 0, true);
        }
    }

    /// <summary>
    /// OnUpdate of the rewind tween; it holds StartBlow at the tweened time.
    /// </summary>
    void UpdateSequenceTime() {
        FateOops.SetSequence("StartBlow", currentTime);
    }

    void UpdateSequenceComplete() {
        StartWet();
    }

    void HandleOnDownUIItem(tk2dUIItem obj) {
        StartItem();
    }

    /// <summary>
    /// A release sends the item back to the snap point.
    /// </summary>
    void HandleOnReleaseUIItem(tk2dUIItem obj) {
        StopItem();
        SnapItem();
    }
    #endregion

    #region Oops
    void OopsBlink () {
        if(FateOops == null) { return; }

        // blinkTimer counts down and, at or below 0, resets to a random 0.25–3 s; the eyes close
        // only in its last 0.125 s. A reset to 2 s gives 1.875 s open, then 0.125 s closed.
        blinkTimer -= Time.deltaTime;
        if (blinkTimer <= 0) {
            blinkTimer = Random.Range(0.25f, 3);
        }
        bool closeEye = blinkTimer < 0.125f;

        FateOops.SetLayerVisibility("BLINK R", closeEye);
        FateOops.SetLayerVisibility("BLINK L", closeEye);
        FateOops.SetLayerVisibility("Eye Oval", !closeEye);
    }

    /// <summary>
    /// Start frames are staggered as 0,1,2,3,4,0,… so the hair strands don't animate in step.
    /// </summary>
    void EnableHair () {
        int i = 0;
        foreach(tk2dSpriteAnimator anim in FateOops.transform.parent.Find("HairContainer").gameObject.GetComponentsInChildren<tk2dSpriteAnimator>()) {
            anim.StopAndResetFrame();
            anim.PlayFromFrame(i);

            i += 1;
            if(i > 4) {
                i = 0;
            }
        }
    }

    void RotateHair (Vector3 itemPos) {
		if (itemPos.y > UpperLimitHair) {
			itemPos.y = UpperLimitHair;
		}
		if (itemPos.y < LowerLimitHair) {
			itemPos.y = LowerLimitHair;
		}
		// The angle is measured from a pivot 100 right of and 50 above the character. A target
		// straight to the right gives an angle of 0, so the hair is set to -160 on z and the
		// particles to 160 on x.
		Vector3 dir = itemPos - (FateOops.transform.position + Vector3.up*50 + Vector3.right*100);
		float angle = Mathf.Atan2(dir.y,dir.x) * Mathf.Rad2Deg;
		
		Transform particles = FateOops.transform.parent.Find("BlowParticle");
		particles.localRotation = Quaternion.Euler(-(angle-160), particles.localRotation.eulerAngles.y, particles.localRotation.eulerAngles.z);
		
		Transform hairs = FateOops.transform.parent.Find("HairContainer");
		foreach(Transform child in hairs) {
			child.localRotation = Quaternion.Euler(0, 0, angle-160);
		}
	}

    public void UpdatePuddleState () {
        // Maps elapsed blowing time to a puddle frame: the elapsed fraction times 13, floored at
        // 1. With dryerTimer 3 of 5 this gives 5.2, which rounds to 5, giving the suffix "0005".
        // Once the value rounds past 12, both puddle layers are hidden.
        float normalPercentage = (((dryerTime - dryerTimer) / dryerTime)*13);

        if(normalPercentage < 1) {
            normalPercentage = 1;
        }

        if (Mathf.Round(normalPercentage) <= 12) {
            FateSprite sprite;

            sprite = FateOops.transform.Find("19-puddle rain").GetComponent<FateSprite>();
            sprite.overrideSpriteName = "oopsgame_oops_dryer-puddle-00" + Mathf.Round(normalPercentage).ToString("00");

            sprite = FateOops.transform.Find("20-puddle sneeze").GetComponent<FateSprite>();
            sprite.overrideSpriteName = "oopsgame_oops_dryer-puddle-00" + Mathf.Round(normalPercentage).ToString("00");
        }
        else {
            FateOops.SetLayerVisibility("puddle rain", false);
            FateOops.SetLayerVisibility("puddle sneeze", false);
        }
    }

    /// <summary>
    /// Emission falls linearly with the time left: 5 drips and 25 blow particles per second at a
    /// full timer, reaching 0 when the timer is spent.
    /// </summary>
    void UpdateParticleRate () {
        ParticleSystem particle = null;
        foreach(Transform child in FateOops.transform.parent) {
            if(child.name == "DripParticle") {
                particle = child.GetComponent<ParticleSystem>();
                particle.emissionRate = 5 * (dryerTimer / dryerTime);
            }
            if(child.name == "BlowParticle") {
                particle = child.GetComponent<ParticleSystem>();
                particle.emissionRate = 25 * (dryerTimer / dryerTime);
            }
        }
    }
    #endregion

    void Update () {
        if(itemIsDown) {
            // Only the pointer's y is used, clamped to [-400, 250]; the item keeps its own x and
            // z.
            Vector3 pos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
            if (pos.y > UpperLimit) {
                pos.y = UpperLimit;
            }
            if (pos.y < LowerLimit) {
                pos.y = LowerLimit;
            }
            Vector3 moveTo = new Vector3(CurrentItem.transform.position.x, pos.y, CurrentItem.transform.position.z);
            // The Lerp factor deltaTime*20 eases toward the target, about a third of the gap per
            // frame at 60 fps.
            CurrentItem.transform.position = Vector3.Lerp(CurrentItem.transform.position, moveTo, Time.deltaTime*20);
    		// The item aims from a pivot 500 right of the character, unlike the hair's pivot at
    		// 100 right.
    		Vector3 dir = moveTo - (FateOops.transform.position + Vector3.up*50 + Vector3.right*500);
    		float angle = Mathf.Atan2(dir.y,dir.x) * Mathf.Rad2Deg;
    		FateItem.transform.localRotation = Quaternion.Euler(0, 0, (angle-160));

            RotateHair(moveTo);
        }

        // Blowing starts here: when the item holds DryingHold and the character idles wet,
        // StartBlow plays, and its end calls BeginBlowing if the item is still held.
        if(FateItem.currentSequence.name == "DryingHold" && FateOops.currentSequence.name == "WetIdle") {
            FateOops.Play("StartBlow");
        }

        // Blow particles run only while the character is in WetIdle.
        if(FateOops.currentSequence.name != "WetIdle" && hairIsBlowing) {
            StopBlowWet();
        }

		if(isBlowing) {
	        dryerTimer -= Time.deltaTime;
	        UpdatePuddleState();

	        // CleanItem releases the item, and since the character is in BlowLoop, its StopBlowing
	        // call reaches Payoff.
	        if(dryerTimer <= 0) {
                CleanItem();
	        }
        }

        UpdateParticleRate();

        OopsBlink();
    }
}
