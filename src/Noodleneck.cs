/*
 * Drives the character through named FateAnimator sequences. While in Default, a random 3–5 s
 * timer plays Idle1 to Idle3 in rotation. Once feeding is enabled, the distance from the held
 * cookie to the mouth scrubs the "FeedOpen" sequence so the mouth opens as the cookie nears.
 * Holding the cookie close triggers Tease and then DroolLoop, and overlapping it starts an Eat
 * sequence. Completion callbacks chain the Blend sequences, return to Default, count eaten cookies
 * and end the round, and the "Chomp" event hides the eaten cookie.
 */
using UnityEngine;
using DG.Tweening;

public class Noodleneck : MonoBehaviour
{
    FateAnimator animator;

    public static BakeObject cookieToEat;
    public static int cookiesLeft = 0;

    static GameObject mouthRef;
    static GameObject cookieRef;
    static GameObject bowlSplash;

    public static Noodleneck instance { get; private set; }

    Vector3 cookieTrayPosition = new Vector3(2046f, -1622f, -20f);
    Vector3 eatCookiesPosition = new Vector3(3580f, -1293f, -10f);

	void Awake()
	{
        instance = this;
        animator = GetComponent<FateAnimator>();
        mouthRef = instance.transform.Find("MouthRef").gameObject;
        cookieRef = instance.transform.Find("CookieRef").gameObject;
        bowlSplash = GameObject.Find("Bowl").transform.FindChild("BowlSplash").gameObject;
        idleTimer = 3f;
	}

    void OnEnable()
    {
        animator.AnimationCompleted += AnimationComplete;
        animator.AnimationEventTriggered += AnimationTrigger;
    }

    void OnDisable()
    {
        animator.AnimationCompleted -= AnimationComplete;
        animator.AnimationEventTriggered -= AnimationTrigger;
    }

