/*
 * Drives a pull-down spring toy through its FateAnimator. A press on this object's collider
 * records a start point. Dragging down scrubs DragDown by distance over 500 units, and at or
 * beyond 500 it loops HoldLoop. Releasing past that point plays Launch with a sound; releasing
 * short tweens the sequence time back to zero over 0.25 seconds. New presses are ignored while
 * Launch or the return tween plays.
 */
using UnityEngine;
using DG.Tweening;

public class PetStory1_Spring : MonoBehaviour 
{
	private FateAnimator fate;
	private bool isDown;
	private Vector2 StartPos;
	private float distanceNeeded = 500f;
	private float currDistance = 0f;
	private Tweener backTween;
	private float backTime;

	void Start()
	{
		fate = GetComponent<FateAnimator>();
	}

	void CheckRaycast()
	{
		RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
		foreach(RaycastHit2D hit in hits)
		{
			if (hit.collider.gameObject == gameObject)
			{
				StartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				isDown = true;
				break;
			}
		}
	}

	void OnDisable()
	{
		fate.AnimationCompleted -= AnimComplete;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			if (!fate.IsPlayingSequence("Launch"))
			{
				if (backTween == null)
				{
					CheckRaycast();
				}
				else if (!backTween.IsPlaying())
				{
					CheckRaycast();
				}
			}
		}

		if (isDown)
		{
			Vector2 currPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Positive when the cursor is below the start; for example, 250 units down gives a
			// drag amount of 0.5.
			currDistance = StartPos.y - currPos.y;

			if (currPos.y < StartPos.y)
			{
				float dragAmount = currDistance/distanceNeeded;
				if (dragAmount >= 1f)
				{
					if (!fate.IsPlayingSequence("HoldLoop"))
					{
						fate.Play("HoldLoop", FateLoopType.Loop);
					}
				}
				else
				{
					fate.SetSequencePercent("DragDown", dragAmount);
				} 
			}
			else
			{
				fate.SetSequencePercent("DragDown", 0f);
			}
		}

		if (Input.GetMouseButtonUp(0) && isDown)
		{
			isDown = false;
			float dragAmount = currDistance/distanceNeeded;
			if (dragAmount >= 1f)
			{
				fate.Play("Launch");
				// The handler unsubscribes itself on the first completion, so each launch resets
				// DragDown once.
				fate.AnimationCompleted += AnimComplete;

				SoundManager.instance.PlaySound("sfx_petstory_shortspring01", "SFX", "Pet", true, true, 0f, 1f, 1f, true);
			}
			else
			{
				// The tween starts from wherever DragDown was left, and UpdateSequence applies
				// each step.
				backTime = fate.currentSequenceTime;
				backTween = DOTween.To(()=>backTime, x=> backTime = x, 0f, 0.25f).OnUpdate(UpdateSequence);
			}
		}
	}

	void UpdateSequence()
	{
		fate.SetSequence("DragDown", backTime, true, FateLoopType.Once, -1);
	}

	void AnimComplete(FateAnimator fateAnim, FateSequenceData fateData)
	{
		fate.AnimationCompleted -= AnimComplete;
		fate.SetSequence("DragDown", 0f, true, FateLoopType.Once, -1);
	}
}
