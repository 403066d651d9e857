/*
 * Runs one hairbrush round. Start picks a lightning direction and an event name, then LoadEvent
 * creates the character, the brush item and the event animation as children and plays the
 * animation that matches the name. The event handlers destroy that animation and re-enable the
 * menu; for Lightning this happens only after its strike and exit tween. LoadItem must follow
 * Start, because CurrentItem is set only in LoadEvent; it hooks press and release so Update drags
 * the brush while held. Once all sixteen spiky layers are hidden, CheckEventComplete runs Payoff,
 * and the end of HairPayoff advances the game and destroys this object.
 */
using UnityEngine;
using DG.Tweening;

public class OopsGame_Event_Hairbrush : MonoBehaviour {
    public OopsGame GameManager;
    /// <summary>
    /// The brush collider reads this on every overlap. It is true only from a press until release
    /// or CleanItem, so brushing counts only while the brush is held.
    /// </summary>
    [HideInInspector] public bool itemIsDown;

    private FateAnimator FateItem;
    private FateAnimator FateOops;
    private FateAnimator FateEvent;
    private tk2dUIItem CurrentItem;

    /// <summary>
    /// Sign of the lightning's path: with 1 it enters from x = 2200 and leaves toward -2200; with
    /// -1 the sides swap.
    /// </summary>
    private int Direction = 1;
    private float blinkTimer = 0;
    /// <summary>
    /// Guards Payoff, since the collider can call CheckEventComplete on every frame of overlap
    /// after the last layer is gone.
    /// </summary>
    private bool isCompleted = false;
    /// <summary>
    /// Chooses both the prefab name and the switch case in LoadEvent. A name that matches no case
    /// still loads a prefab but starts nothing.
    /// </summary>
    private string eventType;


    // Use this for initialization
    void Start () {
        RandomizeEvent();
        LoadEvent();
    }

    private void RandomizeEvent() {
        if(Random.value > 0.5f) {
            Direction = -1;
        } else {
            Direction = 1;
        }

        eventType = GameManager.HairbrushEvents.RandomString();
    }

    private void LoadEvent()
    {
        GameObject objTemp = null;
        // The character starts hidden. Spider and Balloons show it at once, while Lightning shows
        // it only when the bolt arrives in LightningAttack.
        objTemp = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Hairbrush_FateOops")) as GameObject;
        objTemp.name = "FateOops";
        objTemp.transform.parent = transform;
        objTemp.transform.localPosition = new Vector3(0, -300, 0);
        objTemp.SetActive(false);
        FateOops = objTemp.GetComponent<FateAnimator>();
        FateOops.AnimationCompleted += OopsAnimComplete;

        objTemp = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Hairbrush_ItemBrush")) as GameObject;
        objTemp.name = "ItemBrush";
        objTemp.transform.parent = transform;
        objTemp.transform.localPosition = new Vector3(0, 0, -25);
        objTemp.SetActive(false);
        CurrentItem = objTemp.GetComponent<tk2dUIItem>();
        FateItem = objTemp.transform.Find("FateBrush").GetComponent<FateAnimator>();
        objTemp.transform.Find("FateBrush").GetComponent<OopsGame_Event_Hairbrush_Collider>().Manager = this;

        // For example, eventType "Spider" loads "Hairbrush_FateSpider" and names the object
        // "FateSpider".
        objTemp = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Hairbrush_Fate" + eventType)) as GameObject;
        objTemp.name = "Fate" + eventType;
        objTemp.transform.parent = transform;
        FateEvent = objTemp.GetComponent<FateAnimator>();
        FateEvent.AnimationCompleted += EventAnimComplete;

        switch(eventType) {
            case "Spider":
                GameManager.DisableDefaultOops();
                objTemp.transform.localPosition = new Vector3(0, -300, -5);
                FateEvent.Play("SpiderDrop");
                FateOops.gameObject.SetActive(true);
                FateOops.Play("ReactionSpider");
                SoundManager.instance.PlaySound("Spider reaction","SFX","Oops",true,true);
                break;
            case "Lightning":
                // Starts 2200 units off to one side and tweens to x = 0 in one second. With
                // Direction -1 it goes from -2200 to 0, then LightningAttack plays the strike.
                objTemp.transform.localPosition = new Vector3(2200 * Direction, -300, -5);
                FateEvent.Play("TravellingLoop", FateLoopType.Loop);
                objTemp.transform.DOLocalMoveX(0, 1f).SetEase(Ease.OutCubic).OnComplete(LightningAttack);
                SoundManager.instance.PlaySound("lightning reaction", "SFX", "Oops", true, false, 0.75f);
                break;
            case "Balloons":
                GameManager.DisableDefaultOops();
                objTemp.transform.localPosition = new Vector3(0, -300, -5);
                FateEvent.Play("Balloons");
                FateOops.gameObject.SetActive(true);
                FateOops.Play("ReactionBalloons");
                SoundManager.instance.PlaySound("balloons", "SFX", "Oops", true, true);
                break;
        }
    }

