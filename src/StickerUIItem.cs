/*
 * Drags a sticker: presses go to ArtGame.ClickedItem, GrabWithMouse stores the offset from the
 * pointer, and Update then moves the sticker with the pointer, keeping its z, until the left
 * button is up.
 */
using UnityEngine;

public class StickerUIItem : MonoBehaviour
{
	private tk2dUIItem uiItem;
	private bool grabbed;
	private Vector3 grabOffset;

	void OnEnable()
	{
		uiItem = GetComponent<tk2dUIItem>();
		uiItem.OnDownUIItem += ArtGame.ClickedItem;
	}

	void OnDisable()
	{
		uiItem.OnDownUIItem -= ArtGame.ClickedItem;
	}

	public void GrabWithMouse()
	{
		grabOffset = transform.position - MousePoint();
		grabbed = true;
	}

	void Update()
	{
		if (!grabbed)
			return;
		if (!Input.GetMouseButton(0))
		{
			grabbed = false;
			return;
		}
		Vector3 pos = MousePoint() + grabOffset;
		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
	}

	Vector3 MousePoint()
	{
		return Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}
}
