/*
 * Shows the player's unlocked trophies one at a time on a sliding conveyor. Start builds the
 * unlocked list from PlayerPrefs flags in a fixed order, hides the paging buttons when there is at
 * most one trophy, and loads the first one. GoNext and GoBack slide the current trophy out and a
 * newly loaded one in by 2656 units. isAnimating blocks clicks until the conveyor tween calls
 * ReturnToStart, which snaps the conveyor back and shows the gift button again.
 */
using DG.Tweening;
using UnityEngine;

public class TrophyScreen : MonoBehaviour
{
	public CodeInput codeInput;
	public tk2dSprite GiftItem;
	public GameObject GiftOverlay;
	public tk2dUIItem[] items;
	public tk2dTextMesh trophyTxt;
	public Transform conveyor;
	/// <summary>
	/// Restored after each slide, which makes the conveyor look endless.
	/// </summary>
	private Vector3 localConveyorStart;
	/// <summary>
	/// True from a paging click until the conveyor tween completes; every click is ignored
	/// meanwhile.
	/// </summary>
	private bool isAnimating;
	private GameObject CurrentTrophy;
	/// <summary>
	/// Index into unlocked; it wraps in both directions.
	/// </summary>
	private int currTrophy;
	private System.Collections.Generic.List<string> unlocked;

	private void Start()
	{
		AnalyticsManager.LogScreen("Trophy");
		GiftItem.gameObject.SetActive(false);
		unlocked = new System.Collections.Generic.List<string>();
		if (PlayerPrefs.GetInt("ArtTrophy") > 0)
		{
			unlocked.Add("Art");
		}
		if (PlayerPrefs.GetInt("GoobertTrophy") > 0)
		{
			unlocked.Add("Goobert");
		}
		if (PlayerPrefs.GetInt("NoodleTrophy") > 0)
		{
			unlocked.Add("Noodle");
		}
		if (PlayerPrefs.GetInt("OopsTrophy") > 0)
		{
			unlocked.Add("Oops");
		}
		if (PlayerPrefs.GetInt("PetTrophy") > 0)
		{
			unlocked.Add("Pet");
		}
		foreach (tk2dUIItem item in items)
		{
			if (item.name == "Next Button" || item.name == "Back Button")
			{
				// With 0 or 1 trophies there is nothing to page through.
				if (unlocked.Count <= 1)
				{
					item.gameObject.SetActive(false);
				}
			}
		}
		localConveyorStart = conveyor.localPosition;
		LoadTrophy(currTrophy);
		UpdateGift();
		UpdateTrophyText();
		SoundManager.instance.PlayVoiceOver("Look At Your Trophys_3_Crumbsters", "All", 0f, false, false);
	}

	private void OnEnable()
	{
		foreach (tk2dUIItem item in items)
		{
			item.OnClickUIItem += HandleOnClickUIItem;
		}
	}

	private void OnDisable()
	{
		foreach (tk2dUIItem item in items)
		{
			item.OnClickUIItem -= HandleOnClickUIItem;
		}
	}

	private void HandleOnClickUIItem(tk2dUIItem obj)
	{
		if (isAnimating)
		{
			return;
		}
		switch (obj.name)
		{
		case "Gift Button":
			GiftOverlay.SetActive(true);
			break;
		case "Confirm Button":
			codeInput.Show();
			break;
		case "Cancel Button":
			GiftOverlay.SetActive(false);
			break;
		case "Next Button":
			GoNext();
			break;
		case "Back Button":
			GoBack();
			break;
		case "Trophy":
		{
			FateAnimator trophyAnim = obj.transform.Find("FateTrophy").GetComponent<FateAnimator>();
			// Avoids restarting Tap while it is already playing.
			if (!trophyAnim.IsPlayingSequence("Tap"))
			{
				trophyAnim.Play("Tap");
			}
			break;
		}
		}
	}

	private void DisableGift()
	{
		GiftItem.collider2D.enabled = false;
		// All gift tweens share the GiftItem id, so killing by id stops a running shrink or grow
		// before the next one starts.
		DOTween.Kill("GiftItem");
		DOTween.To(() => GiftItem.scale, delegate(Vector3 x)
		{
			GiftItem.scale = x;
		}, Vector3.zero, 0.25f).SetEase(Ease.InBack).SetId("GiftItem");
	}

