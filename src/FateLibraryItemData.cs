/*
 * A serializable library entry pairing an id and a name with a frame count and an offset.
 */
using UnityEngine;

[System.Serializable]
public struct FateLibraryItemData {
	public int id;
	public string name;
	public int frames;
	public Vector2 offset;
}
