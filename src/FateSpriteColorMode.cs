/// <summary>
/// Chooses whether a sprite overrides its colour, its alpha, both, or neither.
/// </summary>
public enum FateSpriteColorMode {
	Normal,
	OverrideColorAndAlpha,
	OverrideColor,
	OverrideAlpha
}
