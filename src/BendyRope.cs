/*
 * Builds a chain of hinge-jointed segment objects running from this object to EndPoint, hangs
 * AttachedBody from the last segment, and draws a RageSpline outline through marker children on
 * every segment. RegenRope creates the segments, sizes the spline to 2*segments+4 points and then
 * hands the bodies to physics. Draw writes exactly that many points, so RegenRope must run before
 * it. Both methods share segs and segmentSize, and Update calls Draw each frame while the item is
 * active.
 */
using UnityEngine;
using System.Collections.Generic;

public class BendyRope : StoryItem
{
	/// <summary>
	/// Number of segments; the straight distance from start to end is split evenly among them.
	/// </summary>
	public int segments;
	public bool storyPage = true;
	/// <summary>
	/// Collider width of each segment, kept separate from displayWidth, which only spaces the Left
	/// and Right outline markers.
	/// </summary>
	public float segmentWidth = 10f;
	public float displayWidth = 10f;
	/// <summary>
	/// Length of each Bezier handle written in Draw.
	/// </summary>
	public int controlDistance = 1;
	public int softness = 8;
	public Transform EndPoint;
	public Rigidbody2D AttachedBody;
	public bool facingAngle;
	public bool fixedAngle = true;

	private float segmentSize;
	private RageSpline rageSpline;
	private List<Transform> segs;

	void Start()
	{
		RegenRope();
		Draw();
	}

	void RegenRope()
	{
		// Moving EndPoint onto the hanging body first makes the rope span exactly to where that
		// body sits.
		if (AttachedBody != null)
		{
			EndPoint.transform.position = AttachedBody.transform.position;
		}

		if (segs != null)
		{
			foreach (Transform seg in segs)
			{
				Destroy(seg.gameObject);
			}
		}
		// Removes the joint an earlier build added, so a rebuild leaves AttachedBody with only the
		// new end joint.
		if (AttachedBody.GetComponent<HingeJoint2D>())
		{
			Destroy(AttachedBody.GetComponent<HingeJoint2D>());
		}

		rageSpline = GetComponent<RageSpline>();
		segs = new List<Transform>();
		float dist = Vector2.Distance(transform.position, EndPoint.position);
		// For example, a 100-unit span with 5 segments gives segmentSize 20, and segment i starts
		// 20*i units along the line.
		segmentSize = dist/(float)segments;
		Vector2 pos = transform.position;
		for (int i = 0; i < segments; i++)
		{
			GameObject newSeg = new GameObject("Segment" + i);
			newSeg.transform.parent = transform;

			GameObject right = new GameObject("Right");
			right.transform.parent = newSeg.transform;
			right.transform.localPosition = new Vector3(displayWidth*.5f, 0f, 0f);
			GameObject left = new GameObject("Left");
			left.transform.parent = newSeg.transform;
			left.transform.localPosition = new Vector3(-displayWidth*.5f, 0f, 0f);
			if (i == 0)
			{
				GameObject rightCap = new GameObject("RightStartCap");
				rightCap.transform.parent = newSeg.transform;
				rightCap.transform.localPosition = new Vector3(displayWidth*.5f, 0f, 0f);

				GameObject leftCap = new GameObject("LeftStartCap");
				leftCap.transform.parent = newSeg.transform;
				leftCap.transform.localPosition = new Vector3(-displayWidth*.5f, 0f, 0f);
			}
			// End caps sit at local y = segmentSize, the far tip of the last segment, because each
			// collider runs from 0 to segmentSize along local up.
			if (i == segments-1)
			{
				GameObject rightCap = new GameObject("RightEndCap");
				rightCap.transform.parent = newSeg.transform;
				rightCap.transform.localPosition = new Vector3(displayWidth*.5f, segmentSize, 0f);

				GameObject leftCap = new GameObject("LeftEndCap");
				leftCap.transform.parent = newSeg.transform;
				leftCap.transform.localPosition = new Vector3(-displayWidth*.5f, segmentSize, 0f);
			}

			Vector2 dir = EndPoint.position - transform.position;
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			dir.Normalize();
			newSeg.transform.position = pos;
			newSeg.transform.localScale = Vector3.one;
			// Subtracting 90 degrees turns local up toward EndPoint; with EndPoint to the right
			// (angle 0) the rotation is -90 and local up points along +x.
			newSeg.transform.rotation = Quaternion.Euler(0, 0, angle-90f);
			pos += dir*segmentSize;

			BoxCollider2D collider = newSeg.AddComponent<BoxCollider2D>();
			collider.size = new Vector2(segmentWidth, segmentSize);
			collider.center = new Vector2(0, segmentSize*.5f);
			collider.isTrigger = true;

			Rigidbody2D body = newSeg.AddComponent<Rigidbody2D>();
			// The bodies stay kinematic while joints are still being wired, and all are released
			// together at the end.
			body.isKinematic = true;
			body.drag = 0.5f;

			HingeJoint2D joint = newSeg.AddComponent<HingeJoint2D>();
			if (i == 0)
			{
				// The first segment pins to this object's own body at the default anchors.
				joint.connectedBody = rigidbody2D;
			}
			else
			{
				joint.connectedBody = segs[segs.Count-1].rigidbody2D;
				joint.anchor = Vector2.zero;
				// Each later segment's origin hinges to the far end of the segment before it.
				joint.connectedAnchor = new Vector2(0, segmentSize);
			}
			segs.Add(newSeg.transform);
		}

		AttachedBody.fixedAngle = fixedAngle;
		HingeJoint2D endJoint = AttachedBody.gameObject.AddComponent<HingeJoint2D>();
		endJoint.connectedBody = segs[segs.Count-1].rigidbody2D;
		endJoint.anchor = Vector2.zero;
		endJoint.connectedAnchor = new Vector2(0, segmentSize);

		//Generate spline points
		while(rageSpline.GetPointCount() < (segments*2)+4)
		{
			// Draw sets two start caps, one Right point per segment, two end caps and one Left
			// point per segment, so 5 segments need 14 points. Points are only added here, never
			// removed.
			rageSpline.AddPoint(1f);
		}
		rageSpline.RefreshMesh(true, true, false);
		rageSpline.VertexDensity = softness;

		foreach (Transform seg in segs)
		{
			seg.rigidbody2D.isKinematic = false;
		}
	}

