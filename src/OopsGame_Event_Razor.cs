/*
 * Runs the razor round. Start takes a beard type from GameManager.RazorEvents, and LoadEvent
 * builds the character and razor item, tints the razor's hair particles for that type and plays
 * Grow_<type>. When that ends, the menu is enabled and Idle_<type> loops. LoadItem, which must
 * follow Start, hooks press and release so Update drags the razor while held. CheckEventComplete
 * runs Payoff once the listed beard, moustache and brow layers are hidden, and the end of
 * BeardPayoff advances the game and destroys this object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class OopsGame_Event_Razor : MonoBehaviour
{
    public OopsGame GameManager;

    private FateAnimator FateItem;
    private FateAnimator FateOops;
    private tk2dUIItem CurrentItem;

    /// <summary>
    /// Set true on press and false on release or cleanup; Update drags the razor only while it is
    /// true.
    /// </summary>
    [HideInInspector] public bool itemIsDown;

    private float blinkTimer = 0;
    /// <summary>
    /// Keeps Payoff to one run even if CheckEventComplete is called again afterwards.
    /// </summary>
    private bool isCompleted = false;
    private string beardType;
    
    // Use this for initialization
    void Start()
    {
        RandomizeEvent();
        LoadEvent();
    }

    private void RandomizeEvent()
    {
        beardType = GameManager.RazorEvents.RandomString();
    }

    private void LoadEvent()
    {
        GameObject objTemp = null;
        objTemp = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Razor_FateOops")) as GameObject;
        objTemp.name = "FateOops";
        objTemp.transform.parent = transform;
        objTemp.transform.localPosition = new Vector3(0, -300, 0);
        FateOops = objTemp.GetComponent<FateAnimator>();
        FateOops.AnimationCompleted += OopsAnimComplete;

        objTemp = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Razor_ItemRazor")) as GameObject;
        objTemp.name = "ItemRazor";
        objTemp.transform.parent = transform;
        objTemp.transform.localPosition = new Vector3(0, 0, -25);
        objTemp.SetActive(false);
        CurrentItem = objTemp.GetComponent<tk2dUIItem>();
        FateItem = objTemp.transform.Find("FateRazor").GetComponent<FateAnimator>();
        // Gives the razor's collider component a reference back to this manager.
        objTemp.transform.Find("FateRazor").GetComponent<OopsGame_Event_Razor_Collider>().Manager = this;

        ParticleSystem particle = CurrentItem.transform.Find("HairParticle").GetComponent<ParticleSystem>();

        switch(beardType) {
            case "A":
                // Channel values 0–255 are divided by 255 into Color's 0–1 range. A type other
                // than A, B or C leaves the prefab's color.
                particle.startColor = new Color(220 / 255f, 197 / 255f, 181 / 255f);
                break;
            case "B":
                particle.startColor = new Color(147 / 255f, 74 / 255f, 25 / 255f);
                break;
            case "C":
                particle.startColor = new Color(60 / 255f, 48 / 255f, 39 / 255f);
                break;
        }

        GameManager.DisableDefaultOops();
        // For example, beardType "B" plays "Grow_B", and OopsAnimComplete then loops "Idle_B".
        FateOops.Play("Grow_" + beardType);
        // Integer Random.Range excludes its upper bound, so this plays Sneeze1 or Sneeze2.
        SoundManager.instance.PlaySound("Sneeze" + UnityEngine.Random.Range(1,3), "SFX", "Oops", true, false);
    }

    private void OopsAnimComplete(FateAnimator fateAnim, FateSequenceData fateData) {
        switch (fateData.name) {
            case "Grow_A":
                GameManager.MenuManager.EnableMenu();
                fateAnim.Play("Idle_A", FateLoopType.Loop);
                break;
            case "Grow_B":
                GameManager.MenuManager.EnableMenu();
                fateAnim.Play("Idle_B", FateLoopType.Loop);
                break;
            case "Grow_C":
                GameManager.MenuManager.EnableMenu();
                fateAnim.Play("Idle_C", FateLoopType.Loop);
                break;
            case "BeardPayoff":
                EventComplete();
                break;
        }
    }
    

    private void Payoff()
    {
        if (isCompleted) {
            return;
        }
        isCompleted = true;

        CleanItem();

        FateOops.ResetSpriteOverrideNames();
        FateOops.ResetLayerVisibility();

        FateOops.Play("BeardPayoff");
        SoundManager.instance.PlaySound("beardpayoff", "SFX", "Oops", true, true);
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
        // The particle is stopped and moved to the item's parent at the same world position. It
        // leaves the item's hierarchy before Hide and is destroyed with the other children in
        // CleanEvent.
        ParticleSystem particle = CurrentItem.transform.Find("HairParticle").GetComponent<ParticleSystem>();
        particle.Stop();
        Transform particleTransform = CurrentItem.transform.Find("HairParticle");
        Vector3 initPos = particleTransform.position;
        particleTransform.parent = CurrentItem.transform.parent;
        particleTransform.position = initPos;
        CurrentItem.GetComponent<OopsGame_Item>().Hide();
    }

    private void CleanEvent()
    {
        foreach (Transform child in transform) {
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
        // Kills running tweens first so snaps from repeated releases do not overlap.
        CurrentItem.transform.DOKill();
        CurrentItem.transform.DOLocalMove(new Vector3(GameManager.SnapPoint.localPosition.x, GameManager.SnapPoint.localPosition.y, CurrentItem.transform.localPosition.z), 0.5f).SetEase(Ease.OutCubic);
        CurrentItem.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
    }

    private void StartItem() {
        itemIsDown = true;
        FateItem.Play("ShavingLoop", FateLoopType.Loop);
    }

    private void StopItem()
    {
        itemIsDown = false;
        FateItem.SetSequence("StaticIcon");
    }

    private void HandleOnDownUIItem(tk2dUIItem obj)
    {
        StartItem();
    }

    private void HandleOnReleaseUIItem(tk2dUIItem obj)
    {
        StopItem();
        SnapItem();
    }
    #endregion item

    private void OopsBlink()
    {
        if (FateOops == null)
        {
            return;
        }

        blinkTimer -= Time.deltaTime;
        // Resets to a random 0.25–3 s; the eyes show closed only for the last 0.125 s of each
        // countdown.
        if (blinkTimer <= 0f)
        {
            blinkTimer = UnityEngine.Random.Range(0.25f, 3f);
        }
        bool blink = blinkTimer < 0.125f;

        FateOops.SetLayerVisibility("BLINK R", blink);
        FateOops.SetLayerVisibility("BLINK L", blink);
        FateOops.SetLayerVisibility("Eye Oval", !blink);
    }

    public void CheckEventComplete() {
        string[] details = { "Stache_L_1","Stache_R_1","Beard_R_1","Beard_L_1","Brow_L_1","Brow_R_1"};
        List<string> excludes = new List<string>();
        // For type C, Beard_R_1 is ignored, so the round can finish while it is still visible.
        if(beardType == "C") {
            excludes.Add("Beard_R_1");
        }
        bool complete = true;
        foreach (string s in details) {
            // Stops at the first listed layer that is still visible and not excluded.
            if (FateOops.GetLayerVisibility(s) && !excludes.Contains(s)) {
                complete = false;
                break;
            }
        }

        if (complete) {
            Payoff();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (itemIsDown)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
            // Moves about a third of the remaining gap per frame at 60 fps, since deltaTime × 20 ≈
            // 0.33; z stays the same.
            CurrentItem.transform.position = Vector3.Lerp(CurrentItem.transform.position, new Vector3(mousePos.x, mousePos.y, CurrentItem.transform.position.z), Time.deltaTime * 20);
        }

        OopsBlink();
    }
}
