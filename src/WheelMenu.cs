/*
 * Lets the player spin a round menu. Dragging turns it by the pointer's angle around its centre,
 * and releasing hands the smoothed drag speed to a spin that slows down. A tick sound marks each
 * 10 degrees turned, and child buttons are set upright every frame. Once a drag turns the wheel 2
 * degrees, child presses are cleared so the drag does not also click a button. Organize and
 * Scatter place the buttons around or across the wheel.
 */
using UnityEngine;
using System;

public class WheelMenu : MonoBehaviour 
{
	const float kDragWeight = 0.5f;

	tk2dUIItem uiItem;
	bool mouseDown;
	bool unPress;
	Vector3 prevMousePos;

	float spinSpeed;
	float dragSpeed;
	float startAngle;

	GameObject buttonsGroup;

	float oldAngle;

	void OnEnable() 
	{
		buttonsGroup = transform.FindChild("Buttons").gameObject;
		uiItem = GetComponent<tk2dUIItem>();
		// The handler is removed in OnDisable, so enabling the menu again never adds it twice.
		uiItem.OnDownUIItem += OnDownUIItem;
	}

	void OnDisable() 
	{
		uiItem.OnDownUIItem -= OnDownUIItem;
	}

	void OnDownUIItem(tk2dUIItem item)
	{
		prevMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		startAngle = transform.localEulerAngles.z;
		spinSpeed = 0;
		dragSpeed = 0;
		unPress = false;

		mouseDown = true;
	}

	public void Spin(float amount)
	{
		spinSpeed += amount;
	}

	void Update () 
	{
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		transform.localEulerAngles += new Vector3(0, 0, spinSpeed * Time.deltaTime);
		
		spinSpeed *= 1 - Time.deltaTime;

		float diff;

		if(mouseDown)
		{
			diff = 0;

			float angle1 = Utilities_ZB.AngleFromPoints(transform.position, prevMousePos);
			float angle2 = Utilities_ZB.AngleFromPoints(transform.position, mousePos);
			
			diff = angle2 - angle1;

			// Wrapping keeps the step on the short way round, so a raw 350 becomes -10.
			if(diff > 180)
			{
				diff -= 360;
			}

			if(diff < -180)
			{
				diff += 360;
			}

			transform.localEulerAngles += new Vector3(0, 0, diff);
			
			dragSpeed = diff * kDragWeight + dragSpeed * (1 - kDragWeight);

			prevMousePos = mousePos;

			if(!unPress)
			{
				diff = startAngle - transform.localEulerAngles.z;

				if(diff > 180)
				{
					diff -= 360;
				}

				if(diff < -180)
				{
					diff += 360;
				}

				if(Mathf.Abs(diff) >= 2f)
				{
					tk2dUIManager.Instance.OverrideClearAllChildrenPresses(uiItem);

					unPress = true;
				}
			}

			if(Input.GetMouseButtonUp(0))
			{
				mouseDown = false;
				// dragSpeed is degrees per frame, blended half and half with its previous value.
				// Times 30, it becomes a spin in degrees per second.
				spinSpeed = dragSpeed * 30;
			}
		}

		float interval = 10;
		
		// oldAngle marks the last tick. For example, oldAngle 0 and angle 12 give one tick, and
		// oldAngle steps up to 20, the first multiple of 10 past the angle.
		diff = oldAngle - transform.localEulerAngles.z;
		
		if(diff >= 180)
		{
			diff -= 360;
		}
		
		if(diff <= -180)
		{
			diff += 360;
		}
		
		if(Mathf.Abs(diff) >= interval)
		{
			SoundManager.instance.PlaySound("mdenuwheel_tick", "SFX", "Pet");

			if(oldAngle > transform.localEulerAngles.z)
			{
				while(oldAngle > transform.localEulerAngles.z)
				{
					oldAngle -= interval;
				}
			}
			else if(oldAngle < transform.localEulerAngles.z)
			{
				while(oldAngle < transform.localEulerAngles.z)
				{
					oldAngle += interval;
				}
			}
		}

		// Reset always
		foreach(Transform t in buttonsGroup.transform)
		{
			t.eulerAngles = Vector3.zero;
		}
	}

	public void Scatter()
	{
		int offset = 500;

		foreach(Transform t in buttonsGroup.transform)
		{
			t.localPosition = new Vector3(UnityEngine.Random.Range(-offset, offset), UnityEngine.Random.Range(-offset, offset), t.localPosition.z);
			
			t.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
		}
	}

	public void Organize()
	{
		// With four buttons parts is 270, so offsets 0 to 3 give angles 0, 270, 540 and 810, which
		// are 90 degrees apart, before each button is pushed out by radius.
		float parts = 360 - (360f / (buttonsGroup.transform.childCount ));

		float offset = 0;

		float radius = 660;

		foreach(Transform t in buttonsGroup.transform)
		{
			t.localPosition = new Vector3(0, 0, t.localPosition.z);
			
			t.localEulerAngles = new Vector3(0, 0, offset * parts);
			
			t.localPosition += t.localRotation * Vector3.up * radius;
			
			t.localEulerAngles = Vector3.zero;
			
			offset++;
		}
	}
}
