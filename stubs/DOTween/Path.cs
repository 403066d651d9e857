// Stand-in for DOTween's path maths (DG.Tweening.Plugins.Core.PathCore.Path): linear or Catmull-Rom waypoints walked at constant speed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
	public class Path
	{
		readonly List<Vector3> pts = new List<Vector3>();
		readonly List<float> dist = new List<float>();

		internal Path(PathType type, Vector3 start, Vector3[] waypoints, int resolution)
		{
			var w = new List<Vector3> { start };
			w.AddRange(waypoints);
			int n = w.Count, steps = type == PathType.CatmullRom ? Math.Max(resolution, 4) : 1;
			Add(start);
			for (int i = 0; i < n - 1; i++) {
				Vector3 p0 = i > 0 ? w[i - 1] : 2 * w[0] - w[1], p1 = w[i], p2 = w[i + 1], p3 = i < n - 2 ? w[i + 2] : 2 * w[n - 1] - w[n - 2];
				for (int s = 1; s <= steps; s++) {
					float t = (float)s / steps, t2 = t * t, t3 = t2 * t;
					Add(steps == 1 ? p2 : 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3));
				}
			}
		}

		void Add(Vector3 p)
		{
			dist.Add(pts.Count == 0 ? 0 : dist[dist.Count - 1] + Vector3.Distance(pts[pts.Count - 1], p));
			pts.Add(p);
		}

		internal Vector3 At(float perc)
		{
			float total = dist[dist.Count - 1], d = Mathf.Clamp01(perc) * total;
			for (int i = 1; i < pts.Count; i++)
				if (d <= dist[i]) {
					float seg = dist[i] - dist[i - 1];
					return Vector3.Lerp(pts[i - 1], pts[i], seg > 0 ? (d - dist[i - 1]) / seg : 1);
				}
			return pts[pts.Count - 1];
		}
	}
}
