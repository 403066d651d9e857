/// <summary>
/// Two loop modes: Once or Loop.
/// </summary>
public enum FateLoopType {
	Once,
	Loop
}
