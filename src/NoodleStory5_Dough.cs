/*
 * Draws a dough blob as a four-point spline whose anchors and handles follow three box colliders,
 * and fades two overlay sprites from those boxes and from contact with an object named "Noodle".
 * Awake makes sure the spline has the points Draw writes to and records the starting local
 * positions that ResetItem restores. Update compares each frame's world height with the last one
 * to set the falling and tossing flags, then redraws.
 */
using UnityEngine;


public class NoodleStory5_Dough : StoryItem {
	
	public tk2dSprite spin;
	public FateSprite bulge;
	
	public RageSpline rageSpline;
	
	public BoxCollider2D left;
	public BoxCollider2D middle;
	public BoxCollider2D right;
	
	/// <summary>
	/// Set and cleared by the collision callbacks below; Draw reads it to fade the bulge sprite in
	/// or out.
	/// </summary>
	[HideInInspector]
	public bool touching = false;
	
	Transform vertex;
	
	Vector3 pos;
	Vector3 inPos;
	Vector3 outPos;
	
	Vector3 oPos;
	Vector3 oLeftPos;
	Vector3 oMiddlePos;
	Vector3 oRightPos;
	
	Vector3 prevPosition;
	
	public bool tossing = false;
	public bool falling = false;
	
	private void Awake () {
		
		int targetPointCount = 4;
		
		// Draw writes indices 0 to 3, so at least four points must exist; a spline that already
		// has more keeps them.
		while (rageSpline.GetPointCount() < targetPointCount) {
			rageSpline.AddPoint(1);
		}
		
		rageSpline.RefreshMesh(true, true, false);
		
		oPos = transform.localPosition;
		oLeftPos = left.transform.localPosition;
		oMiddlePos = middle.transform.localPosition;
		oRightPos = right.transform.localPosition;
		
		falling = true;
		tossing = false;
		
	}
	
	public override void ResetItem (bool deactivate) {
		base.ResetItem(deactivate);
		
		transform.localPosition = oPos;
		left.transform.localPosition = oLeftPos;
		middle.transform.localPosition = oMiddlePos;
		right.transform.localPosition = oRightPos;
		
		Draw();
	}
	
	void Update () {
		
		if (!isActive) {
			return;
		}
		
			
		// A drop of more than 20 world units between two frames counts as falling, and the sound
		// plays once at that moment.
		if (!falling) {
			if (prevPosition.y > transform.position.y + 20) {
				SoundManager.instance.PlaySound("dough_down", "SFX", "Noodle", true, true);
				falling = true;
			}
		}
		
		if (tossing) {
			if (prevPosition.y < transform.position.y - 20) {
				tossing = false;
			}
		}
		
		// Stored after both checks so the next frame compares against this frame's position.
		prevPosition = transform.position;
		
		Draw();
	}
	
	void Draw () {
		int i = 0;
		
		
		
		// Point 0 is the top-center of the middle box, with handles half its width to each side
		// along its right axis; the points then go top, right, bottom, left.
		pos = middle.transform.position;
		pos.y += middle.size.y * 0.5f;
		inPos = pos - middle.transform.right * middle.size.x * 0.5f;
		outPos = pos + middle.transform.right * middle.size.x * 0.5f;
		SetPoint(i, pos, inPos, outPos);
		i++;
		
		
		
		pos = right.transform.position;
		inPos = pos + right.transform.up * right.size.y * 0.5f;
		outPos = pos - right.transform.up * right.size.y * 0.5f;
		SetPoint(i, pos, inPos, outPos);
		i++;
		
		
		
		pos = middle.transform.position;
		pos.y -= middle.size.y * 0.5f;
		inPos = pos + middle.transform.right * middle.size.x * 0.5f;
		outPos = pos - middle.transform.right * middle.size.x * 0.5f;
		SetPoint(i, pos, inPos, outPos);
		i++;
		
		
		
		pos = left.transform.position;
		inPos = pos - left.transform.up * left.size.y * 0.5f;
		outPos = pos + left.transform.up * left.size.y * 0.5f;
		SetPoint(i, pos, inPos, outPos);
		i++;
		
		
		rageSpline.RefreshMesh(true, true, false);
		
		//Noodle's Spin Position
		
		float lX = Mathf.Abs(left.transform.localPosition.y) / 150;
		float rX = Mathf.Abs(right.transform.localPosition.y) / 150;
		
		float collectiveX = (lX + rX) * 0.5f;
		
		float alpha = Mathf.Clamp01(1 - collectiveX);
		
		Color c = spin.color;
		c.a = alpha;
		spin.color = c;
		
		
		bulge.colorMode = FateSpriteColorMode.OverrideAlpha;
		
		float targetAlpha = touching ? 1 : 0;
		
		c = bulge.color;
		c.a = targetAlpha;
		// Eases toward the target alpha; at 60 fps the factor is about 0.42 per frame, and
		// Color.Lerp clamps it at 1 on slow frames.
		bulge.color = Color.Lerp(bulge.color, c, Time.deltaTime * 25);
		
	}
	
	void SetPoint (int index, Vector3 point, Vector3 inPoint, Vector3 outPoint) {
		rageSpline.SetPointWorldSpace(index, point);
		rageSpline.SetInControlPositionWorldSpace(index, inPoint);
		rageSpline.SetOutControlPositionWorldSpace(index, outPoint);
	}
	
	
	/// <summary>
	/// Matches the colliding object's exact name.
	/// </summary>
	private void OnCollisionEnter2D (Collision2D collision) {
		if (collision.gameObject.name == "Noodle") {
			touching = true;
		}
	}
	
	private void OnCollisionExit2D (Collision2D collision) {
		if (collision.gameObject.name == "Noodle") {
			touching = false;
		}
	}
	
	
	
}
