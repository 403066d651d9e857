/*
 * Drives the pet's reactions to whatever item the player holds. Each frame, Update runs one
 * handler each for the cat toy, dog toy, brush, treat and carrot stick, then counts down a timer
 * that cycles three idle animations. The static setup methods (CatToyPlay, DogToyPlay,
 * ReadyForBrush, ReadyForTreat) set mode flags and swap the proximity reference, and the handlers
 * read them. Most decisions compare the animator's current sequence name. AnimationComplete chains
 * one sequence into the next and ends chains in DefaultAnimation. Awake must run before the static
 * helpers that use instance, and OnEnable before any handler, since all of them use the static
 * animator.
 */
using UnityEngine;
using DG.Tweening;

public class Pet : MonoBehaviour {
    /// <summary>
    /// Set in Awake so the static methods can reach this component's transform and shadow fields.
    /// </summary>
    public static Pet instance { get; private set; }
    /// <summary>
    /// Ranges 0 to 2 and picks Idle1 to Idle3; Start seeds it with Random.Range(0, 3), whose
    /// integer upper bound is exclusive.
    /// </summary>
    private static int idleIndex;
    private static int tapIndex;
    /// <summary>
    /// Seconds until the next idle animation in Update, also reused by HandleDogToyPlay to time
    /// DogToyIdle2 while DogToyLoop plays.
    /// </summary>
    private static float idleDelay;
    public static bool catToyPlay, dogToyPlay, brushReady, carrotStickReady, carrotStickRaised;
    /// <summary>
    /// proxRef is repointed by each setup method to the child the current item is measured against;
    /// handleObj holds the treat being eaten until EatTreat runs.
    /// </summary>
    public static GameObject handleObj, activeObj, proxRef, positRef, toyHitter, guideRef;
    /// <summary>
    /// Accumulates frame time so the toy hitter pulses every half second.
    /// </summary>
    private static float hitTimer;

    public FateSprite boneSprite, duckSprite;
    public static bool beingBrushed, brushRespond, canIdle, getHappy, isFlying;
    /// <summary>
    /// floorLimit is the pet's Y at Start and serves as the ground for landing and shadow sizing;
    /// followSpeed is handed to PetGame.ScrollLayers every frame.
    /// </summary>
    public static float floorLimit, followSpeed, growlDelay;
    /// <summary>
    /// Shifts the dog toy proximity point, with a different offset for the duck toy than for other
    /// toys.
    /// </summary>
    public static Vector2 offsetPos;
    public static bool treatReady, treatReact;
    /// <summary>
    /// Normalised treat distance, (raw - 400) / 300: raw 400 gives 0, raw 700 gives 1, raw 175
    /// gives -0.75.
    /// </summary>
    private float treatDistance;
    /// <summary>
    /// Latches so the "aah" sound plays once each time a held treat enters the near range.
    /// </summary>
    private bool ahTrigger;
    public static GameObject shadowObj;
    /// <summary>
    /// shadowScale is tweened between the base scale and 75% of it; each frame it is further
    /// multiplied by a height factor.
    /// </summary>
    private Vector3 shadowBaseScale, shadowScale;

    public static FateAnimator animator;
    /// <summary>
    /// The tween scrubbing TreatSpectrum's time; it is killed before any other sequence takes over.
    /// </summary>
    public static DG.Tweening.Tweener tweener;
    public static AudioSource currAudio;

    private void Awake() {
        instance = this;
    }

	// Use this for initialization
	private void Start () {
        // The scene must contain an object named PetShadow and the pet a child named ToyHitter, or
        // the next lines throw.
        shadowObj = GameObject.Find("PetShadow");
        shadowScale = shadowBaseScale = shadowObj.transform.localScale;
        // The floor is taken from the starting position, so the pet must begin on the ground.
        floorLimit = transform.position.y;
        toyHitter = transform.FindChild("ToyHitter").gameObject;
        toyHitter.SetActive(false);

        idleIndex = Random.Range(0, 3);
        canIdle = true;
	}

