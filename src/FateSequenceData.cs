/// <summary>
/// A serializable named sequence: rate, frame count, duration, layers and triggers.
/// </summary>
[System.Serializable]
public struct FateSequenceData {
	public string name;
	public float fps;
	public int frames;
	public float duration;
	public FateLayerData[] layers;
	public FateTriggerData[] triggers;
}