    private void LightningAttackComplete()
    {
        Destroy(FateEvent.gameObject);
        GameManager.MenuManager.EnableMenu();
    }

    private void LightningAttack()
    {
        GameManager.DisableDefaultOops();
        FateOops.gameObject.SetActive(true);
        FateOops.Play("ReactionLightning");
        FateEvent.Play("Strike");
    }

    /// <summary>
    /// Each reaction settles into a looping HairIdle for brushing; only HairPayoff ends the round.
    /// </summary>
    private void OopsAnimComplete(FateAnimator fateAnim, FateSequenceData fateData) {
        switch (fateData.name) {
            case "ReactionSpider":
                fateAnim.Play("HairIdle", FateLoopType.Loop);
                break;
            case "ReactionLightning":
                fateAnim.Play("HairIdle", FateLoopType.Loop);
                break;
            case "ReactionBalloons":
                fateAnim.Play("HairIdle", FateLoopType.Loop);
                break;
            case "HairPayoff":
                EventComplete();
                break;
        }
    }

    private void EventAnimComplete(FateAnimator fateAnim, FateSequenceData fateData)
    {
        switch (fateData.name) {
            case "Strike":
                fateAnim.Play("TravellingLoop", FateLoopType.Loop);
                // Leaves toward the side it did not come from: with Direction 1 it entered at
                // +2200 and exits to -2200.
                FateEvent.transform.DOLocalMoveX(-2200 * Direction, 1f).SetEase(Ease.InCubic).OnComplete(LightningAttackComplete);
                break;
            case "SpiderDrop":
                Destroy(FateEvent.gameObject);
                GameManager.MenuManager.EnableMenu();
                break;
            case "Balloons":
                Destroy(FateEvent.gameObject);
                GameManager.MenuManager.EnableMenu();
                break;
        }
    }

    private void Payoff() {
        if (isCompleted) {
            return;
        }
        isCompleted = true;

        CleanItem();

        FateOops.ResetLayerVisibility();
        
        FateOops.Play("HairPayoff");
        SoundManager.instance.PlaySound("Hair payoff", "SFX", "Oops", true, false);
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
		// Destroy is deferred to the end of the frame, so removing children while iterating the
		// transform is allowed.
		foreach(Transform child in transform) {
			Destroy(child.gameObject);
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// pos is a world position. The item appears there at half scale, then SnapItem moves it to the
	/// snap point and grows it to full size.
	/// </summary>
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
        // Kills running tweens so a new snap does not fight an unfinished one; z is kept so draw
        // order stays the same.
        CurrentItem.transform.DOKill();
        CurrentItem.transform.DOLocalMove(new Vector3(GameManager.SnapPoint.localPosition.x, GameManager.SnapPoint.localPosition.y, CurrentItem.transform.localPosition.z), 0.5f).SetEase(Ease.OutCubic);
        CurrentItem.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
    }

    private void StartItem() {
        itemIsDown = true;
        FateItem.Play("Hairbrushing", FateLoopType.Loop);
    }

    private void StopItem() {
        itemIsDown = false;
        FateItem.SetSequence("StaticIcon");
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

        // Counts down, and at zero resets to a random 0.25–3 s; the eyes show closed only while
        // the timer is under 0.125 s. For example, a reset to 1.0 leaves them open for 0.875 s,
        // then closed for 0.125 s.
        blinkTimer -= Time.deltaTime;
        if (blinkTimer <= 0f) {
            blinkTimer = Random.Range(0.25f, 3f);
        }
        bool blink = blinkTimer < 0.125f;

        FateOops.SetLayerVisibility("BLINK R", blink);
        FateOops.SetLayerVisibility("BLINK L", blink);
        FateOops.SetLayerVisibility("Eye Oval", !blink);
    }

    public void CheckEventComplete()
    {
        // All sixteen must be hidden; the loop stops at the first one still shown.
        string[] layers = { "spiky1", "spiky2", "spiky3", "spiky4", "spiky5", "spiky6",
                            "spiky7", "spiky8", "spiky9", "spiky10", "spiky11", "spiky12",
                            "spiky13", "spiky14", "spiky15", "spiky16" };
        bool complete = true;
        foreach(string s in layers) {
            if(FateOops.GetLayerVisibility(s)) {
                complete = false;
                break;
            }
        }

        if(complete) {
            Payoff();
        }
    }
    
    // Update is called once per frame
    void Update () {
	    if(itemIsDown) {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A lerp factor of deltaTime × 20 moves the brush about a third of the remaining gap
            // per frame at 60 fps (1/60 × 20 ≈ 0.33), keeping its z.
            CurrentItem.transform.position = Vector3.Lerp(CurrentItem.transform.position, new Vector3(mousePos.x, mousePos.y, CurrentItem.transform.position.z), Time.deltaTime * 20);
        }

        OopsBlink();
    }
}
