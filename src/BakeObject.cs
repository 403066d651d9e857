/*
 * Runs every draggable, pressable or swipeable baking ingredient and tool from one component, and
 * picks its behaviour by matching the GameObject's name. Touch down and up events from tk2dUIItem
 * start grabs and presses. Update then moves held objects with the pointer, handles release, and
 * drives pressing tools. FixedUpdate spends prepAmount as shakers are dragged, freeing or spawning
 * physics particles that later freeze and sink into the bowl. FateAnimator completion and trigger
 * events come into AnimationDone and AnimationTrigger, which chain sequences such as Up, Pour,
 * Loop, Down and Complete, and finally call BakeryGame.PresentNextFood. Most coordination runs
 * through shared flags (inHand, pressDown, canPress, canGrab, didDrag) and through prepObject's
 * animator, whose sequence time these methods set directly.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;

public class BakeObject : MonoBehaviour {

    /// <summary>
    /// Set by EnablePhysics. Update counts freezeDelay down only while this is true, and
    /// SliceButter uses it to decide which pieces to unparent.
    /// </summary>
    public bool physicsOn { get; private set; }

    /// <summary>
    /// Fetched in Awake. It supplies the start, onscreen and offscreen positions and the start
    /// rotation that ReturnToStart, Show, Hide and the hide tweens move to.
    /// </summary>
    [HideInInspector]
    public PositionAssistant posAssist;
    public string prepObjectName;//Name of prefab of object that this object interacts with.
    /// <summary>
    /// Instantiated in Awake from prepObjectName. Flour, Sugar and Oil drive this object's animator
    /// directly: scoop progress, rewind and fill level are all written into its sequence time.
    /// </summary>
    [HideInInspector]
    public BakeObject prepObject;//The object that this object sets active/shows before using it.
    /// <summary>
    /// Count of uses left: particles to shake out, flour scoops, or eggs still to crack for a bowl.
    /// Each completion check compares against exactly 0 right after a decrement.
    /// </summary>
    public float prepAmount;
    public bool canGrab;
    public bool followDragDirection;
    /// <summary>
    /// Set when a Flour press is released. While it is true, Update copies the tweened
    /// animReverseTime into the scoop's sequence time so the animation rewinds, and it re-enables
    /// pressing once that time reaches 0.
    /// </summary>
    public bool animReverse;
    private float animReverseTime;
    public GameObject wipeObject;
    /// <summary>
    /// Toggled as a group by EnablePourMasks. Null entries are skipped.
    /// </summary>
    public PourMask[] pourMask;
    
    [HideInInspector]
    public bool inHand;
    [HideInInspector]
    public bool pressDown;
    public bool canPress;

    public bool advancedPhysics;

    /// <summary>
    /// Offset of the object from the pointer at grab time. Adding it back each frame keeps the grab
    /// point under the pointer instead of snapping the pivot to it.
    /// </summary>
    private Vector2 mousePosOffset;
    /// <summary>
    /// Last pointer sample. When followDragDirection is on, it only moves halfway toward the
    /// pointer on each long step, which smooths the heading computed from it.
    /// </summary>
    private Vector2 mousePrevPos;
    /// <summary>
    /// Pointer position when the flour scoop begins. Leftward travel from here sets scoop progress.
    /// </summary>
    private Vector2 mouseStartPos;
    private Vector2 shakePos;

    /// <summary>
    /// Target z rotation for tools that face along the drag, eased toward with DORotate.
    /// </summary>
    private float dragAngle;
    /// <summary>
    /// Reused for two measurements: first the pointer's distance from mousePrevPos, then the
    /// object's step to its clamped new position. Shakers act at 10 or more, and the rolling pin at
    /// 10 for sound and above 20 for scaling.
    /// </summary>
    private float dragDistance;

    /// <summary>
    /// Set to a tiny positive value when Sugar or Oil is raised, and counted down only during their
    /// Loop sequences. While it is positive, a Loop completion keeps pouring even if pressDown has
    /// dropped.
    /// </summary>
    private float pressDelay;
    /// <summary>
    /// Seconds left before the cinnamon cloud particle system stops. Each shake resets it to 0.25,
    /// so the cloud plays only during continuous shaking.
    /// </summary>
    private float pfxDelay;

    /// <summary>
    /// Latches true once a held object has moved more than 20 units. This separates a tap (bite a
    /// cookie, pour the scoop) from a drag (return to start on release).
    /// </summary>
    private bool didDrag;
    /// <summary>
    /// Clamp bounds for dragging. A value of 0 means no bound on that side, so a bound at exactly 0
    /// cannot be expressed.
    /// </summary>
    public float constrainLeft;
    public float constrainRight;
    public float constrainTop;
    public float constrainBottom;

    /// <summary>
    /// Alternates between 0 and 1 so the coconut grater plays a different sound each time the
    /// vertical drag direction reverses.
    /// </summary>
    private int dragDir;
    /// <summary>
    /// Local z given to an object on grab so it draws in front while held.
    /// </summary>
    public float grabLayer = -15;
    /// <summary>
    /// Awake forces this to false. Release is then handled in Update's mouse-up block, and
    /// HandleOnUpUIItem returns right after its tap checks.
    /// </summary>
    public bool dragStrict = true;

    [HideInInspector]
    public float fillAmount;
    [HideInInspector]
    public float fillMax;

    tk2dUIItem uiItem;
    PolygonCollider2D polygonCollider;
    private bool inBoardZone;

    private bool isPlaced;
    /// <summary>
    /// Once set by a hide method, Hover returns at once, so the bob loop ends and does not restart.
    /// </summary>
    private bool hiding;

    [HideInInspector]
    public FateAnimator animator;
    /// <summary>
    /// Most recent move tween from ReturnToStart. On dough objects it holds the rolling pin's scale
    /// tween, which is killed before a new one starts so the two do not fight.
    /// </summary>
    private Tweener tweener;
    /// <summary>
    /// The hover bob sequence. Grabbing and the hide methods kill it.
    /// </summary>
    private Sequence tweenSequence;

    /// <summary>
    /// Hovering objects bob around hoverPos. On return they tween only x and restart the bob,
    /// rather than moving fully home.
    /// </summary>
    public bool hover;
    [HideInInspector]
    public Vector3 hoverPos;
    [HideInInspector]
    public bool inBowl;

    /// <summary>
    /// Seconds a released particle keeps real physics before Update freezes it. Drop, spawn and
    /// slice all set 3.
    /// </summary>
    private float freezeDelay;
    /// <summary>
    /// Children whose names contain "SpawnPoint", gathered in hierarchy order. Cinnamon uses
    /// indices 0 to 4 for particles and index 2 for its cloud, so it needs at least five.
    /// </summary>
    private List<GameObject> spawnPoint;
    private int spawnIndex;
    private GameObject pfxObject;
    private int bitesTaken;
    /// <summary>
    /// The looping sound currently owned by this object. It is faded out when fadeDelay lapses, in
    /// ReturnToStart, and when filling stops.
    /// </summary>
    private AudioSource currAudio;
    /// <summary>
    /// Every shake, scrape or roll step resets this to 0.25 seconds. When it runs out, Update fades
    /// currAudio, so loops sound only while motion continues.
    /// </summary>
    private float fadeDelay;
    private bool soundPlayed;
    private Vector2 mousePos;
    /// <summary>
    /// Counted in FixedUpdate steps. After each particle, two steps are skipped, so a shaker
    /// releases at most one particle every third physics step.
    /// </summary>
    private int shakeDelay;

    /// <summary>
    /// When true, a grab overwrites startLocalPosition with the current world position, so a
    /// released object returns to where it was picked up.
    /// </summary>
    public bool startReturn = true;

    public void ResetSelf()
    {
        if (posAssist != null)
            posAssist.SetStart();
    }

    /// <summary>
    /// Runs before OnEnable, so animator is already set when OnEnable subscribes to its events. It
    /// also forces dragStrict off and collects spawn points.
    /// </summary>
    void Awake()
    {
        posAssist = GetComponent<PositionAssistant>();
        animator = GetComponent<FateAnimator>();

        dragStrict = false;

        spawnPoint = new List<GameObject>();
        foreach( Transform child in transform)
        {
            if (child.name.Contains("SpawnPoint"))
                spawnPoint.Add(child.gameObject);
        }

        // Renaming strips the "(Clone)" suffix that Instantiate adds, so name-based switches such
        // as the "FlourScoop" case in AnimationDone match the spawned object.
        if (prepObjectName != null && prepObjectName != string.Empty)
        {
            prepObject = (Instantiate(BakeryGame.instance.prefabs.Find(prepObjectName)) as GameObject).GetComponent<BakeObject>();
            prepObject.name = prepObjectName;
        }
    }

    /// <summary>
    /// Paired with OnDisable, so toggling the object never leaves duplicate subscriptions to touch
    /// or animation events.
    /// </summary>
    void OnEnable()
    {
        uiItem = GetComponent<tk2dUIItem>();

        //Touch up/down events
        if (uiItem != null)
        {
            uiItem.OnDownUIItem += HandleOnDownUIItem;
            uiItem.OnUpUIItem += HandleOnUpUIItem;
        }
        
        //Animation events
        if (animator != null)
        {
            animator.AnimationCompleted += AnimationDone;
            animator.AnimationEventTriggered += AnimationTrigger;
        }
    }

    void OnDisable()
    {
        if (uiItem != null)
        {
            uiItem.OnDownUIItem -= HandleOnDownUIItem;
            uiItem.OnUpUIItem -= HandleOnUpUIItem;
        }
        
        //Animation events
        if (animator != null)
        {
            animator.AnimationCompleted -= AnimationDone;
            animator.AnimationEventTriggered -= AnimationTrigger;
        }
    }

    void Start () 
    {
        polygonCollider = GetComponent<PolygonCollider2D>();

        // The cinnamon cloud starts at spawn point 2 as a child, so it travels with the shaker
        // until the first shake detaches it.
        if (name == "Cinnamon")
        {
            pfxObject = Instantiate(BakeryGame.instance.prefabs.Find("CinnamonCloud")) as GameObject;
            pfxObject.transform.position = spawnPoint[2].transform.position;
            pfxObject.transform.SetParent(transform);
        }

        ResetSelf();
    }

    //When the player clicks on movable object, it pinpoints the mouse click and tags it to the mouse cursor
    void GrabWithMouse()
    {
        // Example: object at (100, 50) with the pointer at (90, 40) gives an offset of (10, 10).
        // If the pointer moves to (200, 40), AlignToMouse places the object at (210, 50).
        Vector3 currPos = transform.localPosition;
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        
        mousePosOffset = new Vector2(currPos.x - mousePos.x, currPos.y - mousePos.y);
        mousePrevPos = mousePos;

        //This facilitates the orientation of the spoon while dragging. Depending on the object, this value may be different
        dragAngle = transform.eulerAngles.z;
        inHand = true;
        didDrag = false;
        Utilities_ZB.SetZLocal(gameObject, grabLayer);

        if(name.Contains("Cookie"))
        {
            // Integer Random.Range excludes its upper bound, so this picks sound 1, 2 or 3.
            SoundManager.instance.PlaySound("pickup_cookie_" + Random.Range(1,4), "SFX", "Noodle");
        }

    }

    /// <summary>
    /// Pre-creates prepAmount particles as children at the "SpawnPoint" child's local position,
    /// with random spin, kinematic bodies and disabled child colliders, so they ride hidden inside
    /// the shaker. DropParticle later finds them by name and frees them one at a time.
    /// </summary>
    public void PrespawnParticles(string prefabName)
    {
        for (int i = 0; i < prepAmount; i++)
        {
            GameObject obj = Instantiate(BakeryGame.instance.prefabs.Find(prefabName)) as GameObject;
                            
            obj.transform.parent = transform;
            obj.transform.localPosition = transform.FindChild("SpawnPoint").localPosition;
            obj.transform.Rotate(0, 0, Random.Range(0, 360));
            obj.name = prefabName;

            float burstStrength = 30000.0f;
            obj.rigidbody2D.AddForce(new Vector2(Random.Range(-burstStrength, 0.0f), Random.Range(0, 10000)));
            obj.rigidbody2D.isKinematic = true;
            obj.transform.GetChild(0).collider2D.enabled = false;
        }
    }

    /// <summary>
    /// With enabled true, the body becomes dynamic and the collider solid; with false, the body is
    /// kinematic and the collider a trigger. The collider is the object's own or, failing that, its
    /// first child's. setGravity also switches gravityScale between 1 and 0.
    /// </summary>
    public void EnablePhysics(bool enabled = true, bool setGravity = false)
    {
        Collider2D coll = gameObject.collider2D;

        if (coll == null)
            coll = gameObject.transform.GetChild(0).collider2D;

        gameObject.rigidbody2D.isKinematic = !enabled;
        
        if (setGravity)
            gameObject.rigidbody2D.gravityScale = enabled ? 1 : 0;

        if (coll != null)
            coll.isTrigger = !enabled;

        physicsOn = enabled;

        //This is specifically for egg shells, to prevent the shells from bouncing around in contact with the bowl
        if (enabled)
        {
            inHand = false;
            CircleCollider2D coll2 = GetComponent<CircleCollider2D>();
            if(coll2) { coll2.enabled = false; }
        }
    }

    /// <summary>
    /// Releases one pre-spawned child particle into the world with zeroed velocity, then lets it
    /// fall for freezeDelay seconds. It returns before any lookup once prepAmount is spent.
    /// </summary>
    public void DropParticle(string childName, Vector3 spawnPoint = new Vector3())
    {
        if (prepAmount <= 0) { return; }

        GameObject obj = transform.FindChild(childName).gameObject;
        BakeObject baker = obj.GetComponent<BakeObject>();

        obj.rigidbody2D.isKinematic = false;
        obj.transform.GetChild(0).collider2D.enabled = true;
        obj.transform.parent = null;

        // A zero vector means keep the particle's current position, so the world origin cannot be
        // requested as a spawn point.
        if (spawnPoint != Vector3.zero){ obj.transform.position = spawnPoint; }

        obj.rigidbody2D.velocity = Vector3.zero;
        obj.rigidbody2D.angularVelocity = 0;

        baker.EnablePhysics(true);
        baker.freezeDelay = 3;
    }

    /// <summary>
    /// Works like DropParticle, but creates a fresh particle from the prefab instead of freeing a
    /// pre-spawned child.
    /// </summary>
    public void SpawnParticle(string partName, Vector3 spawnPoint = new Vector3())
    {

        if (prepAmount <= 0) { return; }

        GameObject obj = Instantiate(BakeryGame.instance.prefabs.Find(partName)) as GameObject;
        BakeObject baker = obj.GetComponent<BakeObject>();

        obj.rigidbody2D.isKinematic = false;
        obj.transform.GetChild(0).collider2D.enabled = true;
        obj.transform.parent = null;

        if (spawnPoint != Vector3.zero) { obj.transform.position = spawnPoint; }

        obj.rigidbody2D.velocity = Vector3.zero;
        obj.rigidbody2D.angularVelocity = 0;

        baker.EnablePhysics(true);
        baker.freezeDelay = 3;

        // From() makes the tween run from zero scale up to the prefab's scale over 0.5 seconds, so
        // cinnamon specks appear to grow.
        if (partName == "CinnamonParticle")
            obj.transform.DOScale(Vector3.zero, 0.5f).From();
    }

    void AlignToMouse()
    {
        //Continues to move with the mouse after it's selected...
        if (inHand)
        {
            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            dragDistance = Vector2.Distance(mousePrevPos, mousePos);

            // Following starts only after the pointer has moved more than 20 units from the grab
            // sample. After that, didDrag keeps the object following every frame.
            if (dragDistance > 20 ||  didDrag)
            {
                if (mousePos != mousePrevPos)
                {
                    Vector3 newPos = new Vector3(mousePos.x + mousePosOffset.x, mousePos.y + mousePosOffset.y, transform.localPosition.z);
                    didDrag = true;

                    if (constrainTop != 0 && newPos.y > constrainTop) { newPos.y = constrainTop; }
                    if (constrainBottom != 0 && newPos.y < constrainBottom) { newPos.y = constrainBottom; }

                    if (constrainLeft != 0 && newPos.x < constrainLeft) { newPos.x = constrainLeft; }
                    if (constrainRight != 0 && newPos.x > constrainRight) { newPos.x = constrainRight; }

                    dragDistance = Vector2.Distance(transform.localPosition, newPos);

                    // MovePosition moves the rigidbody through physics, so it collides on the way.
                    // The other branch simply sets the transform.
                    if(advancedPhysics)
                        transform.rigidbody2D.MovePosition(newPos);
                    else 
                        transform.localPosition = newPos;

                    if (followDragDirection)
                    {
                        float threshold = 90;

                        if (dragDistance > 20)
                        {
                            //First, get the mouse angle from the last position to the current
                            float oldAngle = dragAngle;
                            mousePrevPos = Vector2.Lerp(mousePrevPos, mousePos, 0.5f);
                            // The new heading is taken from the smoothed previous sample to the
                            // current pointer, offset by -90 degrees.
                            dragAngle = Utilities_ZB.AngleFromPoints(mousePrevPos, mousePos, -90f);

                            //Then check if the angle of current is within a certain threshold of the old angle
                            float difference = dragAngle - oldAngle;
                            // Wraps the change into the range -180 to 180. Example: old angle 350
                            // and new angle 20 give -330, which becomes 30, well within the
                            // 90-degree threshold, so no flip.
                            if (difference > 180) { difference -= 360; }
                            if (difference < -180) { difference += 360; }

                            // A turn of more than 90 degrees flips the heading by 180, so the tool
                            // reverses its facing rather than spinning all the way round. The
                            // lines after this wrap the angle back into 0 to 360.
                            if (difference > threshold) { dragAngle += 180; }
                            if (difference < -threshold) { dragAngle += 180; }

                            if (dragAngle > 360) { dragAngle -= 360; }
                            if (dragAngle < 0)  { dragAngle += 360; }
                        }
                    }
                    else
                        mousePrevPos = mousePos;
                }
            }

            if (followDragDirection)
            {
                if (transform.eulerAngles.z != dragAngle)
                {
                    // Starts a fresh 0.25-second rotate tween on any frame when the angle differs,
                    // easing the tool toward dragAngle.
                    transform.DORotate(new Vector3(0, 0, dragAngle), 0.25f);
                }
            }
        }
    }

    void FixedUpdate()
    {
        //If in hand, check for collision with bowl. On collision, do pfx animation and deduct amount.
        if (!inHand) { return; }
        // Skips physics steps after each particle to pace the shaking.
        if (shakeDelay > 0) { shakeDelay--; return; }

        if (name == "ChocolateChips" && dragDistance >= 10)
        {

            // If the loop is still playing, this cancels any pending fade and restores full
            // volume; otherwise it starts the loop. The spatula and rolling pin use the same
            // pattern.
            if (SoundManager.instance.isPlayingSound("sfx_shake_chocolates_01", "SFX", "Noodle") && currAudio != null)
            {
                DOTween.Kill("FadeAudio");
                currAudio.volume = 1;
            }
            else
                currAudio = SoundManager.instance.PlaySound("sfx_shake_chocolates_01", "SFX", "Noodle", true, false);

            fadeDelay = 0.25f;
            DropParticle("Chip");
            shakeDelay = 2;
            prepAmount--;
            // When the last chip is shaken out, the bag returns, stops accepting grabs and grants
            // the chalkboard reward. ReturnToStart then attaches the hide callback.
            if (prepAmount == 0)
            {
                ReturnToStart();
                canGrab = false;
                BakeryGame.ChalkboardReward();
            }
        }


        if (name == "Cinnamon" && dragDistance >= 10)
        {
            if (SoundManager.instance.isPlayingSound("cinnamon-shaking-02", "SFX", "Noodle") && currAudio != null)
            {
                DOTween.Kill("FadeAudio");
                currAudio.volume = 1;
            }
            else
                currAudio = SoundManager.instance.PlaySound("cinnamon-shaking-02", "SFX", "Noodle", true, false);

            fadeDelay = 0.25f;
            SpawnParticle("CinnamonParticle", spawnPoint[spawnIndex].transform.position);
            // Cycles through spawn points 0 to 4 so successive specks fall from different holes.
            spawnIndex = (spawnIndex += 1) % 5;
            // Detaches the cloud so it stays where it is instead of following the shaker, and
            // restarts it if it had stopped.
            pfxObject.transform.SetParent(null);
            if (!pfxObject.particleSystem.isPlaying)
                pfxObject.particleSystem.Play();
            pfxDelay = 0.25f;
            shakeDelay = 2;
            prepAmount--;
            if (prepAmount == 0)
            {
                ReturnToStart();
                canGrab = false;
            }
        }

        if (dragDistance >= 10 && name == "CoconutGrater")
        {
            DropParticle("Flake");
            shakeDelay = 2;
            prepAmount--;
            if (prepAmount == 0)
            {
                ReturnToStart();
                canGrab = false;
            }

            //Get direction of drag
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // mousePrevPos was updated by AlignToMouse. Moving up while dragDir is 1 plays the
            // first sound and sets 0; moving down while it is 0 plays the second and sets 1, so
            // sounds alternate with strokes.
            if (mousePos.y > mousePrevPos.y && dragDir == 1)
            {
                SoundManager.instance.PlaySound("coconut_01", "SFX", "Noodle");
                dragDir = 0;
            }
            else if (mousePos.y < mousePrevPos.y && dragDir == 0)
            {
                SoundManager.instance.PlaySound("coconut_02", "SFX", "Noodle");
                dragDir = 1;
            }
        }


    }
    
    //When the object has been dragged for an arbitrary amount of time, lerp it back to its original position.
    void ReturnToStart()
    {
        // Fades the loop, restores the start rotation and ends the hold before choosing a return
        // path.
        Utilities_ZB.FadeAudio(currAudio, 0.25f, 0);

        transform.DORotate(posAssist.startRotation.eulerAngles, 0.25f);
        inHand = false;

        if (hover)
        {
            // Hovering objects tween only x and restart the bob with a quick 0.25-second first
            // rise. A hovering shaker with prepAmount at 0 gets its hide method as the tween's
            // completion.
            tweener = transform.DOMoveX(posAssist.startLocalPosition.x, 0.25f);
            Hover(0.25f);

            if (name == "ChocolateChips" && prepAmount == 0){ tweener.OnComplete(HideChocolateChips); }
            if (name == "CoconutGrater" && prepAmount == 0) {  tweener.OnComplete(HideCoconut);  }
            if (name == "Cinnamon" && prepAmount == 0){ tweener.OnComplete(HideCinnamon); }
        }
        else
        {
            tweener = transform.DOMove(posAssist.startLocalPosition, 0.25f).OnComplete(ReturnToStart_Done);
            
        }

        // Cookies are withdrawn from the eating target and locked until the return tween finishes.
        // ReturnToStart_Done then re-enables pressing, and re-enables grabbing only if no bite was
        // taken.
        if (name.Contains("Cookie"))
        {
            Noodleneck.cookieToEat = null;
            canPress = false;
            canGrab = false;
        }

        if(name == "Spatula")
            DoughPixels.checkCurrent = true;
    }

    /// <summary>
    /// Completion callback for the non-hover return tween.
    /// </summary>
    void ReturnToStart_Done()
    {
        if (name.Contains("Cookie"))
        {
            canPress = true;
            if (bitesTaken == 0) { canGrab = true; }
        }
    }

    /// <summary>
    /// Each tap reveals the next hidden child under "Bites", spawns dough-coloured crumbs and a
    /// crumb cloud, and adds 0.01 to completion. With bitesTaken at 0 and 1, a bite mark is
    /// revealed; at 2, the cookie is deactivated and cookiesLeft drops, ending the round at 0.
    /// </summary>
    void BiteCookie()
    {
        GameObject bites = transform.FindChild("Bites").gameObject;
        GameObject spr = Instantiate(BakeryGame.instance.prefabs.Find("StaticCrumbs")) as GameObject;
        GameObject cloud = Instantiate(BakeryGame.instance.prefabs.Find("CrumbsPFX")) as GameObject;
        Utilities_ZB.SetZLocal(gameObject, -4);

        if (bites == null) { return; }

        canGrab = false;
        
        //Spawn the crumbs...
        cloud.transform.parent = null;
        cloud.GetComponent<ParticleSystem>().Play();
        cloud.GetComponent<ParticleSystem>().startColor = Dough.doughColor;

        spr.transform.position = gameObject.transform.position;
        spr.transform.parent = gameObject.transform.parent;
        spr.transform.Rotate(0, 0, Random.Range(0, 360));
        Utilities_ZB.SetZLocal(spr, -6);
        spr.GetComponent<tk2dSprite>().color = Dough.doughColor;


        Noodleneck.cookieToEat = null;
        BakeryGame.instance.AddStatusComplete(0.01f);

        // Integer range 1 to 4 gives one of sounds 1, 2, 3 or 4.
        SoundManager.instance.PlaySound("chomp-0" + Random.Range(1, 5), "SFX", "Noodle");

        //Hide the cookie...
        if (bitesTaken == 2)
        {
            gameObject.SetActive(false);
            cloud.transform.position = spr.transform.position;

            Noodleneck.cookiesLeft--;
            if (Noodleneck.cookiesLeft == 0)
            {
                BakeryGame.ShowRoundOver();
            }
            return;
        }

        foreach (Transform bite in bites.transform)
        {
            if (!bite.gameObject.renderer.enabled)
            {
                bite.gameObject.renderer.enabled = true;
                cloud.transform.position = bite.transform.position;
                bitesTaken += 1;
                break;
            }
        }
    }

    void PlayFlourSoundReturn()
    {
        SoundManager.instance.PlaySound("sfx_noodle_game_flour_putdown_02", "SFX", "Noodle");
    }

    /// <summary>
    /// Order matters each frame: audio fade timer, then held or loose movement, cloud timer,
    /// release handling, pressing tools, flour rewind, press start, and finally the fill loops.
    /// </summary>
    void Update()
    {

        if (fadeDelay > 0)
        {
            fadeDelay -= Time.deltaTime;
            if (fadeDelay <= 0)
            {
                Utilities_ZB.FadeAudio(currAudio, 0.25f, 0, delay:true);
            }
        }

        if (inHand)
        {
            AlignToMouse();
            if (name.Contains("Cookie") && bitesTaken == 0)
            {
                // An uneaten held cookie is offered to Noodleneck on every frame while it is held.
                Noodleneck.cookieToEat = this;
                Noodleneck.Eat();

            }
        }
        else
        {
            //Object is physics-off but blenderized...
            if (physicsOn && freezeDelay > 0)
            {
                freezeDelay -= 1* Time.deltaTime;
                if (freezeDelay <= 0)
                {
                    EnablePhysics(false);
                    inBowl = true;
                }
            }
            else if (inBowl)
            {
                //check for bowls' bounds
                transform.position += Vector3.down * Time.deltaTime * 50;
                if (transform.position.y < BakeryGame.bowlMask.transform.position.y)
                {
                    Destroy(gameObject);
                }
            }
        }

        if(pfxDelay > 0)
        {
            pfxDelay -= Time.deltaTime;
            
            if(pfxDelay <= 0)
            {
                if (pfxObject.particleSystem.isPlaying)
                    pfxObject.particleSystem.Stop();
            }
        }
        
        //Globalize nonspecific object behaviors in here, so we don't have to use the EventTrigger method and add it to the object
        if (!dragStrict && Input.GetMouseButtonUp(0))
        {
            if (pressDown && name == "Flour" && canPress)
            {
                canPress = false;
                animReverse = true;
                animReverseTime = prepObject.animator.currentSequenceTime;
                // Rewinds the scoop linearly over a quarter of its current time. Example: released
                // at 0.8, it returns to 0 in 0.2 seconds, then plays the put-down sound.
                DOTween.To(() => animReverseTime, x => animReverseTime = x, 0, animReverseTime / 4).SetEase(Ease.Linear).SetId("FlourScoop").OnComplete(PlayFlourSoundReturn);
                soundPlayed = false;
            }

            if (inHand)
            {
                // Only dragged or hovering objects return on release, so a plain tap leaves the
                // object in place.
                if (didDrag || hover)
                {
                    ReturnToStart();
                }
            }

            inHand = false;
            pressDown = false;

        } //end on mouse button up

        if (pressDown)
        {

            if (name == "Spatula" && dragDistance > 10)
            {
                if (SoundManager.instance.isPlayingSound("scrape_pan_loop", "SFX", "Noodle") && currAudio != null)
                {
                    DOTween.Kill("FadeAudio");
                    currAudio.volume = 1;
                }
                else
                    currAudio = SoundManager.instance.PlaySound("scrape_pan_loop", "SFX", "Noodle", false, true);
                fadeDelay = 0.25f;
            }

            if (name == "Flour" && canPress)
            {
                mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Scoop progress equals leftward pointer travel divided by 600, clamped to 0..1.
                // Example: start x 500 and pointer x 200 give 300 / 600 = 0.5. Any active rewind
                // tween is killed so it cannot override this.
                float seqTime = Mathf.Clamp01((mouseStartPos.x - mousePos.x) / (600));
                DOTween.Kill("FlourScoop");
                prepObject.animator.SetSequencePercent(seqTime);

                if (!soundPlayed) SoundManager.instance.PlaySound("sfx_noodle_game_flour_pickup_01", "SFX", "Noodle");
                soundPlayed = true;

                // A full 600-unit stroke dumps the flour, ends the press and spends one scoop.
                // AnimationDone then runs Dump, Return and, when none remain, Complete.
                if (seqTime >= 1.0f)
                {
                    prepObject.animator.Play("Dump");
                    Utilities_ZB.SetZ(prepObject.gameObject, -2);

                    pressDown = false;
                    canPress = false;

                    SoundManager.instance.PlaySound("flour scoop drop", "SFX", "Noodle", true, false, 0.5f);
                    prepAmount--;
                    if (prepAmount == 0)
                    {
                        BakeryGame.ChalkboardReward();
                    }

                }
            }
        }

        if (animReverse)
        {
            prepObject.animator.currentSequenceTime = animReverseTime;
            if (animReverseTime <= 0)
            {
                animReverse = false;
                canPress = true;
            }
        }

        // Starts a press: Flour switches the scoop from Enter to Scoop at time 0 and records the
        // start position, while Sugar and Oil play their Up animation and lock further presses.
        if (pressDown && canPress)
        {
            if(name == "Flour" && prepObject.animator.currentSequence.name == "Enter")
            {
                prepObject.animator.SetSequence("Scoop", 0, true, FateLoopType.Once);
                mouseStartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            //Check which object is tracking this script, stepping forward.
            if (this.name == "Sugar")
            {
                animator.Play("SugarUp"); canPress = false;
                pressDelay = 0.001f;
                SoundManager.instance.PlaySound("sugar bag up", "SFX", "Noodle");
            }
            if (this.name == "Oil")
            {
                animator.Play("OilUp"); canPress = false;
                pressDelay = 0.001f;
                SoundManager.instance.PlaySound("oil pitcher up", "SFX", "Noodle");
            }
        }


        if (prepObject != null && prepObject.animator != null)
        {
            if (animator.currentSequence.name == "SugarLoop")
            {

                if (prepObject.animator.currentSequence.name == "SugarFill")
                {
                    // Sugar fills at 0.5 per second, so a fillMax of 1 takes 2 seconds of pouring.
                    // Oil fills at 0.2 per second, so a fillMax of 0.5 takes 2.5 seconds. At the
                    // cap, the level is clamped, pouring stops and the reward is given.
                    fillAmount += 0.5f * Time.deltaTime;
                    if (fillAmount >= fillMax)
                    {
                        fillAmount = fillMax;
                        StopFilling();
                        BakeryGame.ChalkboardReward();
                    }
                    prepObject.animator.currentSequenceTime = fillAmount;
                }

                if (pressDelay > 0.0f)
                {
                    pressDelay -= Time.deltaTime;
                }
            }

            if (animator.currentSequence.name == "OilLoop")
            {

                if (prepObject.animator.currentSequence.name == "OilFill")
                {
                    fillAmount += 0.2f * Time.deltaTime;
                    if (fillAmount >= fillMax)
                    {
                        fillAmount = fillMax;
                        StopFilling();
                        BakeryGame.ChalkboardReward();
                    }
                    prepObject.animator.currentSequenceTime = fillAmount;
                }

                if (pressDelay > 0.0f)
                {
                    pressDelay -= Time.deltaTime;
                }
            }
        }

    }//end update

    /// <summary>
    /// Every touch down sets pressDown. Only grabbable objects are picked up, and grabbing also
    /// stops the hover bob.
    /// </summary>
    void HandleOnDownUIItem(tk2dUIItem item)
    {
        pressDown = true;

        if (canGrab)
        {
            if (startReturn)
                posAssist.startLocalPosition = transform.position;

            GrabWithMouse();
            
            //Kill the hover
            if (hover)
            {
                tweenSequence.Kill();
            }

        }

        if (name.Contains("Egg"))
        {
             // Each tap advances the egg one crack stage: Default to Crack1, Crack1 to Crack2,
             // Crack2 to Crack3. Taps during any other sequence do nothing.
             switch (animator.currentSequence.name)
             {
                 case "Default":
                     animator.Play("Crack1");
                     CrackEgg();
                     break;

                 case "Crack1":
                     animator.Play("Crack2");
                     CrackEgg();
                     break;

                 case "Crack2":
                     SoundManager.instance.PlaySound("sfx_spin_eggs_01", "SFX", "Noodle", true, false, 0.5f);
                     SoundManager.instance.PlaySound("sfx_crack_eggs_01", "SFX", "Noodle", true, false, 1);
                     animator.Play("Crack3");


                     CrackEgg();

                     BakeObject bowl = transform.parent.GetComponent<BakeObject>();
                     // The third crack counts the egg off the parent bowl's prepAmount. The bowl's
                     // last egg grants the reward.
                     if (--bowl.prepAmount == 0)
                     {
                         BakeryGame.ChalkboardReward();
                     }


                     break;
             }
        }

        if(wipeObject != null)
        {
            DoughWipe.StartWipe();
        }
    }


    void HandleOnUpUIItem(tk2dUIItem item)
    {
        if (name == "FlourScoop" && !didDrag)
        {
            // A tap pours the scoop only while it sits no more than 10 units right of its start x,
            // and its collider is disabled so the pour runs once.
            if (gameObject.transform.position.x <= posAssist.startLocalPosition.x + 10)
            {
                animator.Play("Pour"); gameObject.collider2D.enabled = false;
            }
        }

        // Bites are taken only on taps, not drags, and only while the cookie is pressable and not
        // held.
        if (name.Contains("Cookie") && !didDrag && canPress && !inHand)
        {
            BiteCookie();
        }

        if (!dragStrict)
            return;

        if(inHand)
        {
            if (didDrag){
                ReturnToStart();
            }
        }

        inHand = false;
        pressDown = false;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
    }

    /// <summary>
    /// The sensor disables the dough trigger it touched, so the splatter plays only once.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        //First interaction
        if(name == "DoughSensor" && collider.name == "DoughTrigger")
        {
            collider.gameObject.SetActive(false);
            if (DoughWipe.splatterPfx != null)
                DoughWipe.splatterPfx.Play(); //Splatter the dough!
        }

        //Object is particleObject on BowlMask...
        if (!inHand && collider.name == "BowlMask")
        {
            EnablePhysics(false);
            inBowl = true;
        }

    }

    void OnTriggerStay2D(Collider2D collider)
    {
        float threshold = 1f;
        float scaleCoin = 10000;

        //Check if the name is correct (the rolling pin or the object that triggered the collider...)
        //Increase scale every time the rolling pin is moving and hovering over the dough.
        if (name == "RollingPin" && collider.name.Contains("Dough"))
        {
            if (dragDistance > 10)
            {
                fadeDelay = 0.25f;
            }

            // Each qualifying frame grows the dough by dragDistance / 10000, capped at 1. Example:
            // scale 0.6 with a step of 40 becomes 0.604. Completion rises by 0.0003 only while
            // below the cap.
            if (mousePos != mousePrevPos)
            {
                if (dragDistance > 20)
                {
                BakeObject bakeScale = collider.gameObject.GetComponent<BakeObject>();
                if (bakeScale != null)
                {
                    float fraction = bakeScale.transform.localScale.x + dragDistance / scaleCoin;
                    
                    if (fraction > threshold)
                    {
                        fraction = threshold;
                    }
                    else
                    {
                        BakeryGame.instance.AddStatusComplete(0.0003f);
                    }

                    if (bakeScale.tweener != null) { bakeScale.tweener.Kill(); }
                    bakeScale.tweener = bakeScale.transform.DOScale(new Vector3(fraction, fraction, 1), 0.25f);


                    if (SoundManager.instance.isPlayingSound("rolling_pin_loop", "SFX", "Noodle") && currAudio != null)
                    {
                        DOTween.Kill("FadeAudio");
                        currAudio.volume = 1;
                    }
                    else
                        currAudio = SoundManager.instance.PlaySound("rolling_pin_loop", "SFX", "Noodle", false, true);

                    // When the whole dough is rolled out, the rolling pin is hidden.
                    if (BakeryGame.DoughPercentRolled() == 1){ BakeryGame.HideRollingPin(); }
                }
                }
            }
        }
    }

    /// <summary>
    /// Gives each child piece physics, gravity 3, a 3-second freeze delay and a torque whose sign
    /// depends on the piece's name, counting each torqued piece in fillAmount. Processing stops at
    /// Butter_Third1, so later children wait for another swipe.
    /// </summary>
    public void SliceButter()
    {
        float force = 2000000;

        //Butter1 and Butter2 will tumble and get smaller. Before knocking them out of the scene...
        foreach (Transform butterPiece in transform)
        {
            BakeObject pieceBaker = butterPiece.gameObject.GetComponent<BakeObject>();

            print(pieceBaker.name);
            if (pieceBaker != null)
            {
                pieceBaker.EnablePhysics(true);
                pieceBaker.freezeDelay = 3;
                pieceBaker.rigidbody2D.gravityScale = 3;
            }

            //The rigidBody lets us add a torque, which is basically continuous constant force that builds up when applied... and won't let us take it off.
            if(pieceBaker.name == "Butter_Third1")
            {
                pieceBaker.rigidbody2D.AddTorque(force);
                fillAmount += 1;
                break;
            }

            if(pieceBaker.name == "Butter_Half1" || pieceBaker.name == "Butter_Third2")
            {
                pieceBaker.rigidbody2D.AddTorque(-force);
                fillAmount += 1;
            }

            if (pieceBaker.name == "Butter_Half2" || pieceBaker.name == "Butter_Third3")
            {
                pieceBaker.rigidbody2D.AddTorque(force);
                fillAmount += 1;
            }

        }

        //We unparent all active pieces here, because we unparent from the end (can't unparent index 0 on loop)
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            BakeObject pieceBaker = transform.GetChild(i).gameObject.GetComponent<BakeObject>();
            if (pieceBaker.physicsOn)
            {
                pieceBaker.transform.parent = null;
            }
        }

        SoundManager.instance.PlaySound("sfx_slice_01", "SFX", "All");
    }

    /// <summary>
    /// Re-enables the collider and tweens to the onscreen position and start rotation over 0.5
    /// seconds. On arrival it calls BakeryGame.HideDoughAndChipsFromRT.
    /// </summary>
    public void Show(float delay = 0)
    {
        inHand = false;

        gameObject.GetComponent<PolygonCollider2D>().enabled = true;

        transform.DORotate(posAssist.startRotation.eulerAngles, 0.5f);
        transform.DOLocalMove(posAssist.onscreenPos, 0.5f).SetDelay(delay).OnComplete(BakeryGame.HideDoughAndChipsFromRT);
    }

    /// <summary>
    /// Plays shell chips and a quick shake: right 15, then to 15 left of the original x, then back,
    /// each leg 0.07 seconds, about 0.21 seconds in total.
    /// </summary>
    public void CrackEgg()
    {
        GameObject shellPfx = transform.FindChild("ShellChips").gameObject;
        shellPfx.GetComponent<ParticleSystem>().Play();

        float tweenDelay = 0.07f;
        float moveInc = 15;

        Sequence shakeSeq = DOTween.Sequence();
        for (int i = 0; i < 1; i++)
        {
            shakeSeq.Append(transform.DOLocalMoveX(transform.localPosition.x + moveInc, tweenDelay).SetEase(Ease.InOutSine));
            shakeSeq.Append(transform.DOLocalMoveX(transform.localPosition.x - moveInc, tweenDelay).SetEase(Ease.InOutSine));
        }

        shakeSeq.Append(transform.DOLocalMoveX(transform.localPosition.x, tweenDelay).SetEase(Ease.InOutSine));

        shakeSeq.Play();

        SoundManager.instance.PlaySound("sfx_smallcrack_eggs_01", "SFX", "Noodle");
    }

    /// <summary>
    /// The egg deactivates itself first, so it is not counted. When no sibling is still active, the
    /// next food is presented.
    /// </summary>
    public void DisableEgg()
    {
        gameObject.SetActive(false);

        int count = 0;

        //Check to see if there are any active eggs left in the pan...
        foreach(Transform child in gameObject.transform.parent)
        {
            DG.Tweening.DOTween.Kill(transform);
            if (child.gameObject.activeSelf)
            {
                count++;
            }
        }

        if (count == 0)
        {
            BakeryGame.PresentNextFood();
        }
    }

    /// <summary>
    /// Mirror of Show: disables the collider so the object takes no input, then tweens offscreen.
    /// </summary>
    public void Hide()
    {
        inHand = false;

        gameObject.GetComponent<PolygonCollider2D>().enabled = false;
        
        transform.DORotate(posAssist.startRotation.eulerAngles, 0.5f);
        transform.DOLocalMove(posAssist.offscreenPos, 0.5f);
    }

    public void EnablePourMasks(bool enable)
    {
        foreach (PourMask mask in pourMask)
        {
            if (mask != null)
            {
                mask.enabled = enable;
                mask.renderer.enabled = enable;
            }
        }
    }

    /// <summary>
    /// Called when the fill cap is reached. It lowers Sugar or Oil, disables the collider so no new
    /// press can begin, and ends the press.
    /// </summary>
    public void StopFilling()
    {
        if (this.name == "Sugar") { Utilities_ZB.FadeAudio(currAudio, 0.25f, 0); animator.Play("SugarDown"); SoundManager.instance.PlaySound("sugar bag down", "SFX", "Noodle", true, false,0.25f);  }
        if (this.name == "Oil") { Utilities_ZB.FadeAudio(currAudio, 0.25f, 0); animator.Play("OilDown"); SoundManager.instance.PlaySound("oil pitcher down", "SFX", "Noodle", true, false,0.25f); }
        gameObject.GetComponent<PolygonCollider2D>().enabled = false;
        pressDown = false;
    }

    /// <summary>
    /// Kills every tween on the transform, including the hover bob, then slides the bag to x 1080
    /// with a back ease before HideComplete. Setting hiding stops Hover from restarting.
    /// </summary>
    public void HideChocolateChips()
    {
        DG.Tweening.DOTween.Kill(transform);
        tweenSequence.Kill();

        Vector3 chipPos = transform.position;
        chipPos.x = 1080;

        transform.DOMove(chipPos, 0.5f).SetEase(Ease.InBack).OnComplete(HideComplete);
        hiding = true;
    }

    /// <summary>
    /// Sends the grater offscreen, and 0.25 seconds later sends the scene object named "Coconut"
    /// after it. The coconut's own HideComplete advances to the next food.
    /// </summary>
    public void HideCoconut()
    {
        DG.Tweening.DOTween.Kill(transform);
        tweenSequence.Kill();

        transform.DOMove(posAssist.offscreenPos, 0.5f).SetEase(Ease.InBack);

        BakeObject coco = GameObject.Find("Coconut").GetComponent<BakeObject>();
        coco.transform.DOMove(coco.posAssist.offscreenPos, 0.5f).SetEase(Ease.InBack).SetDelay(0.25f).OnComplete(coco.HideComplete);

        hiding = true;
        BakeryGame.ChalkboardReward();
    }

    public void HideCinnamon()
    {
        DG.Tweening.DOTween.Kill(transform);
        tweenSequence.Kill();

        Vector3 cinPos = transform.position;
        cinPos.x = -303f;

        transform.DOMove(cinPos, 0.5f).SetEase(Ease.InBack).OnComplete(HideComplete);
        hiding = true;
        BakeryGame.ChalkboardReward();
    }

    /// <summary>
    /// Deactivates this object and its prep object, then advances the game.
    /// </summary>
    public void HideComplete()
    {
        gameObject.SetActive(false);
        if (prepObject != null) { prepObject.gameObject.SetActive(false); }

        BakeryGame.PresentNextFood();
    }



    /// <summary>
    /// Dispatches on this object's name, then on the finished sequence, so each tool advances its
    /// own state machine. The sequence names are relied on as exact strings.
    /// </summary>
    void AnimationDone(FateAnimator callAnimator, FateSequenceData sequence)
    {

        switch (this.gameObject.name)
        {
            case "Flour":
                switch (sequence.name)
                {
                    case "Enter":
                        polygonCollider.enabled = true;
                        canPress = true;
                        break;
                    // The flour bag hides itself when Complete1 finishes. FlourScoop starts that
                    // animation once no scoops remain.
                    case "Complete1":
                        animator.gameObject.SetActive(false);
                        BakeryGame.PresentNextFood();
                        break;
                }
                break;

            case "FlourScoop":
                switch (sequence.name)
                {
                    case "Dump":
                        Utilities_ZB.SetZ(gameObject, 00);
                        animator.Play("Return");
                        break;
                    case "Return":
                        // After each return, the scoop checks the flour bag's remaining count. At
                        // 0, both play Complete1; otherwise the scoop rearms at Scoop time 0 and
                        // the bag accepts presses again.
                        BakeObject flour = GameObject.Find("Flour").GetComponent<BakeObject>();
                        if (flour.prepAmount == 0)
                        {
                            animator.Play("Complete1");
                            flour.animator.Play("Complete1");
                            SoundManager.instance.PlaySound("baking chocolate slide", "SFX", "Noodle");
                        }
                        else
                        {
                            animator.SetSequence("Scoop", 0, true, FateLoopType.Once);
                            flour.polygonCollider.enabled = true;
                            flour.canPress = true;
                        }
                        break;
                }
                break;

            case "Sugar":
                switch (sequence.name)
                {
                    case "Enter":
                        polygonCollider.enabled = true;
                        canPress = true;
                        break;
                    case "SugarUp":
                        currAudio = SoundManager.instance.PlaySound("sfx_sugar_pour_01", "SFX", "Noodle", true, false);
                        animator.Play("SugarPour");
                        Utilities_ZB.SetZ(gameObject, -4);
                        break;
                    case "SugarPour":
                        // The fill sequence is started only once. C# has no case fall-through, so
                        // goto case runs the loop decision right after the pour begins.
                        if (prepObject.animator.currentSequence.name != "SugarFill")
                        {
                            prepObject.animator.SetSequence("SugarFill", 0, true, FateLoopType.Once);
                        }
                        goto case "SugarLoop";
                    case "SugarLoop":
                        // Keeps looping while the press is held or pressDelay is still positive;
                        // otherwise it fades the pour and lowers the bag.
                        if (pressDown  || pressDelay > 0)
                        {
                            animator.Play("SugarLoop");
                        }
                        else
                        {
                            Utilities_ZB.FadeAudio(currAudio, 0.25f, 0);
                            animator.Play("SugarDown");
                            SoundManager.instance.PlaySound("sugar bag down", "SFX", "Noodle", true, false, 0.25f);
                        }
                        break;
                    case "SugarDown":

                        // If the fill is not finished, pressing is re-enabled for another pour.
                        // Otherwise completion plays, and the cup gets CompleteHalf when fillMax
                        // is below 1.
                        if (fillAmount < fillMax)
                        {
                            canPress = true;
                        }
                        else
                        {
                            animator.Play("Complete1");

                            print(fillMax);
                            if (fillMax < 1)
                            { prepObject.animator.Play("CompleteHalf"); }
                            else
                            { prepObject.animator.Play("CompleteFull"); }


                            currAudio = SoundManager.instance.PlaySound("sfx_sugar_pour_01", "SFX", "Noodle", true, false, 0.5f);
                            SoundManager.instance.PlaySound("sugar bag slide", "SFX", "Noodle",  true, false, 2.0f);
                        }
                        break;

                    // Any of these completion sequences hides the object, advances the game and
                    // hides the pour holes.
                    case "CompleteFull":
                    case "CompleteHalf":
                    case "Complete1":
                    case "Complete2":
                        animator.gameObject.SetActive(false);
                        BakeryGame.PresentNextFood();

                        //Hide the pour holes
                        EnablePourMasks(false);
                        break;
                }

                break;
            case "SugarCup":
            case "OilCup":
                // Cups hide themselves and their pour masks when any sequence whose name contains
                // "Complete" finishes.
                if (sequence.name.Contains("Complete"))
                {
                    EnablePourMasks(false);
                    gameObject.SetActive(false);
                }
                    break;


            case "Oil":
                switch (sequence.name)
                {
                    case "Enter":
                        polygonCollider.enabled = true;
                        canPress = true;
                        break;
                    case "OilUp":
                        currAudio = SoundManager.instance.PlaySound("sfx_oil_pour_01", "SFX", "Noodle", true, false);
                        animator.Play("OilPour");
                        Utilities_ZB.SetZ(gameObject, -2);
                        break;
                    case "OilPour":
                        if (prepObject.animator.currentSequence.name != "OilFill")
                        {
                            prepObject.animator.SetSequence("OilFill", 0, true, FateLoopType.Once);
                        }
                        goto case "OilLoop";
                    case "OilLoop":
                        if (pressDown || pressDelay > 0)
                        {
                            animator.Play("OilLoop");
                        }
                        else
                        {
                            Utilities_ZB.FadeAudio(currAudio, 0.25f, 0);
                            animator.Play("OilDown");
                            SoundManager.instance.PlaySound("oil pitcher down", "SFX", "Noodle", true, false, 0.25f);
                        }
                        break;
                    case "OilDown":

                        if (fillAmount < fillMax)
                        {
                            canPress = true;
                        }
                        else
                        {
                            animator.Play("Complete1");
                            // The oil cup's completion depends on fillMax: Complete1 below 0.5,
                            // otherwise Complete2.
                            if (fillMax < 0.5f)
                            { prepObject.animator.Play("Complete1"); }
                            else
                            { prepObject.animator.Play("Complete2"); }
                            
                            SoundManager.instance.PlaySound ("oil Drop to bowl", "SFX", "Noodle");
                            SoundManager.instance.PlaySound("oil pitcher slide in", "SFX", "Noodle", true, false, 1.75f);
                        }
                        break;

                    case "Complete1":
                    case "Complete2":
                        animator.gameObject.SetActive(false);
                        BakeryGame.PresentNextFood();
                        EnablePourMasks(false);

                        break;
                }

                break;

            // Cocoa runs Enter, then Scoop. SwipeGesture plays Level, which leads to Complete1,
            // and Complete1 hides the cocoa and advances.
            case "Cocoa":
                if(sequence.name == "Enter")
                {
                    animator.Play("Scoop");
             
                }
                else if(sequence.name == "Level")
                {
                    animator.Play("Complete1");
                    SoundManager.instance.PlaySound("baking chocolate slide", "SFX", "Noodle");
                }
                else if (sequence.name == "Complete1")
                {
                    animator.gameObject.SetActive(false);
                    BakeryGame.PresentNextFood();
                }
                break;

            case "Egg0":
            case "Egg1":
            case "Egg2":
                switch (sequence.name)
                {
                    case "Crack3":
                        animator.Play("Open");
                        break;
                    // An opened egg slides 100 units past its offscreen x, then DisableEgg checks
                    // whether the bowl is finished.
                    case "Open":

                        transform.DOLocalMoveX(posAssist.offscreenPos.x + 100, 0.5f).OnComplete(DisableEgg);
                        


                        break;
                }

                break;


            case "ChocolateChips":

                if (sequence.name == "Enter")
                {
                    // Enables every PolygonCollider2D on the bag, starts hovering from the current
                    // position, and pre-spawns the chips that shaking will release.
                    PolygonCollider2D[] colliders = gameObject.GetComponents<PolygonCollider2D>();

                    foreach (PolygonCollider2D col in colliders)
                    {
                        col.enabled = true;
                    }

                    if (hover)
                    {
                        hoverPos = transform.position;

                        Hover();
                    }
                    PrespawnParticles("Chip");
                }
                break;



        }


    }

    /// <summary>
    /// A LayerBack trigger partway through an animation pushes Sugar to z 1 and Oil to z 0.
    /// </summary>
    void AnimationTrigger(FateAnimator callAnimator, FateSequenceData sequence, FateTriggerData trigger)
    {
        //Do stuff regarding triggers for various objects...

        if (name == "Sugar" && trigger.name == "LayerBack")
            Utilities_ZB.SetZ(gameObject, 1);

        if (name == "Oil" && trigger.name == "LayerBack")
            Utilities_ZB.SetZ(gameObject, 0);
    }

    /// <summary>
    /// Rises 50 units above hoverPos over initialSpeed seconds, falls back over 1 second, then
    /// calls itself again. The bob therefore repeats until the sequence is killed or hiding is set.
    /// </summary>
    public void Hover(float initialSpeed = 1, float delay = 0)
    {

        if (hiding) { return; }
        tweenSequence = DOTween.Sequence();

        tweenSequence.Append(transform.DOMoveY(hoverPos.y + 50, initialSpeed).SetEase(Ease.InOutSine));
        tweenSequence.Append(transform.DOMoveY(hoverPos.y, 1f).SetEase(Ease.InOutSine));
        tweenSequence.OnComplete(() => Hover());
        tweenSequence.Play();
    }



    /// <summary>
    /// Picks the voice-over by the first substring that matches, in the order written, so a name
    /// matching several entries gets the earliest one.
    /// </summary>
    public void PlayVO(float delay = 0) {

        print("Play VO: " + name);

        if (name.Contains("Butter"))
            SoundManager.instance.PlayVoiceOver("Cut The Butter At_3_Crumbsters", "Noodle", delay, false, false);

        else if (name.Contains("Flour"))
            SoundManager.instance.PlayVoiceOver("Pour The Flour Into_1_Crumbsters", "Noodle", delay, false, false);

        else if (name.Contains("Oil"))
            SoundManager.instance.PlayVoiceOver("Pour The Oil Into_2_Crumbsters", "Noodle", delay, false, false);

        else if (name.Contains("Chocolate"))
            SoundManager.instance.PlayVoiceOver("Shake The Bag of_2_Crumbsters", "Noodle", delay, false, false);

        else if (name.Contains("Cinnamon"))
            SoundManager.instance.PlayVoiceOver("Shake The Cinammon_NEW_1_Sir Noodleneck", "Noodle", delay, false, false);

        else if (name.Contains("Egg"))
            SoundManager.instance.PlayVoiceOver("Tap The Eggs To Crack_2_Crumbsters", "Noodle", delay, false, false);

        else if (name.Contains("Sugar"))
            SoundManager.instance.PlayVoiceOver("Pour The Sugar Into_1_Crumbsters", "Noodle", delay, false, false);

        else if (name.Contains("Coconut"))
            SoundManager.instance.PlayVoiceOver("Shave The Coconut_2_Crumbsters", "Noodle", delay, false, false);
    }


    public void TapGesture()
    {
    }

    /// <summary>
    /// Exists so Invoke, which calls methods by name, can reach BakeryGame.PresentNextFood after a
    /// delay.
    /// </summary>
    public void InvokePresentNextFood()
    {
        BakeryGame.PresentNextFood();
    }

    public void SwipeGesture()
    {
        // ButterHalves finishes in one swipe. ButterThirds finishes only once fillAmount equals
        // fillMax after slicing. Either way the gesture area is disabled and the next food follows
        // 1.5 seconds later.
        switch (this.gameObject.name)
        {
            case "ButterHalves":
                SliceButter();
                BakeryGame.ChalkboardReward();
                GestureArea.Enabled(false);
                Invoke("InvokePresentNextFood", 1.5f);
                break;
            case "ButterThirds":
                SliceButter();
                if (fillAmount == fillMax)
                {
                    BakeryGame.ChalkboardReward();
                    GestureArea.Enabled(false);
                    Invoke("InvokePresentNextFood", 1.5f);
                }

                break;
            case "Cocoa":
                animator.Play("Level");
                BakeryGame.ChalkboardReward();
                GestureArea.Enabled(false);

                SoundManager.instance.PlaySound("baking chocolate scrape", "SFX", "Noodle");
                SoundManager.instance.PlaySound("baking chocolate scoop drop", "SFX", "Noodle", true, false, 1.75f);
                break;


        }

    }


}