    private void OnEnable() {
		animator = GetComponent<FateAnimator>();
		if(animator != null) {
			// Subscribed here and removed in OnDisable, so a disabled pet receives no animation
			// callbacks.
			animator.AnimationCompleted += new System.Action<FateAnimator, FateSequenceData>(AnimationComplete);
			animator.AnimationEventTriggered += new System.Action<FateAnimator, FateSequenceData, FateTriggerData>(AnimationTrigger);
		}
    }

	private void OnDisable() {
		if(animator != null) {
			animator.AnimationCompleted -= AnimationComplete;
			animator.AnimationEventTriggered -= AnimationTrigger;
		}
	}

    /// <summary>
    /// While the cat toy is active, switches into the toy animation, toggles and pulses the hitter,
    /// and speeds up the animation as the tracked object nears the pet.
    /// </summary>
    private void HandleCatToyPlay() {
        if(catToyPlay) {
            if(animator.currentSequence.name.Contains("Toy") == false) {
                animator.Play("CatToySelected");
            }
            // The hitter hides when the toy passes right of it and shows when the toy is more than
            // 50 units left of it; in between it keeps its state, so it does not flicker at one
            // edge.
            if(activeObj.transform.position.x > toyHitter.transform.position.x) { 
                toyHitter.SetActive(false);
            }
            if(activeObj.transform.position.x < toyHitter.transform.position.x - 50f) {
                toyHitter.SetActive(true);
            }
            hitTimer += Time.deltaTime;
            if(hitTimer >= 0.5f) {
                float val = 3;
                // From() animates from scale 3 back to the current scale, giving a pop every 0.5
                // s.
                toyHitter.transform.DOScale(new Vector3(val, val, val), 0.5f).From();
                hitTimer = 0;
            }
            float distance = Vector3.Distance(handleObj.transform.position, proxRef.transform.position);
            // A distance of 0 gives speed 4, 200 gives 3, and 600 or more clamps to 1.
            animator.timeScale = Mathf.Clamp(4f - (distance / 200f), 1, 4);
        }
        // Once play ends and a CatToy sequence has stopped, plays the return, whose completion
        // restores the default.
        if(catToyPlay == false && animator.IsPlaying() == false && animator.currentSequence.name.Contains("CatToy")) {
            animator.Play("CatToyReturn");
            animator.timeScale = 1;
        }
    }

    /// <summary>
    /// Gives a random 3 to 5 s wait after DogToyIdle2 and 2 s after anything else.
    /// </summary>
    public static void SetIdleDelay() {
        switch(animator.currentSequence.name) {
            case "DogToyIdle2":
                idleDelay = Random.Range(3f, 5);
                break;
            default:
                idleDelay = 2;
                break;
        }
    }

