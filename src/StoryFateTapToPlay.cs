/*
 * Plays a FateAnimator animation, with an optional sound, when its tk2dUIItem is tapped. It also
 * exposes empty virtual hooks for animation completion and triggers that subclasses fill in. Taps
 * count only while the item is active, and the 2D collider stays off during playback.
 */
using UnityEngine;

public class StoryFateTapToPlay : StoryItem
{
    public string sfx;
    public string sfxID;
    protected tk2dUIItem item;
    protected FateAnimator animator;

    /// <summary>
    /// Subclasses that override Awake must call this base, or OnEnable subscribes through null
    /// references.
    /// </summary>
    protected virtual void Awake()
    {
        animator = GetComponent<FateAnimator>();
        item = GetComponent<tk2dUIItem>();
    }
    
    void OnEnable()
    {
        item.OnClick += HandleClick;
        animator.AnimationCompleted += HandleAnimationComplete;
        animator.AnimationEventTriggered += HandleAnimationTrigger;
    }
    
    void OnDisable()
    {
        item.OnClick -= HandleClick;
        animator.AnimationCompleted -= HandleAnimationComplete;
        animator.AnimationEventTriggered -= HandleAnimationTrigger;
    }
    
    protected virtual void HandleClick()
    {
        if (!isActive) return;
        
        // Taps during playback are ignored rather than restarting the animation; the sound plays
        // only when both sfx and sfxID are non-empty.
        if (!animator.IsPlaying())
        {
            animator.Play();

            if (sfx != null && sfx.Length > 0 && sfxID != null && sfxID.Length > 0)
            {
                SoundManager.instance.PlaySound(sfx, "SFX", sfxID);
            }
        }
    }
    
    protected virtual void HandleAnimationComplete(FateAnimator animator, FateSequenceData sequence)
    {
    }
    
    protected virtual void HandleAnimationTrigger(FateAnimator animator, FateSequenceData sequence, FateTriggerData trigger)
    {
    }

    public override void ResetItem(bool deactivate)
    {
        base.ResetItem(deactivate);
        
        // Stops any playing animation after the base class has deactivated the item.
        animator.Stop();
    }

    public override void ActivateItem()
    {
        base.ActivateItem();
    }
    
    protected virtual void ResetStuff()
    {
    }

    protected virtual void Update()
    {
        if (collider2D != null)
        {
            collider2D.enabled = !animator.IsPlaying();
        }
    }
}
