/// <summary>
/// Enum with a single capture method, RenderToTex_Synch.
/// </summary>
public enum CaptureMethod {
	RenderToTex_Synch
}