    /// <summary>
    /// While the dog toy is held, growls when it is in the mouth, starts the toy animations, and
    /// steps through the near, happy and bite states by distance to the offset proximity point.
    /// </summary>
    private void HandleDogToyPlay() {
        if(dogToyPlay && PetGame.itemInHand != null) {
            if(PetGame.itemInHand.inPetMouth == true) {
                if(growlDelay > 0) {
                    growlDelay -= Time.deltaTime;
                } else {
                    // Random.Range(1, 8) picks growl_1 to growl_7; the next growl follows 1 to 3 s
                    // later.
                    SoundManager.instance.PlaySound("growl_" + Random.Range(1, 8), "SFX", "Pet", true, true);
                    growlDelay = Random.Range(1f, 3);
                }
            }

            // The Happy check stops this from overriding ToyNearHappy and HoldNearHappy, which are
            // not DogToy sequences.
            if(animator.currentSequence.name.Contains("DogToy") == false && animator.currentSequence.name.Contains("Happy") == false) {
                print("NAME: " + animator.currentSequence.name);
                animator.Play("DogToySelected");
                animator.currentLoopType = FateLoopType.Once;
                SoundManager.instance.PlaySound("sfx_chewie_beg", "SFX", "Pet", true, true);
            }

            float distance = Vector3.Distance(PetGame.itemInHand.transform.position, proxRef.transform.position + (Vector3)offsetPos);
            // Within 600 units from DogToyIdle1 the pet leans in, beyond 600 from HoldNearHappy it
            // backs off, and at exactly 600 neither happens.
            if(distance < 600 && animator.currentSequence.name == "DogToyIdle1") {
                animator.Play("ToyNearHappy");
                animator.currentLoopType = FateLoopType.Once;
            }
            if(distance > 600 && animator.currentSequence.name == "HoldNearHappy") {
                animator.Play("ToyNearHappyReverse");
                animator.currentLoopType = FateLoopType.Once;
            }

            // Within 400 units while HoldNearHappy, the pet bites: the toy is parented to the pet,
            // set to local Z 0.03 and tweened to positRef's local position plus the offset.
            if(distance < 400 && animator.currentSequence.name == "HoldNearHappy") {
                animator.Play("DogToyBite");
                animator.currentLoopType = FateLoopType.Once;
                PetGame.itemInHand.transform.SetParent(instance.transform);
                PetGame.itemInHand.gameObject.SetZLocal(0.03f);
                PetGame.itemInHand.TweenDogToy(new Vector3(positRef.transform.localPosition.x, positRef.transform.localPosition.y, 0.03f) + (Vector3)offsetPos);
            }
            // idleDelay is counted down here during DogToyLoop; this handler runs before Update's
            // idle check, so the reset below happens first.
            if(animator.currentSequence.name == "DogToyLoop") {
                idleDelay -= Time.deltaTime;
                if(idleDelay <= 0) {
                    animator.Play("DogToyIdle2");
                    animator.currentLoopType = FateLoopType.Once;
                    SetIdleDelay();
                }
            }
        }
        // Once play ends and a DogToy sequence has stopped, plays the return if the toy is in the
        // mouth and the cancel otherwise.
        if(dogToyPlay == false && animator.IsPlaying() == false && animator.currentSequence.name.Contains("DogToy")) {
            if(PetGame.itemInHand != null && PetGame.itemInHand.inPetMouth == true)
                animator.Play("DogToyReturn");
            else
                animator.Play("DogToyCancel");
            animator.timeScale = 1;
        }
    }

    private void HandleBrush() {
        if(PetGame.itemInHand != null) {
            // The transition is chosen by the held item's name, and AnimationComplete moves on to
            // the matching loop.
            if(beingBrushed == true && animator.currentSequence.name.Contains("Brush") == false) {
                if(PetGame.itemInHand.name.Contains("DogBrush")) {
                    animator.Play("DogBrushTransition");
                } else {
                    animator.Play("CatBrushTransition");
                }
            }
            if(beingBrushed == true && PetGame.itemInHand.MouseDidDragMinimum()) {
                // Adds 0.015 progress per second of brushing, but only on frames where the brush
                // has been dragged far enough.
                PetGame.instance.AddStatusComplete(Time.deltaTime * 0.015f);
            }
        }
        // The return is chosen by the name of the sequence that just stopped.
        if(beingBrushed == false && animator.IsPlaying() == false && animator.currentSequence.name.Contains("Brush")) {
            if(animator.currentSequence.name.Contains("Dog")) {
                animator.Play("DogBrushReturn");
            } else {
                animator.Play("CatBrushReturn");
            }
        }
    }

