/*
 * Shared physics defaults: a downward gravity of 3000 units/s² in 3D and 2D form, and a 0.02 s
 * fixed step.
 */
using UnityEngine;

public static class Constants {
	public static readonly Vector3 DefaultGravity = new Vector3(0f, -3000f, 0f);
	public static readonly Vector2 DefaultGravity2D = new Vector2(0f, -3000f);
	public const float DefaultFixedDeltaTime = 0.02f;
}
