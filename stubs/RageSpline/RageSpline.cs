// Stand-in for RageSpline (spline shape renderer): keeps its points and control handles (local space) and the settings given; draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class RageSpline : MonoBehaviour
{
	public int VertexDensity;
	List<Vector3[]> points = new List<Vector3[]>();

	public int GetPointCount() { return points.Count; }

	public int AddPoint(float splinePosition)
	{
		int i = Mathf.Clamp(Mathf.RoundToInt(splinePosition * points.Count), 0, points.Count);
		Vector3 p = points.Count > 0 ? points[Mathf.Min(i, points.Count - 1)][0] : Vector3.zero;
		points.Insert(i, new[] { p, p, p });
		return i;
	}

	/// <summary>
	/// The body is empty here: RageSpline rebuilds the shape's mesh and physics from its points,
	/// but this stub draws and collides with nothing.
	/// </summary>
	public void RefreshMesh(bool refreshFillTriangulation, bool refreshEdgeTriangulation, bool refreshPhysics) { }

	public void SetPointWorldSpace(int index, Vector3 position) { points[index][0] = transform.InverseTransformPoint(position); }
	public void SetInControlPositionWorldSpace(int index, Vector3 position) { points[index][1] = transform.InverseTransformPoint(position); }
	public void SetOutControlPositionWorldSpace(int index, Vector3 position) { points[index][2] = transform.InverseTransformPoint(position); }
	public Vector3 GetPositionWorldSpace(int index) { return transform.TransformPoint(points[index][0]); }
}
