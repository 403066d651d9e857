/*
 * Fans the child tool choices out into a grid and back. ExpandChoices tweens each child from the
 * center offset and enables its clicks. CollapseChoices tweens them back, disables clicks and sets
 * the Paint sprite's color. choicesOpen turns a repeat expand into a collapse.
 */
using UnityEngine;
using DG.Tweening;


public class ArtUIItem : MonoBehaviour 
{
	public Color toolColor = Color.white;
	private const float toolTweenSpeed = 0.3f;
	private const float toolSpacing = 250;
	private const float toolStartLoc = -70;
	private const float toolEndLoc = 550;
	private tk2dUIItem uiItem;
	public Vector3 centerOffset;
	public bool choicesOpen;

	void OnEnable()
	{
		uiItem = GetComponent<tk2dUIItem>();
		// Subscribing here and unsubscribing in OnDisable keeps the handler from being added twice
		// when the object is re-enabled.
		uiItem.OnClickUIItem += ArtGame.ClickedItem;
	}

	void OnDisable ()
	{
		uiItem.OnClickUIItem -= ArtGame.ClickedItem;
	}

	public void ExpandChoices()
	{
		if (choicesOpen)
		{
			CollapseChoices();
			return;
		}

		SoundManager.instance.PlaySound("sfx_tool_select_01", "SFX","Art",true,true);
		int i = 0;
		foreach (Transform choice in transform)
		{
			DOTween.Kill(choice.transform);
			choice.transform.localPosition = new Vector3(0, 0, 1) + centerOffset;
			// i/4*4 rounds down to a multiple of 4, so every fourth choice starts a new column 100
			// left. For example, i=5 moves x by -400 and gives y = 550 - 1*250 = 300.
			choice.transform.DOMove(new Vector3(choice.transform.position.x - (i/4*4)*100, toolEndLoc - ((i) - (i/4*4)) * toolSpacing, choice.transform.position.z), toolTweenSpeed).SetEase(Ease.OutBack);
			choice.gameObject.SetActive(true);
			choice.GetComponent<tk2dUIItem>().enabled = true;
			i++;
		}
		choicesOpen = true;
	}

	public void CollapseChoices(string popupName = "")
	{
		if (!choicesOpen)
			return;
		if(ArtGame.currentTool.name == "Paint") {
			// Any popupName not matched below, including the default empty string, leaves Red.
			string color = "Red";
			switch(popupName) {
				case "Paint0":
					color = "Yellow";
					break; 
				case "Paint1":
					color = "Blue";
					break; 
				case "Paint2":
					color = "Red";
					break; 
				case "Paint3":
					color = "Green";
					break; 
			}
			ArtGame.currentTool.GetComponent<tk2dSprite>().SetSprite("Paint-" + color);
		}
		int i = 0;
		foreach (Transform choice in transform)
		{
			Tweener tween = choice.DOLocalMove(new Vector3(0, 0, 1) + centerOffset, toolTweenSpeed).SetEase(Ease.InBack);
			// All tweens have the same duration, so the first one completing is enough to hide
			// every choice.
			if (i == 0)
				tween.OnComplete(HideChoices);
			choice.GetComponent<tk2dUIItem>().enabled = false;
			i++;
		}

		choicesOpen = false;
	}

	public void HideChoices()
	{
		foreach (Transform choice in transform)
		{
			choice.gameObject.SetActive(false);
		}
	}
}
