/*
 * A serializable record of one layer on one frame: symbol and loop, alpha, visibility, position,
 * scale, skew, tween curve and tint.
 */
using UnityEngine;

[System.Serializable]
public struct FateFrameData {
	public int frameIndex;
	public int symbolID;
	public FateFrameLoopType loop;
	public int firstFrame;
	public float alpha;
	public bool visible;
	public float x;
	public float y;
	public float scaleX;
	public float scaleY;
	public float skewX;
	public float skewY;
	public bool tween;
	public Vector2[] tweenCurve;
	public bool tint;
	public Color tintColor;
	public float tintPercent;
}
