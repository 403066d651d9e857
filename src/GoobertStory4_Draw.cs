/*
 * Draws a stretchy neck by placing RageSpline points each frame along a chain of neck transforms
 * and a draggable head, and turns the face to follow the head's horizontal position. The outline
 * runs up the "Right" marker of each neck segment, around the head's Right, Bottom and Left
 * markers, then back down each segment's "Left" marker. Pressing the head activates a dragger
 * object that follows the touch and asks the page to fade the slime loop in; releasing reverses
 * both. A blink timer shows the blink layers near the end of each random interval.
 */
using UnityEngine;

public class GoobertStory4_Draw : MonoBehaviour
{
	/// <summary>
	/// Assigned from outside. The drag handlers skip the slime fade when it is unset.
	/// </summary>
	[HideInInspector] public GoobertStory4 page;

	public FateAnimator			face;
	public Transform[]			necks;
	public tk2dUIItem			head;
	public RageSpline			rageSpline;
	public GameObject			dragger;
	/// <summary>
	/// Length of each Bézier handle, measured in world units from its point along the marker's
	/// axis. The last neck entry uses twice this length.
	/// </summary>
	public int					controlDistance;
	
	private Transform	vertex;
	private Vector3		pos;
	private Vector3		inPos;
	private Vector3		outPos;

	private float		blinkTimer = 999; // high starting value to make sure blinking does not happen instantly
	private bool		dragging;
	
	private void Awake()
	{
		// make sure we have enough control points
		int totalNecks = (necks.Length * 2) + 3;
		while (rageSpline.GetPointCount() < totalNecks)
		{
			rageSpline.AddPoint(1.0f);
		}
		
		// refresh mesh
		rageSpline.RefreshMesh(true, true, false);
		
		// show blink
		UpdateFace();
		// UpdateFace runs while the timer still holds 999, so the eyes start open.
		ResetBlink();
		
		// make sure dragger stops dragging
		StopDragging();
	}
	
	private void OnEnable()
	{
		head.OnDown += StartDragging;
		head.OnRelease += StopDragging;
	}
	
	private void OnDisable()
	{
		head.OnDown -= StartDragging;
		head.OnRelease -= StopDragging;
	}
	
	private void StartDragging()
	{
		dragging = true;
		dragger.SetActive(true);
		
		// start looping slime here
		if (page) page.FadeSlimeLoop(1.0f);
	}
	
	private void StopDragging()
	{
		dragging = false;
		dragger.SetActive(false);
		
		// stop looping slime here
		if (page) page.FadeSlimeLoop(0.0f);
	}
	
	private void UpdateFace()
	{
		// calculate x position
		float x = head.transform.localPosition.x;
		
		// convert x position to 0-1 range for face direction
		float faceDirection = Mathf.Clamp01(0.5f + x / 1000.0f * 0.5f);
		
		// update face layers
		face.SetSequencePercent(faceDirection);
		
		if (blinkTimer > 0.25f)
		{
			face.SetLayerVisibility("EyeR", true);
			face.SetLayerVisibility("EyeL", true);
			face.SetLayerVisibility("BlinkR", false);
			face.SetLayerVisibility("BlinkL", false);
		}
		else
		{
			// EyeR is visible only on the first blink frame, so the sound plays once per blink.
			if (face.GetLayerVisibility("EyeR"))
			{
				// play blink sound
				SoundManager.instance.PlaySound("char_goobert_Blink", "SFX", "Goobert", true, true);
			}
			
			face.SetLayerVisibility("EyeR", false);
			face.SetLayerVisibility("EyeL", false);
			face.SetLayerVisibility("BlinkR", true);
			face.SetLayerVisibility("BlinkL", true);
		}
	}
	
	private void ResetBlink()
	{
		// The 6.0f argument selects the float overload, so the interval is anywhere from 3 to 6
		// seconds.
		blinkTimer = Random.Range(3, 6.0f);
	}
	
	private void Update()
	{
		// update blink timer
		if (blinkTimer > 0)
		{
			blinkTimer -= Time.deltaTime;
			if (blinkTimer < 0)
			{
				ResetBlink();
			}
		}
		
		// update neck vertices
		int currPt = 0;
		int totalNecks = necks.Length;
		
		for (int i=0; i<totalNecks; i++)
		{
			Transform neck = necks[i];
			
			vertex = neck.Find("Right");
			pos = vertex.position;
			// Handles lie along the marker's up axis, so the curve runs along the neck rather than
			// across it.
			inPos = vertex.position + vertex.up * controlDistance;
			outPos = vertex.position - vertex.up * controlDistance;
			
			// tail
			if (i == totalNecks - 1)
			{
				inPos = vertex.position + vertex.up * controlDistance * 2;
				outPos = vertex.position - vertex.up * controlDistance * 2;
			}
			
			SetPoint(currPt, pos, inPos, outPos);
			currPt++;
		}
		
		// head
		vertex = head.transform.Find("Right");
		pos = vertex.position;
		inPos = vertex.position + vertex.up * controlDistance;
		outPos = vertex.position - vertex.up * controlDistance;
		
		SetPoint(currPt, pos, inPos, outPos);
		currPt++;
		
		vertex = head.transform.Find("Bottom");
		pos = vertex.position;
		// Under the head the outline runs sideways, so the handles use the right axis.
		inPos = vertex.position + vertex.right * controlDistance;
		outPos = vertex.position - vertex.right * controlDistance;
		
		SetPoint(currPt, pos, inPos, outPos);
		currPt++;
		
		vertex = head.transform.Find("Left");
		pos = vertex.position;
		// The signs are swapped because the outline now travels back down. This keeps each
		// in-handle behind the point in the direction of travel.
		inPos = vertex.position - vertex.up * controlDistance;
		outPos = vertex.position + vertex.up * controlDistance;
		
		SetPoint(currPt, pos, inPos, outPos);
		currPt++;
		
		// neck backwards		
		for (int i=totalNecks - 1; i>=0; i--)
		{
			Transform neck = necks[i];
			
			vertex = neck.Find("Left");
			pos = vertex.position;
			inPos = vertex.position - vertex.up * controlDistance;
			outPos = vertex.position + vertex.up * controlDistance;
			
			// tail
			if (i == totalNecks - 1)
			{
				inPos = vertex.position - vertex.up * controlDistance * 2;
				outPos = vertex.position + vertex.up * controlDistance * 2;
			}
			
			SetPoint(currPt, pos, inPos, outPos);
			currPt++;
		}
		
		// update neck
		rageSpline.RefreshMesh(true, true, false);
		
		// update dragger position
		if (dragging)
		{
			// Converts the head's touch to world space and keeps the dragger's own depth.
			Vector3 p = page.cam.camera.ScreenToWorldPoint(head.Touch.position);
			p.z = dragger.transform.position.z;
			dragger.transform.position = p;
		}
		
		// update face
		UpdateFace();
	}
	
	private void SetPoint(int index, Vector3 point, Vector3 inPoint, Vector3 outPoint)
	{
		// Sets the position and both handles in world space, so the spline follows the transforms
		// wherever they are in the scene.
		rageSpline.SetPointWorldSpace(index, point);
		rageSpline.SetInControlPositionWorldSpace(index, inPoint);
		rageSpline.SetOutControlPositionWorldSpace(index, outPoint);
	}
}
