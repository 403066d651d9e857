/*
 * Shows a pencil in a dull or sharp state with a random shaft colour. ShowNew lifts it off screen,
 * changes the colour and drops a dull one back into place. AllowSharpen returns false until the
 * pencil is back at rest.
 */
using UnityEngine;
using DG.Tweening;

public class ArtStory5_Pencil : MonoBehaviour {
	public Transform shadow;
	public Transform states;
	public GameObject dull;
	public GameObject sharp;

	public tk2dSprite dullShaft;
	public tk2dSprite sharpShaft;
	public Color[] colors;
	Randomizer randomizer;

	void Start () {
		Setup();
	}

	/// <summary>
	/// Runs on Start and on each page reset, and each call builds a new colour randomizer.
	/// </summary>
	public void Setup () {
		randomizer = new Randomizer();
		randomizer.AddColors(colors);

		ChangeColor();
		SetState(false);
		states.localPosition = Vector3.zero;
		shadow.localScale = Vector3.one * 2.5f;
	}

	public void SetState (bool isSharp) {
		dull.SetActive(!isSharp);
		sharp.SetActive(isSharp);
	}

	public void ChangeColor () {
		Color newColor = randomizer.RandomColor();
		dullShaft.color = newColor;
		sharpShaft.color = newColor;
	}

	public bool AllowSharpen () {
		// states sits at y 0 after Setup and after ShowNew's drop ends, so sharpening waits for
		// the pencil to land.
		return (dull.activeSelf && states.localPosition.y == 0f);
	}

	public void Sharpen () {
		shadow.DOScale(Vector3.one * 0.5f, 0.5f).SetEase(Ease.Linear);
	}

	public void ShowNew (float delay) {
		SetState(true);

		Sequence moveSeq = DOTween.Sequence();

		moveSeq.AppendInterval(delay);
		moveSeq.AppendCallback(UpSound);
		moveSeq.Append(states.DOLocalMoveY(1000f, 0.5f).SetEase(Ease.InBack));
		// With a delay of 1, the pencil rises from 1 to 1.5 s, changes colour at 1.5 s, turns dull
		// at 2 s and drops from 2 to 2.5 s. The shadow shrinks and regrows alongside it.
		moveSeq.Insert(delay, shadow.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack));
		moveSeq.AppendCallback(ChangeColor);
		moveSeq.AppendInterval(0.5f);
		moveSeq.AppendCallback(()=> { SetState(false); });
		moveSeq.AppendCallback(DownSound);
		moveSeq.Append(states.DOLocalMoveY(0f, 0.5f).SetEase(Ease.OutBack));
		moveSeq.Insert(delay + 0.5f + 0.5f, shadow.DOScale(Vector3.one * 2.5f, 0.5f).SetEase(Ease.OutBack));
		moveSeq.Play();
	}

	void UpSound() {
		SoundManager.instance.PlaySound("sfx_art_5_up", "SFX", "Art");
	}
	void DownSound() {
		SoundManager.instance.PlaySound("sfx_art_5_down", "SFX", "Art");
	}
}