	private void UpdateGift()
	{
		GiftItem.collider2D.enabled = true;
		DOTween.Kill("GiftItem");
		DOTween.To(() => GiftItem.scale, delegate(Vector3 x)
		{
			GiftItem.scale = x;
		}, Vector3.one, 0.25f).SetEase(Ease.OutBack).SetId("GiftItem");
	}

	private void LoadTrophy(int num, float offset = 0f)
	{
		// With no trophies unlocked, this returns without creating anything.
		if (num >= unlocked.Count)
		{
			print("Can't load trophy: " + num);
			return;
		}
		GameObject trophy = Object.Instantiate(Resources.Load<GameObject>("Trophies/" + unlocked[num] + "Trophy")) as GameObject;
		trophy.name = "Trophy";
		trophy.transform.parent = base.transform;
		trophy.transform.localPosition = Vector3.zero + Vector3.right * offset;
		CurrentTrophy = trophy;
		GameObject fateTrophy = trophy.transform.Find("FateTrophy").gameObject;
		// The trophy model is shifted 150 units left, its shadow sits under it at (-150, -30) with
		// z 1 behind it, and the count box sits at (360, 65) with z -1 in front.
		fateTrophy.transform.localPosition += Vector3.zero + Vector3.right * -150f;
		GameObject shadow = Object.Instantiate(Resources.Load<GameObject>("Trophies/TrophyShadow")) as GameObject;
		shadow.transform.SetParent(trophy.transform);
		shadow.transform.localPosition = new Vector3(-150f, -30f, 1f);
		GameObject countBox = Object.Instantiate(Resources.Load<GameObject>("Trophies/CountBox")) as GameObject;
		countBox.transform.SetParent(trophy.transform);
		countBox.transform.localPosition = new Vector3(360f, 65f, -1f);
		countBox.GetComponent<CountBox>().SetValue(PlayerPrefs.GetInt(unlocked[num] + "TrophyCount"));
		// The trophy is created at runtime, so its click is hooked up here instead of in OnEnable.
		trophy.GetComponent<tk2dUIItem>().OnClickUIItem += HandleOnClickUIItem;
	}

	private void GoNext()
	{
		isAnimating = true;
		DisableGift();
		GameObject current = CurrentTrophy;
		// SetRelative makes -2656 a shift from the current x. The outgoing trophy is destroyed
		// when its slide ends.
		current.transform.DOLocalMoveX(-2656f, 1f).SetEase(Ease.OutBack).OnComplete(delegate
		{
			KillObject(current);
		}).SetRelative();
		conveyor.DOLocalMoveX(-2656f, 1f).SetEase(Ease.OutBack).OnComplete(ReturnToStart)
			.SetRelative();
		currTrophy++;
		if (currTrophy >= unlocked.Count)
		{
			currTrophy = 0;
		}
		// The new trophy starts 2656 to the right and slides by the same amount, ending at x 0 as
		// the old one leaves.
		LoadTrophy(currTrophy, 2656f);
		UpdateTrophyText();
		CurrentTrophy.transform.DOLocalMoveX(-2656f, 1f).SetEase(Ease.OutBack).SetRelative();
	}

	private void GoBack()
	{
		isAnimating = true;
		DisableGift();
		GameObject current = CurrentTrophy;
		current.transform.DOLocalMoveX(2656f, 1f).SetEase(Ease.OutBack).OnComplete(delegate
		{
			KillObject(current);
		}).SetRelative();
		conveyor.DOLocalMoveX(2656f, 1f).SetEase(Ease.OutBack).OnComplete(ReturnToStart)
			.SetRelative();
		currTrophy--;
		if (currTrophy < 0)
		{
			currTrophy = unlocked.Count - 1;
		}
		// The new trophy starts at -2656 and slides right to 0.
		LoadTrophy(currTrophy, -2656f);
		UpdateTrophyText();
		CurrentTrophy.transform.DOLocalMoveX(2656f, 1f).SetEase(Ease.OutBack).SetRelative();
	}

	private void UpdateTrophyText()
	{
		if (unlocked.Count == 0)
		{
			trophyTxt.text = "0/0";
			return;
		}
		// Shown 1-based, so index 0 of 3 trophies reads 1/3.
		trophyTxt.text = (currTrophy + 1) + "/" + unlocked.Count;
	}

	private void ReturnToStart()
	{
		isAnimating = false;
		conveyor.localPosition = localConveyorStart;
		UpdateGift();
	}

	private void KillObject(GameObject obj)
	{
		Object.Destroy(obj);
		// Frees assets that are no longer referenced once the trophy is gone.
		Resources.UnloadUnusedAssets();
	}
}
