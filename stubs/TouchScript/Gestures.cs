// Stand-in for TouchScript.Gestures (TouchScript gesture library): Tap and Flick recognised from the mouse pointer over the object's collider.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Gestures
{
	public abstract class Gesture : MonoBehaviour
	{
		protected bool tracking;
		protected Vector2 startPosition;
		protected float startTime;

		protected virtual void Update()
		{
			// Reads only the mouse and its left button here; TouchScript gathers pointers from its
			// input sources, touches included.
			Vector2 p = Input.mousePosition;
			if (Input.GetMouseButtonDown(0) && HitTest(p)) {
				tracking = true;
				startPosition = p;
				startTime = Time.time;
				Began(p);
			}
			else if (tracking && Input.GetMouseButtonUp(0)) {
				tracking = false;
				Ended(p);
			}
			else if (tracking) Moved(p);
		}

		protected virtual void Began(Vector2 p) { }
		protected virtual void Moved(Vector2 p) { }
		protected abstract void Ended(Vector2 p);

		protected bool HitTest(Vector2 screen)
		{
			Camera cam = Camera.main;
			if (cam == null) return false;
			Vector3 w = cam.ScreenToWorldPoint(screen);
			Collider2D c2 = GetComponent<Collider2D>();
			if (c2 != null && c2.enabled) return Inside(c2.bounds, w);
			Collider c = GetComponent<Collider>();
			return c != null && c.enabled && Inside(c.bounds, w);
		}

		/// <summary>
		/// Tests only the collider's axis-aligned box in x and y, unlike TouchScript, which hits
		/// against the collider's actual shape.
		/// </summary>
		static bool Inside(Bounds b, Vector3 w) { return w.x >= b.min.x && w.x <= b.max.x && w.y >= b.min.y && w.y <= b.max.y; }
	}

	public class TapGesture : Gesture
	{
		public float TimeLimit = 0.5f;
		public float DistanceLimit = 20f;
		public event EventHandler<EventArgs> Tapped;

		protected override void Ended(Vector2 p)
		{
			if (Time.time - startTime <= TimeLimit && (p - startPosition).magnitude <= DistanceLimit && HitTest(p) && Tapped != null) Tapped(this, EventArgs.Empty);
		}
	}

	public class FlickGesture : Gesture
	{
		public enum GestureDirection { Any, Horizontal, Vertical }
		public GestureDirection Direction;
		public float FlickTime = 0.1f;
		public float MinDistance = 40f;
		public Vector2 ScreenFlickVector { get; private set; }
		public float ScreenFlickTime { get; private set; }
		public event EventHandler<EventArgs> Flicked;
		List<KeyValuePair<float, Vector2>> samples = new List<KeyValuePair<float, Vector2>>();

		protected override void Began(Vector2 p) { samples.Clear(); Moved(p); }
		protected override void Moved(Vector2 p)
		{
			samples.Add(new KeyValuePair<float, Vector2>(Time.time, p));
			while (samples.Count > 1 && samples[1].Key <= Time.time - FlickTime) samples.RemoveAt(0);
		}
		protected override void Ended(Vector2 p)
		{
			Moved(p);
			Vector2 v = p - samples[0].Value;
			if (Direction == GestureDirection.Horizontal) v.y = 0;
			else if (Direction == GestureDirection.Vertical) v.x = 0;
			ScreenFlickVector = v;
			ScreenFlickTime = Time.time - samples[0].Key;
			if (v.magnitude >= MinDistance && Flicked != null) Flicked(this, EventArgs.Empty);
		}
	}
}