	void Update()
	{
        // Idle counting only runs in Default before the round ends; the timer is refilled even
        // when the animator is busy and no idle plays.
        if (animator.currentSequence.name == "Default" && idleTimer > 0f && !BakeryGame.instance.roundOver)
        {
            idleTimer -= Time.deltaTime;

            if (idleTimer <= 0f)
            {
                if (!animator.IsPlaying())
                {
                    // idleNext cycles 0, 1, 2, so the sequences and sounds go Idle1, Idle2, Idle3
                    // and repeat.
                    animator.Play("Idle" + (idleNext + 1));
                    SoundManager.instance.PlaySound("char_noodle_Game_idle" + (idleNext + 1), "SFX", "Noodle", true, true, 0f, 1f, 1f, true);

                    if (idleNext < 2)
                    {
                        idleNext++;
                    }
                    else
                    {
                        idleNext = 0;
                    }
                }

                idleTimer = Random.Range(3f, 5f);
            }
        }

        //noodle tray open, but no cookies
        if (cookieToEat == null && animator.currentSequence.name == "FeedOpen" && animator.currentSequenceTime < 0.01f)
        {
            animator.SetSequence("Default", 0f, true, FateLoopType.Once, -1);
        }

        if (feedEnabled == true)
        {
            float l_feedEndTime = animator.currentSequence.duration;

            if (cookieToEat != null)
            {
                // Maps world distance to a scrub value: 530 units gives 1, 280 gives 0, and below
                // 205 the value drops under -0.3 and eating starts.
                cookieDistance = (Vector3.Distance(cookieToEat.transform.position, mouthRef.transform.position) - 280f) / 250f;
            }
            else
            {
                cookieDistance = 100f; //super far away
            }

            // The open-mouth sound plays once per approach; moving back beyond 1 fades it and
            // re-arms it.
            if (cookieDistance < 1f && didPlayAhh == false && animator.currentSequence.name == "FeedOpen")
            {
                currAudio = SoundManager.instance.PlaySound("char_noodle_7_Open_0" + Random.Range(1, 7), "SFX", "Noodle", false, false, 0f, 1f, 1f, true);
                        
                didPlayAhh = true;
            }
            else if (cookieDistance > 1f)
            {
                if (currAudio != null)
                {
                    if (currAudio.isPlaying)
                    {
                        Utilities_ZB.FadeAudio(currAudio, 0.1f, 0f, true);
                    }
                }

                didPlayAhh = false;
            }

            if (animator.currentSequence.name == "FeedOpen")
            {
                // Example: a 1 s FeedOpen at distance 0.4 targets 0.6 s; distance 1 or more
                // targets 0 (closed) and 0 or less targets the full duration.
                nextSequenceTime = l_feedEndTime - Mathf.Clamp(cookieDistance, 0, l_feedEndTime);

                if (animator.currentSequenceTime != nextSequenceTime)
                {
                    
                    if (tweener != null)
                    {
                        // Any running scrub tween is killed first, so only one tween drives
                        // currentSequenceTime.
                        tweener.Kill(false);
                    }
                    tweener = DOTween.To(() => animator.currentSequenceTime, x => animator.currentSequenceTime = x, nextSequenceTime, 0.25f);
                }
            }

            if (!animator.currentSequence.name.Contains("Eat"))
            {
                // The "Eat" name check above keeps this from firing again mid-bite; cookieToEat is
                // non-null here because a missing cookie sets the distance to 100.
                if (cookieDistance < -0.3f)
                {
                    if (tweener != null)
                    {
                        tweener.Kill(false);
                    }

                    // The sequence name comes from the cookie, e.g. "Cookie_Star" plays "EatStar";
                    // the cookie is released from the drag, its collider is disabled and it slides
                    // to CookieRef keeping its own z.
                    animator.Play("Eat" + cookieToEat.name.Replace("Cookie_", string.Empty));
                    cookieToEat.inHand = false;
                    
                    cookieToEat.GetComponent<PolygonCollider2D>().enabled = false;
                    cookieToEat.transform.DOMove(new Vector3(cookieRef.transform.position.x, cookieRef.transform.position.y, cookieToEat.transform.position.z), 0.25f);

                    GameObject l_crumbs = transform.FindChild("Crumbs").gameObject;
                    l_crumbs.GetComponent<ParticleSystem>().Play();
                    l_crumbs.GetComponent<ParticleSystem>().startColor = Dough.doughColor;

                    if (currAudio != null)
                    {
                        if (currAudio.isPlaying)
                        {
                            Utilities_ZB.FadeAudio(currAudio, 0.25f, 0f, true);
                        }
                    }

                    SoundManager.instance.PlaySound("sfx_chomp", "SFX", "All", true, false, 0.15f, 1f, 1f, true);
                    SoundManager.instance.PlaySound("sfx_gulp", "SFX", "All", true, false, 1f, 1f, 1f, true);
                    SoundManager.instance.PlaySound("sfx_swallow", "SFX", "Noodle", true, false, 1.75f, 1f, 1f, true);
                    SoundManager.instance.PlaySound("sfx_lick_chops", "SFX", "Noodle", true, false, 3.5f, 1f, 1f, true);
                    SoundManager.instance.PlaySound("jug_hit", "SFX", "Noodle", true, false, 2.8f, 1f, 1f, true);

                    BakeryGame.instance.AddStatusComplete(0.03f);
                }
                else if (cookieDistance < 0.04f)
                {
                    // Time spent within the tease range (distance under 0.04, about 290 units)
                    // plays Tease after 1 s and DroolLoop after 2 s.
                    teaseDelay += Time.deltaTime;

                    if (teaseDelay >= 1f && teaseDelay < 2f && animator.currentSequence.name != "Tease")
                    {
                        if (tweener != null)
                        {
                            tweener.Kill(false);
                        }
                        animator.Play("Tease");
                    }

                    if (teaseDelay >= 2f && animator.currentSequence.name != "DroolLoop")
                    {
                        if (tweener != null)
                        {
                            tweener.Kill(false);
                        }
                        animator.Play("DroolLoop");
                    }
                }
                else
                {
                    // Leaving the tease range resets the delay and restarts FeedOpen; the scrub
                    // above then eases it to match the distance.
                    teaseDelay = 0f;
                    if (animator.currentSequence.name == "Tease" || animator.currentSequence.name == "DroolLoop")
                    {
                        animator.SetSequence("FeedOpen", l_feedEndTime, true, FateLoopType.Once, -1);
                    }
                }
            }
        }
	}

    float teaseDelay;

    Tweener tweener;
    bool didPlayAhh;

    private void AnimationComplete(FateAnimator callAnimator, FateSequenceData sequence)
    {
        if (sequence.name == "BlendDown")
        {
            // BlendDown leads to BlendLoop (which shows the bowl splash), BlendUp returns to
            // Default and pans the camera right.
            callAnimator.Play("BlendLoop", FateLoopType.Loop, 1);
            bowlSplash.SetActive(true);
        }
        else if (sequence.name == "BlendLoop")
        {
            callAnimator.Play("BlendUp");
        }
        else if (sequence.name == "BlendUp")
        {
            animator.SetSequence("Default", 0f, true, FateLoopType.Once, -1);

            BakeryGame.CameraPanRight();
        }
        else if (sequence.name == "Tease")
        {
            // After Tease or DroolLoop ends, FeedOpen resumes at 100%, with the mouth fully open.
            animator.SetSequence("FeedOpen", 0f, true, FateLoopType.Once, -1);
            animator.SetSequencePercent(1f);
        }
        else if (sequence.name == "DroolLoop")
        {
            animator.SetSequence("FeedOpen", 0f, true, FateLoopType.Once, -1);
            animator.SetSequencePercent(1f);
        }
        else if (sequence.name == "Dance" || sequence.name.Contains("Eat") || sequence.name.Contains("Idle"))
        {
            if (sequence.name.Contains("Eat"))
            {
                if (cookiesLeft > 0)
                {
                    cookiesLeft--;
                }

                // The round ends when the count reaches zero, including when it was already zero
                // before this bite.
                if (cookiesLeft == 0)
                {
                    BakeryGame.ShowRoundOver();
                }
            }

            animator.SetSequence("Default", 0f, true, FateLoopType.Once, -1);
        }

        // Every completed sequence restarts the idle wait at a random 3–5 s.
        idleTimer = Random.Range(3f, 5f);
    }

