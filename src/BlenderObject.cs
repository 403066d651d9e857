/*
 * Tweens for a hovering or wiggling object. Hover bobs it 20 units up and down without end, and
 * Wiggle rocks it to +6° and −6° twice before levelling it. Each starts with Return, which rewinds
 * the previous sequence to its start and kills it, so the object goes back to where that sequence
 * began.
 */
using UnityEngine;
using DG.Tweening;

public class BlenderObject : MonoBehaviour
{
	Sequence tweenSequence;

	public void Hover()
	{
		Return();
		tweenSequence = DOTween.Sequence();
		// The target is read after Return has rewound, so the bob is always 20 above the rewound
		// height.
		tweenSequence.Append(transform.DOLocalMoveY(transform.localPosition.y + 20f, 1f).SetEase(Ease.InOutSine));
		tweenSequence.SetLoops(-1, LoopType.Yoyo);
		tweenSequence.Play();
	}

	public void Wiggle()
	{
		Return();
		tweenSequence = DOTween.Sequence();
		for (int i = 0; i < 2; i++) {
			tweenSequence.Append(transform.DORotate(new Vector3(0f, 0f, 6f), 0.1f).SetEase(Ease.InOutSine));
			tweenSequence.Append(transform.DORotate(new Vector3(0f, 0f, -6f), 0.1f).SetEase(Ease.InOutSine));
		}
		tweenSequence.Append(transform.DORotate(Vector3.zero, 0.1f).SetEase(Ease.InOutSine));
		tweenSequence.Play();
	}

	public void Return()
	{
		if (tweenSequence != null) tweenSequence.Goto(0f);
		KillTweenSequence();
	}

	public void RotateNormal()
	{
		transform.rotation = Quaternion.identity;
	}

	public void KillTweenSequence()
	{
		if (tweenSequence != null) tweenSequence.Kill();
	}
}
