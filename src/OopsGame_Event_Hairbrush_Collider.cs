/*
 * While the brush is held, each overlapped collider whose name contains "spiky" has its layer
 * hidden on the parent animator, then completion is checked and a brush sound plays.
 */
using UnityEngine;

public class OopsGame_Event_Hairbrush_Collider : MonoBehaviour {
    public OopsGame_Event_Hairbrush Manager;
    void OnTriggerStay2D(Collider2D collide)
    {
        if(!Manager.itemIsDown) {
            return;
        }

        if(collide.name.IndexOf("spiky") != -1) {
            string layerName = collide.GetComponent<FateSprite>().layerData.name;
            collide.transform.parent.GetComponent<FateAnimator>().SetLayerVisibility(layerName, false);

            Manager.CheckEventComplete();
            // Integer Random.Range excludes 4, so this plays sound 1, 2 or 3.
            SoundManager.instance.PlaySound("Oops_brush_" + Random.Range(1,4), "SFX", "Oops", false, false, 0f, 1f, 1f);
        }
    }
}