    /// <summary>
    /// When a treat mode starts, plays a sad reaction once. It then scrubs TreatSpectrum between
    /// its sad start and happy end according to how close the treat is, and eats a treat that comes
    /// close enough.
    /// </summary>
    private void HandleTreat() {
        if(treatReady) {
            if(treatReact == false) {
                if(animator.currentSequence.name != "HoldSad")
                    animator.Play("Idle2Sad");
                treatReact = true;
            }
            // A treat dropped on screen is eaten once the normalised distance is at most -0.75,
            // which is a raw distance of 175 or less.
            if(PetGame.itemInHand == null && PetGame.onScreenItem != null) {
                treatDistance = (Vector3.Distance(PetGame.onScreenItem.transform.position, proxRef.transform.position) - 400f) / 300f;
                if(treatDistance <= -0.75f) {
                    BeginEatTreat(PetGame.onScreenItem.GetComponent<PetObject>());
                }
            }
        }
        if(treatReact) {
            float duration = 0.35f;
            // A held treat is tracked with a faster 0.25 s scrub; with no treat held the distance
            // becomes 1000, which drives the scrub back to the start.
            if(PetGame.itemInHand != null) {
                treatDistance = (Vector3.Distance(PetGame.itemInHand.transform.position, proxRef.transform.position) - 400f) / 300f;
                duration = 0.25f;
                // A normalised 0.75 is a raw distance of 625.
                if(treatDistance < 0.75f) {
                    if(ahTrigger == false) {
                        SoundManager.instance.PlaySound("sfx_game_aah_0" + Random.Range(1, 4), "SFX", "Pet", true, true);
                    }
                    ahTrigger = true;
                } else {
                    ahTrigger = false;
                }
            } else {
                treatDistance = 1000;
            }
            float dur = animator.currentSequence.duration;
            // With duration 1: a normalised 0.3 (raw 490) gives time 0.7, 1 or more gives 0 (sad
            // end), and 0 or less gives 1 (happy end).
            float timePos = dur - Mathf.Clamp(treatDistance, 0, dur);
            // Reaching the end of the spectrum while close switches to the looping happy hold.
            if(treatDistance <= 0 && animator.currentSequenceTime > dur - 0.1f && animator.currentSequence.name == "TreatSpectrum") {
                if(tweener != null)
                    tweener.Kill();
                animator.Play("HoldHappy");
                animator.currentLoopType = FateLoopType.Loop;
            }
            // At a normalised -0.5 or less (raw 250) in HoldHappy, the held treat is eaten.
            if(treatDistance <= -0.5f && animator.currentSequence.name == "HoldHappy") {
                BeginEatTreat(PetGame.itemInHand);
            }
            // A scrub that has returned to the start with a target of 0 settles into the looping
            // sad hold.
            if(timePos == 0 && animator.currentSequenceTime <= 0.1f && animator.currentSequence.name == "TreatSpectrum") {
                if(tweener != null)
                    tweener.Kill();
                animator.Play("HoldSad");
                animator.currentLoopType = FateLoopType.Loop;
                SoundManager.instance.PlaySound("sfx_game_sad_chewie", "SFX", "Pet", false, false);
            }
            // Leaves HoldSad and restarts the spectrum at time 0 once the treat comes within a
            // normalised 1.7 (raw 910).
            if(treatDistance < 1.7f && animator.currentSequence.name == "HoldSad") {
                animator.SetSequence("TreatSpectrum", 0, true, FateLoopType.Once, -1);
                animator.currentLoopType = FateLoopType.Once;
            }

            // Moving away ends the happy loop; AnimationComplete then reopens the spectrum at its
            // end so scrubbing resumes from there.
            if(treatDistance > 0 && animator.currentSequence.name == "HoldHappy") {
                animator.currentLoopType = FateLoopType.Once;
            }

            // Whenever the target differs, any running scrub is killed, both by reference and by
            // id, and a new tween toward the target starts.
            if(animator.currentSequenceTime != timePos && animator.currentSequence.name == "TreatSpectrum") {
                if(tweener != null)
                    tweener.Kill();
                DG.Tweening.DOTween.Kill("animator.currentSequenceTime");
                tweener = DG.Tweening.DOTween.To(() => animator.currentSequenceTime, x => animator.currentSequenceTime = x, timePos, duration).SetId("animator.currentSequenceTime");
            }
        }
    }

