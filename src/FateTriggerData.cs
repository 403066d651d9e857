/// <summary>
/// A serializable trigger that ties a name to one frame index.
/// </summary>
[System.Serializable]
public struct FateTriggerData {
	public string name;
	public int frameIndex;
}
