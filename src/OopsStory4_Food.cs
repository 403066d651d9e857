/*
 * Gives each food item a drop-in entrance and the moves used while it is dragged and eaten. Awake
 * stores the local start spot, sets the sprite from the object's name and hides the shadow. Spawn
 * chains a DOTween drop-and-bounce and turns the collider on when it ends. Restore flies the item
 * back after a drag, Eat shrinks it into a point and then calls Hide, and Show cancels any spawn
 * and resets everything. The collider is off during each of these tweens and on again at their
 * end, so the item can't be grabbed mid-animation.
 */
using UnityEngine;
using DG.Tweening;

public class OopsStory4_Food : StoryItem
{
	public tk2dUIItem item;
	public tk2dSprite food;
	public tk2dSprite shadow;
	public Color color1;
	public Color color2;

	Vector3 originalPosition;
	Sequence spawnSequence;

	void Awake()
	{
		originalPosition = transform.localPosition;

		food.SetSprite(transform.name);

		shadow.gameObject.SetActive(false);
	}

	public override void ResetItem(bool deactivate)
	{
		base.ResetItem(deactivate);
	}

	/// <summary>
	/// After Hide the food sprite sits 1600 units up, so the first move falls from there to the
	/// resting spot. With delay 1 the timeline is: fall and shadow growing to 0.8 from 1 to 1.5,
	/// drop sound plus squash from 1.5 to 1.625, hop up 20 with the shadow shrinking to 1.75,
	/// settle to 2.0, small hop to 2.1, and settle to 2.225.
	/// </summary>
	public void Spawn(float delay)
	{
		transform.localPosition = originalPosition;
		transform.localScale = Vector3.one;

		shadow.gameObject.SetActive(true);

		shadow.transform.localScale = Vector3.zero;
		food.transform.localScale = Vector3.one;

		spawnSequence = DOTween.Sequence();

		spawnSequence.AppendInterval(delay);

		// Each step reads the running Duration and inserts at that time, so tweens sharing a dur
		// value play together and the next group begins when they end.
		var dur = spawnSequence.Duration();

		spawnSequence.Append(
			food.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InQuad)
		);

		spawnSequence.Insert(
			dur,
			shadow.transform.DOScale(Vector3.one * 0.8f, 0.5f).SetEase(Ease.InQuad)
		);

		dur = spawnSequence.Duration();
		spawnSequence.InsertCallback(dur, PlayDropSound);

		spawnSequence.Insert(
			dur,
			food.transform.DOScale(new Vector3(1.25f, 0.75f), 0.125f).SetEase(Ease.OutQuad)
		);

		spawnSequence.Insert(
			dur,
			shadow.transform.DOScale(Vector3.one, 0.125f).SetEase(Ease.InQuad)
		);

		dur = spawnSequence.Duration();

		spawnSequence.Insert(
			dur,
			food.transform.DOLocalMove(Vector3.up * 20, 0.125f).SetEase(Ease.InOutQuad)
		);
		spawnSequence.Insert(
			dur,
			food.transform.DOScale(new Vector3(0.85f, 1.15f), 0.125f).SetEase(Ease.InOutQuad)
		);

		spawnSequence.Insert(
			dur,
			shadow.transform.DOScale(Vector3.zero, 0.125f).SetEase(Ease.InOutQuad)
		);

		dur = spawnSequence.Duration();
		
		spawnSequence.Insert(
			dur,
			food.transform.DOLocalMove(Vector3.zero, 0.25f).SetEase(Ease.InOutQuad)
		);
		spawnSequence.Insert(
			dur,
			food.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InOutQuad)
		);

		dur = spawnSequence.Duration();
		
		spawnSequence.Insert(
			dur,
			food.transform.DOLocalMove(Vector3.up * 5, 0.1f).SetEase(Ease.InOutQuad)
		);
		spawnSequence.Insert(
			dur,
			food.transform.DOScale(new Vector3(0.95f, 1.05f), 0.1f).SetEase(Ease.InOutQuad)
		);
		
		dur = spawnSequence.Duration();
		
		spawnSequence.Insert(
			dur,
			food.transform.DOLocalMove(Vector3.zero, 0.125f).SetEase(Ease.InOutQuad)
		);
		spawnSequence.Insert(
			dur,
			food.transform.DOScale(Vector3.one, 0.125f).SetEase(Ease.InOutQuad)
		);

		// Only when the whole sequence finishes does the collider come back on, so a food still
		// dropping can't be picked up.
		spawnSequence.OnComplete(SpawnComplete);

		spawnSequence.Play();
	}

	void PlayDropSound()
	{
		// Random.Range with int arguments excludes the max, so this picks one of four sounds, 01
		// to 04.
		SoundManager.instance.PlaySound("sfx_oops_4_foodfall_" + Random.Range(1,5).ToString("00"), "SFX", "Oops", true, true);
	}

	void SpawnComplete()
	{
		shadow.gameObject.SetActive(false);

		collider2D.enabled = true;
	}

	public void Restore()
	{
		collider2D.enabled = false;
		// The collider stays off while the item flies back; RestoreComplete turns it on again.
		transform.DOLocalMove(originalPosition, 0.25f).SetEase(Ease.OutQuad).OnComplete(RestoreComplete);
	}

	void RestoreComplete()
	{
		collider2D.enabled = true;
	}
	
	public void Hide()
	{
		collider2D.enabled = false;
		food.transform.localPosition = Vector2.up * 1600;
		shadow.gameObject.SetActive(false);
	}

	public void Show()
	{
		// Kills a spawn still running, so its OnComplete and queued tweens can't move the item
		// after this reset.
		if (spawnSequence != null)
			spawnSequence.Kill();

		collider2D.enabled = true;
		transform.localPosition = originalPosition;
		transform.localScale = Vector3.one;

		shadow.gameObject.SetActive(true);

		shadow.transform.localScale = Vector3.zero;
		food.transform.localPosition = Vector3.zero;
		food.transform.localScale = Vector3.one;
	}

	public void Eat(Vector3 pos)
	{
		collider2D.enabled = false;
		transform.DOScale(Vector3.zero, 0.125f).SetEase(Ease.OutQuad);
		// Both tweens last 0.125 seconds; Hide runs at the end, which parks the sprite 1600 up,
		// ready for Spawn's fall.
		transform.DOLocalMove(pos, 0.125f).SetEase(Ease.OutQuad).OnComplete(Hide);
	}
}
