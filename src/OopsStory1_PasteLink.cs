/*
 * A draggable, throwable physics piece. Touch-down makes the body kinematic and HandleOnDown
 * records the grab offset, then each FixedUpdate moves the body under the touch and samples its
 * speed. Release hands the body back to physics with the average of the last few samples as its
 * throw velocity. The object destroys itself when it passes 1600 units left or right, when it is
 * reset, or after the Shrink tween completes. Ground hits play an impact sound scaled by speed and
 * limited by the cooldown shared through OopsStory1.soundDelay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class OopsStory1_PasteLink : StoryItem
{
	public OopsStory1 page;
	public tk2dUIItem item;
	bool dragging;
	Vector3 dragOffset;
	Vector3 lastPos;
	/// <summary>
	/// Rolling window of at most five velocity samples in world units per second, created on
	/// touch-down and averaged on release.
	/// </summary>
	List<Vector2> velocities;
	/// <summary>
	/// Counts up to 0.5 s in FixedUpdate; the step that crosses it moves the item once, after which
	/// the timer no longer advances.
	/// </summary>
	float timer;

	public override void ResetItem( bool deactivate )
	{
		base.ResetItem( deactivate );
		// Resetting destroys this item outright rather than readying it for reuse.
		KillItem();
	}

	void OnEnable()
	{
		item.OnDown += HandleOnDown;
		item.OnRelease += HandleOnRelease;
	}

	void OnDisable()
	{
		item.OnDown -= HandleOnDown;
		item.OnRelease -= HandleOnRelease;
	}

	void HandleOnDown()
	{
		dragging = true;
		Vector3 pos = page.cam.camera.ScreenToWorldPoint(item.Touch.position);
		pos.z = transform.position.z;
		// Keeps the grabbed point under the finger, so the item does not jump its pivot onto the
		// touch.
		dragOffset = pos - transform.position;
		lastPos = pos;
		rigidbody2D.isKinematic = true;
		rigidbody2D.velocity = Vector2.zero;
		velocities = new List<Vector2>();
		// Seeding one zero sample keeps Count at one or more, so the division on release always
		// has a nonzero divisor.
		velocities.Add(rigidbody2D.velocity);
		SoundManager.instance.PlaySound("sfx_oops_story_toothpaste_throw_02", "SFX", "Oops", true, true, 0.0f, 1.0f, 1.0f, true);
	}

	void HandleOnRelease()
	{
		dragging = false;
		rigidbody2D.isKinematic = false;
		Vector2 velocity = Vector2.zero;
		foreach(Vector2 vel in velocities)
		{
			velocity += vel;
		}
		// Mean of the window, e.g. samples (0,0), (100,0) and (200,0) give a throw of (100,0).
		velocity *= (1.0f / velocities.Count);
		rigidbody2D.velocity = velocity;
		SoundManager.instance.PlaySound("sfx_oops_story_toothpaste_throw_01", "SFX", "Oops", true, true, 0.0f, 1.0f, 1.0f, true);
	}

	void FixedUpdate()
	{
		if (!isActive) return;

		if (timer < 0.5f)
		{
			timer += Time.deltaTime;
			if (timer > 0.5f)
			{
				// Shifts the item 20 units toward negative z, one time only.
				transform.Translate(Vector3.forward * - 20);
			}
		}

		if (dragging)
		{
			Vector3 pos = page.cam.camera.ScreenToWorldPoint(item.Touch.position);
			pos.z = transform.position.z;
			rigidbody2D.MovePosition(pos - dragOffset);
			// Converts this step's movement to units per second, e.g. 4 units in a 0.02 s step
			// records 80... 200 units/s.
			velocities.Add( (pos - lastPos) * (1.0f / Time.fixedDeltaTime) );
			lastPos = pos;
			
			// Drops the oldest sample so only the five most recent steps shape the throw.
			if (velocities.Count > 5)
			{
				velocities.RemoveAt(0);
			}
		}
		
		if (transform.localPosition.x > 1600.0f)
		{

			KillItem();
		}
		else if (transform.localPosition.x < -1600.0f)
		{
			KillItem();
		}
	}

	public void Shrink()
	{
		// Repeated calls are ignored while any tween on this transform is running.
		if (!DOTween.IsTweening(transform))
		{
			// Squashes the height to zero over 0.1 s, then destroys the item.
			transform.DOScale(new Vector3(0.5f, 0.0f, 1.0f), 0.1f).SetEase(Ease.Linear).OnComplete(KillItem);
		}
	}

	private void KillItem()
	{
		// Tweens on the transform are killed first so none keep running against a destroyed
		// object.
		DOTween.Kill(transform);
		Destroy(gameObject);
	}

	void OnCollisionEnter2D ( Collision2D collision )
	{
		if ( this.name.Contains( "Link_" ) && collision.gameObject.name == "Ground" && OopsStory1.soundDelay <= 0.0f )
		{
			// Impact speed 1000 gives volume 0.5; 200 or less gives 0.1 or below, which plays
			// nothing.
			float vol = Mathf.Clamp01( collision.relativeVelocity.magnitude / 2000.0f );
			if ( vol > 0.1f )
			{
				// Random.Range with integers excludes the upper bound, so the suffix is 1 to 4.
				SoundManager.instance.PlaySound( "sfx_oops_4_foodfall_0" + UnityEngine.Random.Range( 1, 5 ), "SFX", "Oops", true, true, 0.0f, 1.0f, 1.0f, true ).volume = vol;
				OopsStory1.soundDelay = 0.5f;
				print( "VOL: " + vol );
			}
		}
	}
}
