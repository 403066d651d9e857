/*
 * Start reads the child positions of pathPoints into a path and destroys the marker object. It
 * then spawns numBubbles prefabs at the path start with a random tilt, offset and scale. Each
 * bubble gets an endlessly looping sequence: a random delay of up to 120 s, then a linear
 * Catmull-Rom trip along the path lasting 96 to 120 s. Play scatters the sequences to random
 * points, Stop pauses them and Cleanup kills them. All three assume Start has already built the
 * arrays.
 */
using UnityEngine;
using DG.Tweening;

public class GoobertStory3_Bubbles : MonoBehaviour {

	public GameObject bubblePrefab;
	public int numBubbles = 0;
	public Transform pathPoints;
	
	private GameObject[] bubbles;
	private DG.Tweening.Sequence[] sequences;
	private Vector3[] path;
	
	private float pathTime = 120;

	void Start () {
		bubbles = new GameObject[numBubbles];
		sequences = new DG.Tweening.Sequence[numBubbles];
		var numPathPoints = pathPoints.childCount;
		path = new Vector3[numPathPoints];
		for (var i = 0; i < numPathPoints; i++) {
			path[i] = pathPoints.GetChild(i).localPosition;
		}
		// The positions were copied above, so the markers are no longer needed.
		Destroy(pathPoints.gameObject);
		
		for (var i = 0; i < numBubbles; i++) {
			var bubble = (Instantiate(bubblePrefab)) as GameObject;
			bubble.transform.parent = this.transform;
			bubble.transform.localScale = Vector3.one;
			bubble.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
			bubbles[i] = bubble;
			bubble.transform.localPosition = path[0];
			
			var sprite = bubble.transform.Find("Sprite").GetComponent<tk2dSprite>();
			sprite.transform.Translate(Vector3.up * Random.Range(0, 50), Space.Self);
			sprite.scale = Vector3.one * Random.Range(0.2f, 1f);
			
			var sequence = DOTween.Sequence();
			// Because the delay is inside the sequence, it repeats on every loop and keeps the
			// bubbles staggered.
			sequence.AppendInterval(Random.Range(0, pathTime));
			sequence.Append(bubble.transform.DOLocalPath(path, Random.Range(pathTime * 0.8f, pathTime), PathType.CatmullRom).SetEase(Ease.Linear));
			sequences[i] = sequence;
			sequence.SetLoops(-1);
		}
	}
	
	public void Play () {
		for (var i = 0; i < sequences.Length; i++) {
			// Jumps each sequence to a random time within one loop and plays it, so bubbles appear
			// spread along the path at once.
			sequences[i].Goto(Random.Range(0, sequences[i].Duration(false)), true);
		}
	}
	
	public void Stop () {
		for (var i = 0; i < sequences.Length; i++) {
			sequences[i].Pause();
		}
	}
	
	public void Cleanup () {
		for (var i = 0; i < sequences.Length; i++) {
			sequences[i].Kill();
		}
	}
}
