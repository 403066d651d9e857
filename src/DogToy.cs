/*
 * Stretches the middle piece horizontally by stretch and moves the front piece so it stays joined
 * to the middle's end.
 */
using UnityEngine;

public class DogToy : MonoBehaviour 
{
	GameObject frontObj;
	GameObject middleObj;

	float frontOffset;
	float frontOverlap;

	public float middlePixelWidth{get; private set;}

	public float stretch = 1;
	public float stretchOverlap = 1;

	// Use this for initialization
	void Start () 
	{
		frontObj = transform.FindChild("Front").gameObject;
		middleObj = transform.FindChild("Middle").gameObject;

		// Offset and overlap are measured once in Start, before Update applies any stretch, and
		// serve as the unstretched reference.
		frontOffset = frontObj.transform.localPosition.x - middleObj.transform.localPosition.x;	
		frontOverlap = frontObj.renderer.bounds.max.x - middleObj.renderer.bounds.min.x;	

		middlePixelWidth = middleObj.renderer.bounds.size.x;
	}
	
	// Update is called once per frame
	void Update () 
	{
		middleObj.transform.localScale = new Vector3(stretch, 1, 1);

		// At stretch 1 the front keeps its original offset. At 0.5 the offset halves, and the
		// front also moves back by half the overlap times stretchOverlap.
		frontObj.transform.localPosition = new Vector3(middleObj.transform.localPosition.x + frontOffset * stretch - frontOverlap * (1 - stretch) * stretchOverlap
													   , frontObj.transform.localPosition.y
													   , frontObj.transform.localPosition.z);
	}
}
