/*
 * Spawns a stream of sprite shavings that fly up and fade out, reusing a fixed pool of twenty
 * sprites created in Start. A paused, looping DOTween sequence calls Shave about every 0.06
 * seconds while it plays. StartShaving and StopShaving only resume or pause that sequence, so they
 * depend on Start having built it first. Each Shave takes the next pooled sprite in round-robin
 * order, resets it and launches its tweens, and the end of the horizontal move hides the sprite
 * again.
 */
using UnityEngine;
using DG.Tweening;

public class ArtStory5_Shavings : MonoBehaviour
{
	public tk2dSprite shavingPrefab;
	
	Color clear = new Color (1f, 1f, 1f, 0f);
	float shaveTime = 0.4f;
	
	tk2dSprite[] shavingPool;
	int poolIndex;
	Sequence sequence;
	
	void Start ()
	{
		int numShavings = 20;
		shavingPool = new tk2dSprite[numShavings];
		
		for (int i = 0; i < numShavings; i++)
		{
			tk2dSprite shaving = Instantiate(shavingPrefab) as tk2dSprite;
			shaving.transform.parent = this.transform;
			shaving.gameObject.SetLayerRecursive(this.gameObject.layer);
			
			shaving.color = clear;
			shaving.gameObject.SetActive(false);
			
			shavingPool[i] = shaving;
		}
		
		// The int.MaxValue loop count keeps the sequence repeating while it plays; it is built
		// paused so nothing spawns until StartShaving.
		sequence = DOTween.Sequence()
			.SetLoops(int.MaxValue)
			.AppendInterval(0.01f)
			.AppendCallback(Shave)
			.AppendInterval(0.05f)
			.Pause();
	}
	
	public void StartShaving()
	{
		sequence.Play();
	}
	
	public void StopShaving()
	{
		sequence.Pause();
	}
	
	void OnDestroy ()
	{
		if (sequence != null) sequence.Kill();
	}
	
	void Shave ()
	{
		tk2dSprite shaving = shavingPool[poolIndex];
		shaving.gameObject.SetActive(true);
		
		Vector3 rotation = Vector3.forward * Random.Range(0, 360);
		shaving.transform.localPosition = Vector3.zero;
		shaving.transform.localScale = Vector3.one * Random.Range(0.25f, 1f);
		shaving.transform.localRotation = Quaternion.Euler(rotation);
		shaving.color = Color.white;
		
		// Clears tweens still attached to this pooled sprite before new ones start on it.
		DOTween.Kill(shaving.transform);
		DOTween.Kill(shaving.color);
		DOTween.Kill(shaving);
		
		shaving.transform
			.DOLocalMoveX(Random.Range(-500, 500), shaveTime)
			.SetEase(Ease.OutQuad)
			.OnComplete(delegate { ShaveComplete(shaving); });
		
		shaving.transform
			.DOLocalMoveY(Random.Range(400, 600), shaveTime)
			.SetEase(Ease.OutBack);
		
		shaving.transform
			.DOLocalRotate(Vector3.forward * 180f, shaveTime)
			.SetRelative()
			.SetEase(Ease.OutQuad);
		
		DOTween.To(
			delegate { return shaving.color; },
			delegate(Color x) { shaving.color = x; },
			clear,
			shaveTime)
			.SetEase(Ease.InQuad);
		
		// Wraps to 0 after the last slot, e.g. index 19 becomes 0, so the twenty sprites are
		// reused in turn.
		poolIndex++;
		if (poolIndex > shavingPool.Length - 1) poolIndex = 0;
	}
	
	void ShaveComplete (tk2dSprite shaving)
	{
		shaving.gameObject.SetActive(false);
	}
}