    /// <summary>
    /// Clears the treat and toy modes; if the pet is sad or mid-spectrum, plays the spectrum
    /// forward at triple speed and sets getHappy.
    /// </summary>
    public static void PrepDefault() {
        treatReact = treatReady = false;
        dogToyPlay = catToyPlay = false;
        if(animator.currentSequence.name == "HoldSad" || animator.currentSequence.name == "TreatSpectrum") {
            animator.Play("TreatSpectrum");
            animator.currentLoopType = FateLoopType.Once;
            animator.timeScale = 3;
            getHappy = true;
        }
    }

    /// <summary>
    /// Stops the scrub and any tweens on the treat or the pet, plays Eat, detaches the treat from
    /// the hand and disables its UI item, and flies it to just beside the mouth. The treat is
    /// hidden after it rotates upright, and EatTreat runs 0.3 s later through Invoke.
    /// </summary>
    private void BeginEatTreat(PetObject treat) {
        if(tweener != null)
            tweener.Kill();
        DG.Tweening.DOTween.Kill(treat, instance.transform);
        animator.Play("Eat");
        animator.currentLoopType = FateLoopType.Once;
        PetGame.itemInHand = null;
        treat.inHand = false;
        treat.GetComponent<tk2dUIItem>().enabled = false;
        treat.transform.SetParent(instance.transform);
        treat.gameObject.SetZLocal(proxRef.transform.localPosition.z);
        treat.transform.DORotate(Vector3.zero, 0.25f).OnComplete(treat.Hide);
        treat.transform.DOMove(proxRef.transform.position + new Vector3(30, 30, 0), 0.5f);
        // Kept so that EatTreat, which takes no arguments, can find the treat.
        handleObj = treat.gameObject;
        Invoke("EatTreat", 0.3f);
        // Clearing both flags stops HandleTreat from the next frame on.
        treatReact = treatReady = false;
        SoundManager.instance.PlaySound("pet_nom_0" + Random.Range(1, 4), "SFX", "Pet", true, true);
        SoundManager.instance.PlaySound("sfx_chomp", "SFX", "All", true, false, 0.15f);
        SoundManager.instance.PlaySound("sfx_gulp", "SFX", "All", true, false, 1.25f);
    }

    /// <summary>
    /// Each treat eaten adds 0.01 progress.
    /// </summary>
    private void EatTreat() {
        handleObj.GetComponent<PetObject>().Eat();
        PetGame.instance.AddStatusComplete(0.01f);
    }

    /// <summary>
    /// Does nothing if already flying; otherwise plays the takeoff and shrinks the shadow to 75%
    /// over 0.25 s after a 0.25 s delay. FlyTransition's completion starts FlyLoop.
    /// </summary>
    public static void TakeOff() {
        if(isFlying)
            return;
        animator.Play("FlyTransition");
        DG.Tweening.DOTween.To(() => instance.shadowScale, x => instance.shadowScale = x, instance.shadowBaseScale * 0.75f, 0.25f).SetEase(Ease.InOutSine).SetDelay(0.25f);
        isFlying = true;
    }

    /// <summary>
    /// Kills the vertical follow tween, glides the pet to the floor over 0.5 s and calls Land at
    /// the end, while easing followSpeed to 0 over 1 s. isFlying stays true until Land, so a repeat
    /// call during the descent restarts the move.
    /// </summary>
    public static void StopFlying() {
        if(isFlying == false)
            return;
        DG.Tweening.DOTween.Kill(instance.transform);
        instance.transform.DOMove(new Vector3(instance.transform.position.x, floorLimit, instance.transform.position.z), 0.5f).SetEase(Ease.InOutSine).OnComplete(Land);
        DG.Tweening.DOTween.Kill("followSpeed");
        DG.Tweening.DOTween.To(() => followSpeed, x => followSpeed = x, 0, 1).SetId("followSpeed");
    }

