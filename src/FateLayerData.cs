/*
 * A serializable layer: name, index, per-frame data, and its bound sprite and object.
 */
using UnityEngine;

[System.Serializable]
public struct FateLayerData {
	public string name;
	public int layerIndex;
	public FateFrameData[] frames;
	public FateSprite sprite;
	public GameObject gameObject;
}