	void Update()
	{
		// When storyPage is false, the rope updates regardless of isActive.
		if (!isActive && storyPage)
		{
			return;
		}

		if (facingAngle)
		{
			// Turns AttachedBody so its local up points back at the rope's start.
			Vector3 dir = transform.position - AttachedBody.transform.position;
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			AttachedBody.transform.rotation = Quaternion.Euler(0, 0, angle-90f);
		}

		Draw();
	}

	/// <summary>
	/// Walks a closed loop: start caps left then right, Right markers from first to last, end caps
	/// right then left, then Left markers from last to first. The index reached must equal the
	/// point count set in RegenRope.
	/// </summary>
	void Draw()
	{
		int index = 0;
		Transform seg;
		Transform point;
		Vector3 p1;
		Vector3 in1;
		Vector3 out1;

		//Start Cap
		seg = segs[0];
		point = seg.Find("LeftStartCap");
		p1 = point.position;
		in1 =  point.position - point.up*(float)controlDistance;
		out1 = point.position + point.up*(float)controlDistance;
		SetPoint(index, p1, in1, out1);
		index++;

		seg = segs[0];
		point = seg.Find("RightStartCap");
		p1 = point.position;
		in1 =  point.position - point.up*(float)controlDistance;
		out1 = point.position + point.up*(float)controlDistance;
		SetPoint(index, p1, in1, out1);
		index++;

		int segsCount = segs.Count;

		//Right Points
		for (int i = 0; i < segsCount; i++)
		{
			seg = segs[i];
			point = seg.Find("Right");
			// Each side point sits at the middle of its segment, half a segment along local up
			// from the marker.
			p1 = point.position+ point.up*(segmentSize*.5f);
			in1 =  p1-point.up*(float)controlDistance;
			out1 = p1+point.up*(float)controlDistance;
			//Makes sure the control points on the end are right
			if (i == segsCount-1)
			{
				in1 =  p1-point.up*(float)controlDistance*2;
				out1 = p1+point.up*(float)controlDistance*2;
			}
			SetPoint(index, p1, in1, out1);
			index++;
		}

		//End Cap
		seg = segs[segsCount-1];
		point = seg.Find("RightEndCap");
		p1 = point.position;
		in1 =  point.position - point.up*(float)controlDistance;
		out1 = point.position + point.up*(float)controlDistance;
		SetPoint(index, p1, in1, out1);
		index++;

		point = seg.Find("LeftEndCap");
		p1 = point.position;
		// Handles are reversed here and on the Left points because the loop runs back toward the
		// start, so "in" lies ahead along local up.
		in1 =  point.position + point.up*(float)controlDistance;
		out1 = point.position - point.up*(float)controlDistance;
		SetPoint(index, p1, in1, out1);
		index++;

		//Left Points Backwards
		for (int i = segsCount-1; i >= 0; i--)
		{
			seg = segs[i];
			point = seg.Find("Left");
			p1 = point.position+point.up*(segmentSize*.5f);
			in1 =  p1+point.up*(float)controlDistance;
			out1 = p1-point.up*(float)controlDistance;
			//Makes sure the control points on the end are right
			if (i == segsCount-1)
			{
				in1 =  p1+point.up*(float)controlDistance*2;
				out1 = p1-point.up*(float)controlDistance*2;
			}
			SetPoint(index, p1, in1, out1);
			index++;
		}

		rageSpline.RefreshMesh(true, true, false);
	}

	void SetPoint( int index, Vector3 point, Vector3 inPoint, Vector3 outPoint )
	{
		// World-space positions let the outline follow the segments wherever physics moves them.
		rageSpline.SetPointWorldSpace(index, point);
		rageSpline.SetInControlPositionWorldSpace(index, inPoint);
		rageSpline.SetOutControlPositionWorldSpace(index, outPoint);
	}
}