    private void AnimationTrigger(FateAnimator callAnimator, FateSequenceData sequence, FateTriggerData trigger)
    {
        if (trigger.name == "Chomp")
        {
            cookieToEat.gameObject.SetActive(false);
            // Clearing the cookie makes the next Update treat it as far away, which closes the
            // feed logic's sound and tease state.
            cookieToEat = null;
        }
    }

    static int correctIndex;
    public static void CorrectAnimation()
    {
        // Alternates calls: 0 plays Nod, 1 plays Dance, then it wraps back to 0.
        if (correctIndex == 0)
        {
            Nod();
        }
        else
        {
            Dance();
        }

        //alternate

        if (correctIndex < 1)
        {
            correctIndex++;
        }
        else
        {
            correctIndex = 0;
        }
    }

    public static void Nod()
    {
        instance.animator.Play("Nod");
        SoundManager.instance.PlaySound("char_noodle_Game_nod", "SFX", "Noodle", true, true, 0f, 1f, 1f, true);
    }

    public static void Dance()
    {
        instance.animator.Play("Dance");
        SoundManager.instance.PlaySound("char_noodle_Game_dance", "SFX", "Noodle", true, true, 0f, 1f, 1f, true);
    }

    public void SelfInvoke(string function, float delay)
    {
        // Unity's Invoke calls the named method on this component after delay seconds.
        Invoke(function, delay);
    }

    public void Blend()
    {
        instance.animator.Play("BlendDown");
        // Local z -13 brings the character forward for the blend animation.
        Utilities_ZB.SetZLocal(instance.gameObject, -13f);

        SoundManager.instance.PlaySound("sfx_mustache_mixer_01", "SFX", "Noodle", true, false, 0f, 1f, 1f, true);
        SoundManager.instance.PlaySound("sfx_noodleneck_game_splorty_splort_", "SFX", "Noodle", true, false, 1.65f, 1f, 1f, true);
        SoundManager.instance.PlaySound("screen_splat_1", "SFX", "Noodle", true, false, 4f, 1f, 1f, true);
        SoundManager.instance.PlaySound("screen_splat_2", "SFX", "Noodle", true, false, 4.25f, 1f, 1f, true);
    }

    public static void CookieTrayPosition()
    {
        // Starts at y -2200 and rises to the tray spot over 0.35 s with an overshoot ease.
        instance.transform.position = new Vector3(instance.cookieTrayPosition.x, -2200f, instance.cookieTrayPosition.z);
        instance.transform.DOMove(instance.cookieTrayPosition, 0.35f).SetEase(Ease.OutBack);
        BakeryGame.bowlObj.SetActive(false);
    }

    public static void EatCookiesPosition()
    {
        instance.transform.localPosition = instance.eatCookiesPosition + new Vector3(1200f, 0f, 0f); //move in from right
        instance.transform.localScale = new Vector3(-1f, 1f, 1f); //flip head
        // Feeding is only enabled once the slide-in completes, 0.5 s delay plus 0.5 s travel.
        instance.transform.DOLocalMove(instance.eatCookiesPosition, 0.5f).SetDelay(0.5f).OnComplete(delegate ()
        {
            Noodleneck.EnableFeed(true);
        });
    }

    static float nextSequenceTime;

    //off when no cookies
    static bool feedEnabled = false;
    public static void EnableFeed(bool enable)
    {
        feedEnabled = enable;
    }

    public static void Eat()
    {
        // FeedOpen is only started from Default or an Idle sequence, so a press during Eat, Tease
        // or Blend does nothing.
        if (instance.animator.currentSequence.name == "Default" || instance.animator.currentSequence.name.Contains("Idle")) //only respond in neutral state
        { 
            instance.animator.SetSequence("FeedOpen", 0f, true, FateLoopType.Once, -1);
        }
    }

    /// <summary>
    /// Written every Update while feeding is enabled; it holds 100 when no cookie is present.
    /// </summary>
    public static float cookieDistance;

    public static float idleTimer = 0f;
    static int idleNext = 0;

    static AudioSource currAudio;
}
