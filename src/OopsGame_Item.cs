/*
 * Added to an item when it is shown. OnEnable resets spinning and, for the lotion item, plays its
 * cap animation after 0.125 s with a sound. Hide shrinks the lotion to nothing, and throws any
 * other item toward (-2000, 1500) at half size while Update spins it at 2000 degrees per second.
 */
using UnityEngine;
using DG.Tweening;

public class OopsGame_Item : MonoBehaviour
{
	public bool isSpinning;
	
	void OnEnable ()
	{
		isSpinning = false;

		if (name == "ItemLotion")
		{
			Transform fate = transform.Find("FateLotion");
			FateAnimator fateAnim = fate.gameObject.GetComponent<FateAnimator>();
			fateAnim.Invoke("Play", 0.125f);

			SoundManager.instance.PlaySound("sfx_lotion_cap", "SFX", "Oops", true, false, 0.25f, 1f, 1f, true);
		}
	}

	public void Hide ()
	{
		if (name == "ItemLotion")
		{
			transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
		}
		else
		{
			transform.DOScale(Vector3.one * 0.5f, 0.5f).SetEase(Ease.InCubic);
			transform.DOMove(new Vector3(-2000 , 1500 , 0), 0.5f).SetEase(Ease.InCubic);

			isSpinning = true;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (isSpinning)
			transform.Rotate(new Vector3(0 , 0 , -2000 * Time.deltaTime));
	}
}
