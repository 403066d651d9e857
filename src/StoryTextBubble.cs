/*
 * Slides a text bubble out along local X to its text's measured width plus padding, and back to
 * zero, while turning a triangle sprite. Clicks toggle it, and an optional timer closes it.
 */
using UnityEngine;
using DG.Tweening;

public class StoryTextBubble : MonoBehaviour
{
	private const int textPadding = 75;
	private const float tweenTime = 0.5f;

	public tk2dSprite triangle;
	public tk2dTextMesh textMesh;
	public tk2dTextMesh textMeshShadow;

	private bool isOpen = false;
	private bool shouldAutoClose = false;
	/// <summary>
	/// Open resets this to seven seconds. Update counts it down only while the bubble is open with
	/// auto-close set, and closes it once the value drops below zero.
	/// </summary>
	private float autoCloseTimer = 999;

	private void OnEnable()
	{
		tk2dUIItem button = GetComponent<tk2dUIItem>();
		button.OnClick += HandleOnClick;
	}

	private void OnDisable()
	{
		tk2dUIItem button = GetComponent<tk2dUIItem>();
		button.OnClick -= HandleOnClick;
	}

	void Start()
	{
	}

	void Update()
	{
		if (isOpen)
		{
			if (shouldAutoClose)
			{
				if (autoCloseTimer > 0)
				{
					autoCloseTimer -= Time.deltaTime;

					if (autoCloseTimer < 0)
					{
						Close(true);
					}
				}
			}
		}
	}

	public void SetText(string s)
	{
		textMesh.text = s;
		textMeshShadow.text = s;
	}

	private void HandleOnClick()
	{
		// Clicks are ignored while a tween on this transform runs, so a toggle cannot start
		// partway through a slide.
		if (DOTween.IsTweening(transform))
		{
			return;
		}

		if (isOpen)
		{
			Close(true);
		}
		else
		{
			Open(true);
		}
	}

	public void Open(bool animate, bool autoClose = false)
	{
		if (!isOpen)
		{
			SoundManager.instance.PlaySound("sfx_UI_info_card_slide_in_02");
		}

		Bounds bounds = textMesh.GetEstimatedMeshBoundsForString(textMesh.text);
		// The open position is the estimated text width plus 75, so a 300-unit string moves the
		// bubble to x 375.
		Move(bounds.size.x + textPadding, 0, animate);

		isOpen = true;

		shouldAutoClose = autoClose;
		autoCloseTimer = 7;
	}

	public void Close(bool animate)
	{
		if (isOpen)
		{
			SoundManager.instance.PlaySound("sfx_UI_info_card_slide_out_01");
		}

		// Closed means local x zero, with the triangle turned to 179.5 degrees.
		Move(0, 179.5f, animate);
		isOpen = false;
	}

	private void Move(float targetX, float targetAngle, bool animate)
	{
		if (animate)
		{
			transform.DOLocalMoveX(targetX, tweenTime).SetEase(Ease.InOutBack);
			triangle.transform.DOLocalRotate(Vector3.forward * targetAngle, tweenTime, RotateMode.Fast).SetEase(Ease.InOutBack);
		}
		else
		{
			Vector3 pos = transform.localPosition;
			pos.x = targetX;
			transform.localPosition = pos;
			triangle.transform.localRotation = Quaternion.Euler(Vector3.forward * targetAngle);
		}
	}
}