    /// <summary>
    /// While the carrot stick is held above Y 0, the pet flies and follows each drag in height and
    /// scroll speed; lowering the stick lands it. Every frame the shadow is sized by height and the
    /// layers are scrolled.
    /// </summary>
    private void HandleCarrotStick() {
        if(carrotStickReady && PetGame.itemInHand != null) {
            if(PetGame.itemInHand.transform.position.y > 0) {
                carrotStickRaised = true;
                if(isFlying == false)
                    TakeOff();
                if(animator.currentSequence.name == "FlyLoop" && PetGame.itemInHand.didDrag) {
                    // Example: hitter at x 1000 and stick at x 200 give (1000 - 300 - 200) / 50 =
                    // 10, a speed of 0.6 + 10/40 = 0.85, and followSpeed tweened to 10; a stick
                    // further right gives negative values.
                    float dragDist = (toyHitter.transform.position.x - 300 - PetGame.itemInHand.transform.position.x) / 50;
                    animator.timeScale = 0.6f + dragDist / 40;
                    DG.Tweening.DOTween.To(() => followSpeed, x => followSpeed = x, dragDist, 1).SetId("followSpeed");

                    // The pet aims 1000 units below the stick, clamped so it never goes below the
                    // floor.
                    float newY = PetGame.itemInHand.transform.position.y - 1000;
                    if(newY < floorLimit) {
                        newY = floorLimit;
                    }
                    DG.Tweening.DOTween.Kill(transform);
                    transform.DOMove(new Vector3(transform.position.x, newY, transform.position.z), 1.5f);

                    // Cleared so the follow is recomputed only after the next drag.
                    PetGame.itemInHand.didDrag = false;

                    if(PetGame.itemInHand.MouseDidDragMinimum()) {
                        PetGame.instance.AddStatusComplete(Time.deltaTime * 0.03f);
                    }
                }
            } else
            if(carrotStickRaised) {
                StopFlying();
                carrotStickRaised = false;
            }
        }

        // At the floor the factor is 1, 500 above it is 0.5, 1000 above it is 0, and beyond that
        // it turns negative.
        float petYCutoff = 1 - (((instance.transform.position.y - floorLimit) / 1000));
        shadowObj.transform.localScale = new Vector3(shadowScale.x * petYCutoff, shadowScale.y * petYCutoff, 1);

        PetGame.ScrollLayers(followSpeed);
    }

    public static void Land() {
        if(isFlying == false)
            return;
        animator.Play("FlyLand");
        animator.currentLoopType = FateLoopType.Once;

        DG.Tweening.DOTween.To(() => instance.shadowScale, x => instance.shadowScale = x, instance.shadowBaseScale, 0.25f).SetEase(Ease.InOutSine);
        isFlying = false;
    }

    /// <summary>
    /// Runs the handlers first, then keeps the shadow under the pet horizontally, then advances the
    /// idle cycle.
    /// </summary>
    void Update () {
        HandleCatToyPlay();
        HandleDogToyPlay();
        HandleBrush();
        HandleTreat();
        HandleCarrotStick();

        shadowObj.transform.position = new Vector3(instance.transform.position.x, shadowObj.transform.position.y, shadowObj.transform.position.z);


        // The idle timer only runs while nothing is playing, the hand is empty or holds a brush,
        // and idling is allowed.
        if(animator.IsPlaying() == false) {
            if(PetGame.itemInHand == null || PetGame.itemInHand.name.Contains("Brush")) {
                if(canIdle == true) {
                    idleDelay -= Time.deltaTime;
                }
            }
        }
        if(idleDelay <= 0) {
            // Cycles the idles in order: index 2 plays Idle3 and wraps to 0.
            animator.Play("Idle" + (idleIndex + 1));
            idleIndex = (idleIndex + 1) % 3;
            SetIdleDelay();
        }
	}

