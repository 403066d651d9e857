/*
 * Holds a hidden artwork's tap item, animator and burst point; ResetArt returns the animator to
 * BrushPose.
 */
using UnityEngine;
using DG.Tweening;

public class ArtStory3_HiddenArt : MonoBehaviour {
	public tk2dUIItem item;
	public FateAnimator art;
	public Transform burstPos;

	public void ResetArt () {
		art.SetSequence("BrushPose", 0f, true, FateLoopType.Once, -1);
	}
}
