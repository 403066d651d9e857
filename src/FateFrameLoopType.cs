/// <summary>
/// Three per-frame loop modes: Loop, PlayOnce and SingleFrame.
/// </summary>
public enum FateFrameLoopType {
	Loop,
	PlayOnce,
	SingleFrame
}