	/// <summary>
	/// Chains sequences when they finish. Loops are entered only while the matching item is still
	/// in play, and every terminal return, landing or eating sequence falls back to the default.
	/// </summary>
	private void AnimationComplete(FateAnimator callAnimator, FateSequenceData sequence) {
        switch(sequence.name) {
            case "CatToySelected":
                // CatToyLoop starts at half speed; HandleCatToyPlay then rescales the speed by
                // distance.
                if(PetGame.itemInHand != null) {
                    animator.Play("CatToyLoop");
                    animator.currentLoopType = FateLoopType.Loop;
                    animator.timeScale = 0.5f;
                }
                break;

            case "DogToySelected":
                if(PetGame.itemInHand != null) {
                    animator.Play("DogToyIdle1");
                    animator.currentLoopType = FateLoopType.Loop;
                }
                break;

            case "ToyNearHappy":
                if(PetGame.itemInHand != null) {
                    animator.Play("HoldNearHappy");
                    animator.currentLoopType = FateLoopType.Loop;
                } else {
                    animator.Play("ToyNearHappyReverse");
                    animator.currentLoopType = FateLoopType.Once;
                }
                break;

            case "HoldNearHappy":
                animator.Play("ToyNearHappyReverse");
                animator.currentLoopType = FateLoopType.Once;
                break;

            // DogToyIdle1 loops only while a toy is held; otherwise it plays once and ends.
            case "ToyNearHappyReverse":
                animator.Play("DogToyIdle1");
                if(PetGame.itemInHand != null) {
                    animator.currentLoopType = FateLoopType.Loop;
                } else {
                    animator.currentLoopType = FateLoopType.Once;
                }
                break;

            case "DogToyBite":
                animator.Play("DogToyLoop");
                // Loops only while dog play is on, so that after play stops it ends and
                // HandleDogToyPlay can play the return.
                animator.currentLoopType = dogToyPlay ? FateLoopType.Loop : FateLoopType.Once;
                break;

            case "DogToyIdle2":
                animator.Play("DogToyLoop");
                animator.currentLoopType = dogToyPlay ? FateLoopType.Loop : FateLoopType.Once;
                break;

            // The brush loop repeats only while brushing, and the pant sound is kept in currAudio.
            case "DogBrushTransition":
                animator.Play("DogBrushLoop");
                if(beingBrushed) {
                    animator.currentLoopType = FateLoopType.Loop;
                }
                currAudio = SoundManager.instance.PlaySound("sfx_game_dog_pant_loop", "SFX", "Pet", false, true);
                break;

            case "CatBrushTransition":
                animator.Play("CatBrushLoop");
                if(beingBrushed) {
                    animator.currentLoopType = FateLoopType.Loop;
                }
                break;

            // A brush loop completes only after it has been set to play once, and then it goes to
            // its return.
            case "DogBrushLoop":
                animator.Play("DogBrushReturn");
                animator.currentLoopType = FateLoopType.Once;
                break;
            case "CatBrushLoop":
                animator.Play("CatBrushReturn");
                animator.currentLoopType = FateLoopType.Once;
                break;

            case "Idle2Sad":
                // Idle2Sad opens the spectrum at its sad start, while HoldHappy reopens it at
                // 100%, its happy end.
                animator.SetSequence("TreatSpectrum", 0, true, FateLoopType.Once, -1);
                break;
            case "HoldHappy":
                animator.SetSequence("TreatSpectrum", 0, true, FateLoopType.Once, -1);
                animator.SetSequencePercent(1);
                break;

            case "FlyTransition":
                animator.Play("FlyLoop");
                animator.currentLoopType = FateLoopType.Loop;
                break;

            case "CatToyReturn":
            case "DogToyReturn":
            case "DogToyCancel":
            case "CatBrushReturn":
            case "DogBrushReturn":
            case "FlyLand":
            case "Eat":
                DefaultAnimation();
                break;
        }
    }

