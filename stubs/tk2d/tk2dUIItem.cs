// Stand-in for 2D Toolkit's tk2dUIItem, tk2dUITouch and tk2dUIManager: items raise their events from the host's pointer (hit test of their collider seen by Camera.main) and from SimulateClick(); the manager raises them after every script's Update, on every screen.
using System;
using System.Collections.Generic;
using UnityEngine;

public struct tk2dUITouch
{
	public TouchPhase phase;
	public Vector2 position, deltaPosition;
	public float deltaTime;
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown, OnUp, OnClick, OnRelease;
	public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem, OnReleaseUIItem;
	public bool registerPressFromChildren;
	internal tk2dUIItem parentUIItem;
	internal bool isPressed;
	internal bool cleared;
	internal tk2dUITouch touch;

	public tk2dUITouch Touch { get { return touch; } }

	void OnEnable() { _ = tk2dUIManager.Instance; }

	public void UpdateParent()
	{
		parentUIItem = null;
		for (Transform t = transform.parent; t != null && parentUIItem == null; t = t.parent)
			parentUIItem = t.GetComponent<tk2dUIItem>();
	}

	internal void Press()
	{
		isPressed = true;
		if (OnDown != null) OnDown();
		if (OnDownUIItem != null) OnDownUIItem(this);
	}

	internal void Exit()
	{
		isPressed = false;
		if (OnUp != null) OnUp();
		if (OnUpUIItem != null) OnUpUIItem(this);
	}

	internal void Release()
	{
		if (isPressed)
		{
			Exit();
			if (OnClick != null) OnClick();
			if (OnClickUIItem != null) OnClickUIItem(this);
		}
		cleared = false;
		if (OnRelease != null) OnRelease();
		if (OnReleaseUIItem != null) OnReleaseUIItem(this);
	}

	public void SimulateClick()
	{
		touch = new tk2dUITouch { phase = TouchPhase.Began, position = Input.mousePosition };
		Press();
		touch.phase = TouchPhase.Ended;
		Release();
	}

	internal bool Covers(tk2dUIItem hit) { return hit != null && (hit == this || hit.transform.IsChildOf(transform)); }

	internal bool HitDepth(Camera cam, Vector2 screen, out float depth)
	{
		depth = 0f;
		Vector3 camPos = cam.transform.position;
		Collider c = GetComponent<Collider>();
		if (c != null && c.enabled)
		{
			Bounds b = c.bounds;
			Vector3 p = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, b.min.z - camPos.z));
			depth = b.min.z;
			return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
		}
		Collider2D c2 = GetComponent<Collider2D>();
		if (c2 == null || !c2.enabled)
			return false;
		depth = c2.transform.position.z;
		return c2.OverlapPoint(cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, depth - camPos.z)));
	}
}

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager instance;
	readonly List<tk2dUIItem> pressed = new List<tk2dUIItem>();
	tk2dUITouch touch;

	public static tk2dUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("[tk2dUI]");
				go.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad(go);
				instance = go.AddComponent<tk2dUIManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Only Camera.main is tested, and the hit with the smallest collider z wins; 2D Toolkit casts
	/// rays through its own UI cameras instead.
	/// </summary>
	internal static tk2dUIItem HitTest(Vector2 screen)
	{
		Camera cam = Camera.main;
		tk2dUIItem best = null;
		float bestDepth = float.MaxValue, depth;
		if (cam != null)
			foreach (tk2dUIItem item in FindObjectsOfType<tk2dUIItem>())
				if (item.HitDepth(cam, screen, out depth) && depth < bestDepth)
				{
					best = item;
					bestDepth = depth;
				}
		return best;
	}

	public void OverrideClearAllChildrenPresses(tk2dUIItem item)
	{
		foreach (tk2dUIItem p in pressed.ToArray())
			if (p != null && p != item && p.transform.IsChildOf(item.transform))
			{
				p.cleared = true;
				if (p.isPressed)
					p.Exit();
			}
	}

	void LateUpdate()
	{
		// Only the left mouse button is read, so there is a single pointer and no multi-touch,
		// unlike 2D Toolkit's UI, which also handles touches.
		bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0);
		if (!down && !up && !Input.GetMouseButton(0))
			return;
		Vector2 pos = Input.mousePosition;
		touch.deltaPosition = down ? Vector2.zero : pos - touch.position;
		touch.position = pos;
		touch.deltaTime = Time.deltaTime;
		touch.phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : touch.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
		pressed.RemoveAll(p => p == null);
		tk2dUIItem hit = HitTest(pos);
		if (down)
		{
			foreach (tk2dUIItem p in pressed.ToArray())
				p.Release();
			pressed.Clear();
			for (tk2dUIItem i = hit; i != null; i = i.parentUIItem != null && i.parentUIItem.registerPressFromChildren ? i.parentUIItem : null)
			{
				i.UpdateParent();
				i.touch = touch;
				pressed.Add(i);
				i.Press();
			}
			return;
		}
		foreach (tk2dUIItem p in pressed.ToArray())
		{
			if (p == null)
				continue;
			p.touch = touch;
			bool over = p.isActiveAndEnabled && p.Covers(hit);
			if (p.isPressed && !over)
				p.Exit();
			else if (!p.isPressed && over && !p.cleared)
				p.Press();
			if (up)
				p.Release();
		}
		if (up)
			pressed.Clear();
	}
}
