/*
 * Runs a horizontally scrolling menu of bubble items inside Container, between LeftBound and
 * RightBound. Start builds the items and hides them at once. EnableMenu shows them and plays the
 * voice line for the event component on GameManager's "Event" child; DisableMenu hides them again.
 * Pressing, dragging and releasing on this object's tk2dUIItem moves Container with momentum.
 * Update calls ArrangeItems every frame, which spaces the items by their percentVisible and then
 * either wraps them into an endless strip or centres them once they fit. Tapping an item pops it,
 * and popping the current event's item closes the menu and passes the item's position to that
 * event.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class OopsGame_Menu : MonoBehaviour
{
	public OopsGame GameManager;
	public OopsGame_MenuItem MenuItemPrefab;
	public Transform LeftBound;
	public Transform RightBound;

	public Transform Container;
	private tk2dUIItem MenuScroller;
	/// <summary>
	/// Filled by GenerateMenu with one item per entry of Items, in the same order; ArrangeItems and
	/// the click handlers index into it.
	/// </summary>
	private List<OopsGame_MenuItem> MenuItems;
	/// <summary>
	/// True from press to release while scrolling is enabled; MoveScroller drags only while it is
	/// true, and VelocityScroller glides only while it is false.
	/// </summary>
	private bool isDown;
	/// <summary>
	/// Pointer world position at press; the drag offset is measured from here.
	/// </summary>
	private Vector2 startPos;
	/// <summary>
	/// Set once the pointer moves minScrollDistance from the press point, and cleared only on the
	/// next press. While set, HandleOnClickUIItem ignores the release, so a drag does not pop an
	/// item.
	/// </summary>
	private bool didScroll;
	/// <summary>
	/// Container local position at press; MoveScroller adds the pointer's x offset to this.
	/// </summary>
	private Vector2 startPosition;
	private Vector2 prevPos;
	/// <summary>
	/// Momentum in world units per second; only x moves Container.
	/// </summary>
	private Vector2 velocity;
	private bool scrollEnabled;
	
	/// <summary>
	/// Slot spacing between item centres; GenerateMenu recomputes it from the bounds.
	/// </summary>
	private float menuOffset = 400;
	/// <summary>
	/// Each name chooses an icon sprite in Setup and is compared with GameManager.CurrentEvent in
	/// RemoveItem.
	/// </summary>
	private string[] Items = new string[] {"Clipper", "Dryer", "Hairbrush", "Lotion", "Razor", "Roller", "Sponge", "Spray", "Toothbrush"};
	
	private float minScrollDistance = 30f;
	private float velocityLimit = 5000f;
	
	private void Awake()
	{
		MenuScroller = GetComponent<tk2dUIItem>();
	}

	private void OnEnable()
	{
		MenuScroller.OnDownUIItem += HandleOnDownUIItem;
		MenuScroller.OnReleaseUIItem += HandleOnReleaseUIItem;
	}
	private void OnDisable()
	{
		MenuScroller.OnDownUIItem -= HandleOnDownUIItem;
		MenuScroller.OnReleaseUIItem -= HandleOnReleaseUIItem;
	}

	// Use this for initialization
	void Start ()
	{
		ResetMenu();
	}

	/// <summary>
	/// Rebuilds the items and snaps them hidden with percentVisible 0, so ArrangeItems leaves the
	/// layout alone until EnableMenu shows them.
	/// </summary>
	public void ResetMenu()
	{
		GenerateMenu();
		DisableMenu(true);
	}

	public void EnableMenu()
	{
		scrollEnabled = true;
		// From now on the spacing follows percentVisible, so the gap left by a popped item closes
		// as that item hides.
		updateSpacing = true;
		
		targetContainerX = 99999f;
		int count = 0;
		
		foreach (var item in MenuItems)
		{
			item.Show(UnityEngine.Random.Range(0f, 0.25f));
						
			count++;
		}

		PlayEventVO();
	}
	
	/// <summary>
	/// Each check runs on its own, so a voice line plays for every matching event component. Each
	/// check looks up the child named "Event" again.
	/// </summary>
	public void PlayEventVO()
	{
		if(GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Roller>())
		{
			SoundManager.instance.PlayVoiceOver ("Fuzzy Lets Find_1_Crumbsters", "Oops", 0f, false, false);
		}
		
		if(GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Hairbrush>())
		{
			SoundManager.instance.PlayVoiceOver ("Looks Like That Poor_1_Crumbsters", "Oops", 0f, false, false);
		}
		
		if(GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Toothbrush>())
		{
			SoundManager.instance.PlayVoiceOver ("Yikes Thats Some_1_Crumbsters", "Oops", 0f, false, false);
		}
		
		if(GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Sponge>())
		{
			SoundManager.instance.PlayVoiceOver ("Gross Lets Get That_1_Crumbsters", "Oops", 0f, false, false);
		}
		
		if(GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Razor>())
		{
			SoundManager.instance.PlayVoiceOver ("Whoa Hes A Hairy_2_Crumbsters", "Oops", 0f, false, false);
		}
		
		if(GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Clipper>())
		{
			SoundManager.instance.PlayVoiceOver ("My Those Are some_1_Crumbsters", "Oops", 0f, false, false);
		}
		
		if(GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Dryer>())
		{
			SoundManager.instance.PlayVoiceOver ("That Poor Little Guy_2_Crumbsters", "Oops", 0f, false, false);
		}
		
		if(GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Lotion>())
		{
			SoundManager.instance.PlayVoiceOver ("Squeaker Is Looking_3_Crumbsters", "Oops", 0f, false, false);
		}
		
		if(GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Spray>())
		{
			SoundManager.instance.PlayVoiceOver ("Whoa There Squeaker Feet_1_Crumbsters", "Oops", 0f, false, false);
		}
	}
	
	public void PlayCompleteVO()
	{
		SoundManager.instance.PlayVoiceOver ("Thats Better_3_Crumbsters", "Oops", 0f, false, false);
	}

	/// <summary>
	/// Also stops scrolling. When instant is false, items slide down while their percentVisible
	/// fades, and ArrangeItems turns that fade into gaps closing.
	/// </summary>
	public void DisableMenu(bool instant = false)
	{
		scrollEnabled = false;
		targetContainerX = 99999f;
		
		foreach (var item in MenuItems)
		{
			item.Hide(instant, UnityEngine.Random.Range(0f, 1f));
		}
	}

	private void HandleOnDownUIItem(tk2dUIItem obj)
	{
		// Presses are ignored while the menu is closed or centred.
		if (!scrollEnabled)
		{
			return;
		}
		// Clearing velocity makes a press stop any glide still running.
		velocity = Vector2.zero;
		startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		prevPos = startPos;
		startPosition = Container.localPosition;
		didScroll = false;
		isDown = true;
		
		targetContainerX = 99999f;
	}
	private void HandleOnReleaseUIItem(tk2dUIItem obj)
	{
		// Always ends the drag, even when scrolling is off. The velocity from the drag stays so
		// that VelocityScroller can carry it on.
		isDown = false;
		
		targetContainerX = 99999f;
	}
	
	private void GenerateMenu()
	{
		float width = (RightBound.position-LeftBound.position).x;
		// With width 1800, floor(1800/400) = 4, so menuOffset is 450. Every slot is then at least
		// 400 wide, and a whole number of slots fits between the bounds.
		menuOffset = width/Mathf.Floor(width/400f);
		
		// Destroys the old items so that a repeated ResetMenu does not stack duplicates.
		if (MenuItems != null)
		{
			foreach (var item in MenuItems)
			{
				Destroy(item.gameObject);
			}
		}
		MenuItems = new List<OopsGame_MenuItem>();
		for (int i = 0; i < Items.Length; i++)
		{
			OopsGame_MenuItem item = Instantiate(MenuItemPrefab) as OopsGame_MenuItem;
			item.gameObject.name = "MenuItem";
			item.transform.parent = Container;
			item.Setup(Items[i]);
			// Routes each item's release to HandleOnClickUIItem; UpdateParent follows the
			// reparenting under Container.
			item.item.OnUpUIItem += HandleOnClickUIItem;
			item.item.UpdateParent();
			
			MenuItems.Add(item);
		}
	}

	private void HandleOnClickUIItem(tk2dUIItem obj)
	{
		if (didScroll)
		{
			return;
		}
		// Finds the menu item whose tk2dUIItem raised the event; if none matches, nothing is
		// removed.
		OopsGame_MenuItem item = null;
		for (int i = 0; i < MenuItems.Count; i++)
		{
			OopsGame_MenuItem mItem = MenuItems[i];
			if (mItem.item == obj)
			{
				item = mItem;
			}
		}
		if (item != null)
		{
			RemoveItem(item);
		}
		
		targetContainerX = 99999f;
	}

	/// <summary>
	/// Matches by name, so every item with that name pops. Only when the name equals
	/// GameManager.CurrentEvent does the menu close and the event load; any other item just pops,
	/// and its animation then hides it.
	/// </summary>
	private void RemoveItem(OopsGame_MenuItem item)
	{
		for (int i = 0; i < MenuItems.Count; i++)
		{
			OopsGame_MenuItem mItem = MenuItems[i];
			if (mItem.itemName == item.itemName)
			{
				mItem.Pop();
				
				if (GameManager.CurrentEvent == mItem.itemName)
				{
					DisableMenu();
					// Calls LoadItem on each event component found, passing the popped bubble's
					// world position.
					if (GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Roller>())
						GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Roller>().LoadItem(mItem.item.transform.position);
					if (GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Hairbrush>())
						GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Hairbrush>().LoadItem(mItem.item.transform.position);
					if (GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Toothbrush>())
						GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Toothbrush>().LoadItem(mItem.item.transform.position);
					if (GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Sponge>())
						GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Sponge>().LoadItem(mItem.item.transform.position);
					if (GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Razor>())
						GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Razor>().LoadItem(mItem.item.transform.position);
					if (GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Clipper>())
						GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Clipper>().LoadItem(mItem.item.transform.position);
					if (GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Dryer>())
						GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Dryer>().LoadItem(mItem.item.transform.position);
					if (GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Lotion>())
						GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Lotion>().LoadItem(mItem.item.transform.position);
					if (GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Spray>())
						GameManager.transform.Find ("Event").GetComponent<OopsGame_Event_Spray>().LoadItem(mItem.item.transform.position);
				}
			}
		}
	}

	private void MoveScroller()
	{
		if (!isDown)
		{
			return;
		}
		
		// Container x follows the pointer's offset from the press every frame. Velocity and
		// didScroll change only once the pointer is 30 world units or more from the press point.
		Vector2 currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		float distance = Vector2.Distance(currentPos, startPos);
		if (distance >= minScrollDistance)
		{
			didScroll = true;
			
			// Averages this frame's pointer velocity with the previous one. For example, 100 units
			// moved in 0.02 s gives 5000, and averaged with 0 that becomes 2500.
			velocity = Vector2.Lerp(((currentPos-prevPos)*1f/Time.deltaTime), velocity, 0.5f);
			
			// Clamps to ±5000; the clamped vector drops y, which is never used.
			if (velocity.x > velocityLimit)
			{
				velocity = new Vector2(velocityLimit, 0f);
			}
			else if (velocity.x < -velocityLimit)
			{
				velocity = new Vector2(-velocityLimit, 0f);
			}
			
			prevPos = currentPos;
		}
		
		float posX = startPosition.x + (currentPos.x-startPos.x);
		
		Container.localPosition = new Vector3(posX, Container.localPosition.y, Container.localPosition.z);
	}

	private void VelocityScroller()
	{
		if (isDown)
		{
			return;
		}
		
		// After release, Container keeps moving by velocity.x and slows by 5% each frame: 1000,
		// then 950, then 902.5. The decay is per frame, not per second.
		Container.localPosition += Vector3.right * velocity.x * Time.deltaTime;
		velocity *= 0.95f;
	}
	
	private void Update () 
	{
		if (scrollEnabled)
		{
			MoveScroller();
			VelocityScroller();
		}
		// Runs even while scrolling is off, so show and hide tweens keep reflowing the layout.
		ArrangeItems();
	}
	
	/// <summary>
	/// Items from left to right as last laid out. It is null until the first ArrangeItems, which
	/// therefore takes the wrap branch.
	/// </summary>
	private List<OopsGame_MenuItem> currentOrder;
	
	/// <summary>
	/// Last x that Container was tweened to. Handlers reset it to 99999, which no computed target
	/// equals, so the next centring pass starts a fresh tween.
	/// </summary>
	private float targetContainerX = 99999f;
	
	bool updateSpacing;
	
	void ArrangeItems()
	{
		int Count = MenuItems.Count;
		
		OopsGame_MenuItem currLeftMost = null;
		OopsGame_MenuItem currRightMost = null;
		
		float posX = 0f;
		
		float minX = 0f;
		float maxX = 0f;
		
		int visibleItems = 0;
		
		// figure out leftmost and rightmost objects
		for (int i = 0; i < Count; i++)
		{
			OopsGame_MenuItem item = MenuItems[i];
			// Only fully visible items count here. minX and maxX start at 0, so the range always
			// includes 0.
			if (item.percentVisible == 1f)
			{
				visibleItems++;
				
				// figure out minx and maxx (for centering horizontally)
				if (item.transform.localPosition.x < minX)
				{
					minX = item.transform.localPosition.x;
				}
				if (item.transform.localPosition.x > maxX)
				{
					maxX = item.transform.localPosition.x;
				}
				if (currLeftMost == null || item.transform.localPosition.x < currLeftMost.transform.localPosition.x)
				{
					currLeftMost = item;
				}
				if (currRightMost == null || item.transform.localPosition.x > currRightMost.transform.localPosition.x)
				{
					currRightMost = item;
				}
			}
		}
		
		float maxWidth = (RightBound.position-LeftBound.position).x;
		// Number of whole slots between the bounds.
		int maxCount = Mathf.FloorToInt(maxWidth/menuOffset);
		
		// Centring branch: taken when the visible items fit in one fewer slot than the bounds
		// hold. With 1800 and 450, maxCount is 4, so this applies to 3 or fewer items.
		if (currentOrder != null && visibleItems <= maxCount-1)
		{
			// With every item hidden, the layout stays frozen.
			if (visibleItems > 0)
			{
				// Scrolling turns off, and the menu stays centred from then on.
				scrollEnabled = false;
				// Keeps currentOrder and lays items out from the current first item's x.
				posX = currentOrder[0].transform.localPosition.x;
				minX = posX;
				maxX = posX + (visibleItems-1) * menuOffset;
				
				Count = currentOrder.Count();
				for (int i = 0; i < Count; i++)
				{
					OopsGame_MenuItem item = currentOrder[i];
					Vector3 pos = item.transform.localPosition;
					pos.x = posX;
					item.transform.localPosition = pos;
					if (updateSpacing == true)
						posX += menuOffset * item.percentVisible;
					else
						posX += menuOffset;
				}
	
				// Example: first x 0, three visible, offset 450 gives maxX 900 and targetX -450.
				// The middle of 0..900 then lands on Container's origin.
				float targetX = -maxX + (maxX-minX)*0.5f;
				// we have extra room
	
				Vector3 containerPos = Container.localPosition;
				containerPos.x = targetX;
				// Tweens only when the target changes, so calling this every frame does not
				// restart the tween.
				if (targetX != targetContainerX)
				{
					targetContainerX = targetX;
					Container.DOLocalMoveX(targetContainerX, 0.5f).SetEase(Ease.InOutQuad);
				}
			}
		}
		else
		{
			// Wrap branch: lays items out again in MenuItems order, starting from 0.
			currentOrder = new List<OopsGame_MenuItem>();
			posX = 0f;
			for (int i = 0; i < Count; i++)
			{
				OopsGame_MenuItem item = MenuItems[i];
				Vector3 pos = item.transform.localPosition;
				pos.x = posX;
				item.transform.localPosition = pos;
				if (updateSpacing == true)
					posX += menuOffset * item.percentVisible;
				else
					posX += menuOffset;
				
				currentOrder.Add(item);
			}
	
			minX = 0;
			maxX = 0;
			
			// figure out visible items
			for (int i = 0; i < Count; i++)
			{
				OopsGame_MenuItem item = MenuItems[i];
				if (item.percentVisible > 0)
				{
					if (item.transform.localPosition.x < minX)
					{
						minX = item.transform.localPosition.x;
					}
					if (item.transform.localPosition.x > maxX)
					{
						maxX = item.transform.localPosition.x;
					}
				}
			}
	
			// Length of one loop: the span of partly visible items plus one slot. Nine full items
			// at 450 span 0..3600, which gives 4050.
			float currOffset = maxX-minX+menuOffset;
			
			if (scrollEnabled)
			{
				// Shifts Container by whole loops until its world x lies between the bounds, so
				// scrolling never runs out of items.
				Vector3 containerPos = Container.position;
				while (containerPos.x > RightBound.position.x)
				{
					containerPos.x -= currOffset;
				}
				while (containerPos.x < LeftBound.position.x)
				{
					containerPos.x += currOffset;
				}
				Container.position = containerPos;
			}
	
			posX = -menuOffset;
			// Walks from the last item down to index 1; index 0 is never moved. Each item at or
			// past RightBound goes before the first slot and to the front of currentOrder, so the
			// strip wraps around.
			for (int i = Count-1; i > 0; i--)
			{
				OopsGame_MenuItem item = MenuItems[i];
				if (item.transform.position.x >= RightBound.position.x)
				{
					Vector3 pos = item.transform.localPosition;
					pos.x = posX;
					item.transform.localPosition = pos;
					currentOrder.Remove(item);
					currentOrder.Insert(0, item);
					if (updateSpacing == true)
						posX -= menuOffset * item.percentVisible;
					else
						posX -= menuOffset;
				}
			}
		}
	}
}