	/// <summary>
	/// Responds to named events inside sequences: sounds for flaps and stomps, a return to default,
	/// and the dog toy spin.
	/// </summary>
	private void AnimationTrigger(FateAnimator callAnimator, FateSequenceData sequence, FateTriggerData trigger) {
        switch(trigger.name) {
            case "Flap":
                SoundManager.instance.PlaySound("flap_" + Random.Range(1, 5), "SFX", "Pet", true, true);
                break;
            case "Stomp":
                SoundManager.instance.PlaySound("stomp_" + Random.Range(1, 4), "SFX", "Pet", true, true);
                break;
            case "GetHappy":
                DefaultAnimation();
                break;
            case "DogToySpin":
                // Shows the bone or duck spin layers according to the active object's name, then
                // destroys that object, because the animation now draws the toy.
                bool isBone = activeObj.name.Contains("Bone") ? true : false;
                animator.SetLayerVisibility("Bone Toy Spin", isBone);
                animator.SetLayerVisibility("Bone Swoosh", isBone);
                animator.SetLayerVisibility("Duck Toy Spin", !isBone);
                animator.SetLayerVisibility("Duck Swoosh", !isBone);
                Destroy(activeObj);
                break;
        }
    }

    /// <summary>
    /// Resets to the Default sequence at normal speed, re-enables idling, ends brushing and
    /// restarts the idle delay.
    /// </summary>
    public static void DefaultAnimation() {
        animator.SetSequence("Default", 0, true, FateLoopType.Once, -1);
        animator.timeScale = 1;
        canIdle = true;
        beingBrushed = false;
        SetIdleDelay();
    }

    /// <summary>
    /// Ignored while a Tap sequence is still playing, so repeated taps do not restart it; otherwise
    /// plays a tap sequence and restarts the idle delay.
    /// </summary>
    public static void TapAnimation() {
        if(animator.IsPlaying() && animator.currentSequence.name.Contains("Tap"))
            return;
        tapIndex = 1;
        switch(tapIndex) {
            case 0:
                animator.Play("TapFlap");
                break;
            case 1:
                animator.Play("TapPant");
                SoundManager.instance.PlaySound("sfx_game_dog_pant_loop", "SFX", "Pet", true, false, 0.5f);
                break;
            case 2:
                animator.Play("TapPurr");
                break;
        }
        tapIndex = (tapIndex + 1) % 3;
        SetIdleDelay();
    }

    /// <summary>
    /// Starting points proxRef at CatToyProxRef; stopping lets the current loop finish so
    /// HandleCatToyPlay can play the return; the hitter follows the play flag either way.
    /// </summary>
    public static void CatToyPlay(bool play) {
        if(play == true) {
            proxRef = instance.transform.FindChild("CatToyProxRef").gameObject;
        } else {
            animator.currentLoopType = FateLoopType.Once;
        }
        catToyPlay = play;
        toyHitter.SetActive(play);
    }

    /// <summary>
    /// Starting requires an item in hand, whose name picks the mouth offset; stopping lets the
    /// current loop finish so HandleDogToyPlay can return or cancel.
    /// </summary>
    public static void DogToyPlay(bool play) {
        if(play == true) {
            proxRef = instance.transform.FindChild("DogToyProxRef").gameObject;
            guideRef = instance.transform.FindChild("1-dog toy guide").gameObject;
            if(PetGame.itemInHand.name.Contains("DuckToy")) {
                offsetPos = new Vector2(-150, 25);
            } else {
                offsetPos = new Vector2(-100, -25);
            }
            positRef = proxRef;
        } else {
            animator.currentLoopType = FateLoopType.Once;
        }
        dogToyPlay = play;
    }

    /// <summary>
    /// Turning brushing off lets the current loop finish so its completion plays the return.
    /// </summary>
    public static void ReadyForBrush(bool ready) {
        if(ready == false) {
            animator.currentLoopType = FateLoopType.Once; ;
        }
        brushReady = ready;
    }

    /// <summary>
    /// Resetting treatReact makes the next HandleTreat call play the sad reaction again;
    /// TreatProxRef is the distance reference while a treat is offered.
    /// </summary>
    public static void ReadyForTreat(bool ready) {
        if(ready == true) {
            proxRef = instance.transform.FindChild("TreatProxRef").gameObject;
        } else {
            animator.currentLoopType = FateLoopType.Once;
        }
        treatReady = ready;
        treatReact = false;
    }
}
