/*
 * Animates one bubble in the menu. Setup names it, sets its icon, parks it below view and starts
 * endless squish and bob tweens. Show raises it and enables its collider when the tween finishes.
 * Hide lowers it and fades percentVisible, which the menu uses for spacing. Pop hides the icon and
 * plays the bubble animation, and when that animation completes the item hides.
 */
using UnityEngine;
using DG.Tweening;

public class OopsGame_MenuItem : MonoBehaviour
{
	public tk2dUIItem item;
	public tk2dSpriteAnimator bubble;
	public tk2dSprite icon;
	[HideInInspector]
	public string itemName;
	
	/// <summary>
	/// Local y of the parked position, below the menu row.
	/// </summary>
	private int hiddenY = -420;
	
	[HideInInspector]
	public float percentVisible;

	public void OnEnable()
	{
		bubble.AnimationCompleted += HandleAnimation;
	}
	public void OnDisable()
	{
		// Stops every tween on this item, including the percentVisible tween, which is tagged with
		// this.
		transform.DOKill();
		DOTween.Kill(this);
		bubble.transform.DOKill();
		icon.transform.DOKill();
		bubble.AnimationCompleted -= HandleAnimation;
	}

	public void Setup(string _itemName)
	{
		itemName = _itemName;

		percentVisible = 1f;
		
		transform.localPosition = Vector3.up * hiddenY;

		icon.SetSprite(_itemName+"Icon");

		// The collider stays off until ShowComplete, so a bubble can't be tapped while it rises.
		item.collider2D.enabled = false;

		Squish();
		Bob();
	}

	public void Pop()
	{
		icon.gameObject.SetActive(false);
		bubble.Play();
		
		SoundManager.instance.PlaySound("sfx_game_bubble_pop", "SFX", "Oops", true, true, 0f, 1f, 1f,true);
	}

	public void Show(float delay)
	{
		percentVisible = 1f;
		transform.DOLocalMoveY(0f, 2f).SetDelay(delay).SetEase(Ease.OutElastic, 0.2f).OnComplete(ShowComplete);
	}
	private void ShowComplete()
	{
		item.collider2D.enabled = true;
	}
	public void Hide(bool instant, float delay)
	{
		item.collider2D.enabled = false;
		if (instant)
		{
			Vector3 targetPosition = transform.localPosition;
			targetPosition.y = hiddenY;
			transform.localPosition = targetPosition;
			percentVisible = 0f;
		}
		else
		{
			transform.DOLocalMoveY(hiddenY, 0.5f).SetEase(Ease.InOutQuad);
			// SetTarget(this) lets DOTween.Kill(this) in OnDisable stop this tween.
			DOTween.To(()=>{return percentVisible;}, (float x)=>{percentVisible = x;}, 0f, 0.5f).SetEase(Ease.InOutQuad).SetTarget(this);
		}
	}

	void HandleAnimation(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		bubble.gameObject.SetActive(false);
		// Runs when the pop animation ends; the animated Hide shrinks the gap in the menu.
		Hide(false, 0f);
	}
	
	private bool firstBob = true;
	private bool firstSquish = true;
	
	private void Squish()
	{
		// The random first delay puts bubbles out of step; later cycles chain with no delay.
		float delay = firstSquish ? UnityEngine.Random.Range(0f, 1f): 0f;
		firstSquish = false;
		
		Vector3 squishVec = Vector3.one;
		// Alternates the stretch: if the bubble is wider than 1, x goes to 0.9–1, otherwise to
		// 1–1.1. Then y = 1 + (1 − x), so x 0.95 gives y 1.05.
		squishVec.x = bubble.transform.localScale.x > 1 ? UnityEngine.Random.Range(0.9f, 1f) : UnityEngine.Random.Range(1, 1.1f);
		squishVec.y = squishVec.y + (1-squishVec.x);

		float squishTime = UnityEngine.Random.Range(0.5f, 0.6f);
		bubble.transform.DOScale(squishVec, squishTime).SetEase(Ease.InOutQuad).OnComplete(Squish).SetDelay(delay);
	}

	private void Bob()
	{
		float delay = firstBob ? UnityEngine.Random.Range(0f, 1f) : 0f;
		firstBob = false;
		
		// Alternates direction: below 0 it moves up by up to 20, otherwise down. Icon and bubble
		// move together, and only the bubble's tween chains the next Bob.
		float amount = bubble.transform.localPosition.y < 0f ? UnityEngine.Random.Range(0f, 20f) : UnityEngine.Random.Range(-20f, 0f);
		
		float time = UnityEngine.Random.Range(0.7f, 0.9f);
		
		icon.transform.DOLocalMoveY(amount, time).SetDelay(delay).SetEase(Ease.InOutQuad);
		bubble.transform.DOLocalMoveY(amount, time).SetDelay(delay).SetEase(Ease.InOutQuad).OnComplete(Bob);
	}
}
