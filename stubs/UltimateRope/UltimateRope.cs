// Stand-in for UltimateRope (procedural physics rope): keeps its colour and counts regenerations; builds no links.
using UnityEngine;

public class UltimateRope : MonoBehaviour
{
	public Color RopeColor = Color.white;
	public int regenerations;

	public void Regenerate(bool resetAll) { regenerations++; }
}
