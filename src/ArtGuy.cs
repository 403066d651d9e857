/*
 * Drives the art character. After a short delay it cycles idle animations with matching sounds
 * every 3 to 5 seconds, and Erase plays the board-wiping animation that clears ArtGame's canvas
 * and re-enables page turns.
 */
using UnityEngine;

public class ArtGuy : MonoBehaviour
{
    public static ArtGuy instance { get; private set; }

    FateAnimator animator;
    /// <summary>
    /// Counts down in Update. Idle animations run only while it is positive, which is why ArtGame
    /// sets it to 0 at round over.
    /// </summary>
    public static float idleTimer;
    static int idleIndex;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        animator = GetComponent<FateAnimator>();
        idleTimer = 0.5f;
        // Starting at 4 makes Wave the first idle animation.
        idleIndex = 4;
    }

    void Update()
    {
        if(idleTimer > 0)
        {
            idleTimer -= Time.deltaTime;
            if(idleTimer < 0)
            {
                
                string animation = "DripLoop1";
                // If another animation is still playing, this turn is skipped, but the timer is
                // still reset below.
                if(!animator.IsPlaying())
                {
                    switch(idleIndex)
                    {
                        case 0:
                            animation = "DripLoop1";
                        break;
                        case 1:
                            animation = "DripLoop2";
                        break;
                        case 2:
                            animation = "Look";
                        break;
                        case 3:
                            animation = "Nod";
                        SoundManager.instance.PlaySound("char_art_NodMix", "SFX", "Art", true,true);
                            
                        break;
                        case 4:
                            animation = "Wave";
                        SoundManager.instance.PlaySound("char_art_WaveMix", "SFX", "Art", true,true);
                        break;
                        case 5:
                            animation = "TailWag";
                        SoundManager.instance.PlaySound("char_art_TailWag", "SFX", "Art", true,true);
                        
                        break;

                    }
                    animator.Play(animation);
                    // Cycles through 0 to 5 and then wraps to 0.
                    if (idleIndex < 5)
                    {
                        idleIndex++;
                    }
                    else
                    { 
                        idleIndex = 0;
                    }   
                }
                idleTimer = UnityEngine.Random.Range(3.0f,5.0f);
            }
        }
    }

    void NextCanvasReady(FateAnimator callAnimator, FateSequenceData sequence)
    {
        ArtGame.isReady = true;
        Resources.UnloadUnusedAssets();
        // Unsubscribes itself so it runs once per Erase.
        instance.animator.AnimationCompleted -= instance.NextCanvasReady;
    }

    /// <summary>
    /// Runs on the animation's event trigger and wipes the canvas mid-jump, then unsubscribes.
    /// </summary>
    void EraseEventTrigger(FateAnimator callAnimator, FateSequenceData sequence, FateTriggerData trigger)
    {
        ArtGame.EraseCanvas();
        animator.AnimationEventTriggered -= EraseEventTrigger;



    }
    public static void Erase()
    {
        instance.animator.Play("JumpDraw");
        // Both handlers are added on each call and remove themselves, so each Erase gives one
        // canvas clear and one ready signal.
        instance.animator.AnimationCompleted += instance.NextCanvasReady;
        instance.animator.AnimationEventTriggered += instance.EraseEventTrigger;
        SoundManager.instance.PlaySound("sfx_Arty_erase_board_01", "SFX", "Art", true,true);

    }

}
