/*
 * Runs a cookie-feeding page. Pressing the pile makes one cookie that follows the touch, and its
 * velocity is estimated from movement so it flies under physics on release. While a cookie is
 * held, the noodle character opens its mouth. The bite area calls EatCookie to pull the cookie in,
 * then plays Bite, a random reaction and a voice line, and a Burp trigger fires the particles.
 * When idle, a random idle animation plays every 2 to 3 seconds, and thrown cookies that leave a
 * bounding box are destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class NoodleStory7 : StoryPage {
	
	public ParticleSystem[] particles;
	
	public FateAnimator noodle;
	
	public Collider2D biteArea;
	public ParticleSystem blast;
	
	public tk2dUIItem cookiePile;
	public Transform cookieHolder;
	public GameObject cookiePrefab;
	
	/// <summary>
	/// The cookie under the finger, or null when none is held; only one exists at a time.
	/// </summary>
	GameObject dragCookie;
	Vector2 previousPos;
	
	GameObject thrownCookie;
	
	/// <summary>
	/// Thrown cookies kept for cleanup; ResetPage destroys them and creates a new list.
	/// </summary>
	List<GameObject> cookies;
	
	/// <summary>
	/// Raised when nothing is held or in flight while the mouth is open, and used up when OpenIdle
	/// next completes.
	/// </summary>
	bool shouldClose = false;
	
	float idleTimer = 999;
	
	Randomizer reactions;
	Randomizer openRandomizer;
	Randomizer burpRandomizer;
	
	AudioSource charSound;
	
	
	protected override void AddHandlers () {
		base.AddHandlers();
		cookiePile.OnDown += HandleOnDown;
		cookiePile.OnRelease += HandleOnRelease;
		noodle.AnimationCompleted += HandleAnimation;
		noodle.AnimationEventTriggered += HandleTrigger;
	}
	
	protected override void RemoveHandlers () {
		base.RemoveHandlers();
		cookiePile.OnDown -= HandleOnDown;
		cookiePile.OnRelease -= HandleOnRelease;
		noodle.AnimationCompleted -= HandleAnimation;
		noodle.AnimationEventTriggered -= HandleTrigger;
	}
	
	protected override void SetupPage () {
		base.SetupPage();
		
		randomizer.AddString("Idle1");
		randomizer.AddString("Idle2");
		randomizer.AddString("OpenNod");
		
		reactions = new Randomizer();
		reactions.AddString("OpenBrows");
		reactions.AddString("OpenNod");
		reactions.AddString("Burp");
		
		openRandomizer = new Randomizer();
		openRandomizer.AddInts(1, 7);
		
		burpRandomizer = new Randomizer();
		burpRandomizer.AddInts(1, 5);
	}
	
	public override void ResetPage () {
		base.ResetPage();
		
		if (cookies != null) {
			while (cookies.Count > 0) {
				GameObject cookie = cookies[0];
				cookies.Remove(cookie);
				Destroy(cookie);
			}
		}
		
		cookies = new List<GameObject>();
		
		noodle.SetSequence("Idle1", 0, true, FateLoopType.Once);
		ResetIdle();
		
		foreach (ParticleSystem p in particles) {
			p.Stop();
		}
		
	}
	
	protected override void Update () {
		base.Update();
		
		if (!isActivePage) {
			return;
		}
		
		// Counts down only while the character is stopped on an idle sequence; at zero it plays a
		// random idle and sets a fresh 2 to 3 second delay.
		if (idleTimer > 0 && !noodle.IsPlaying() && IsIdle(noodle.currentSequence.name)) {
			idleTimer -= Time.deltaTime;
			
			if (idleTimer < 0) {
				string s = randomizer.RandomString();
				noodle.Play(s);
				PlayCharSound(s);
				ResetIdle();
			}
		}
		
		
		UpdateDrag();
		CheckCookies();
		
		// With no cookie held and none in flight, an open mouth is flagged to close after its
		// current OpenIdle.
		if (dragCookie == null && cookies.Count == 0) {
			if (noodle.currentSequence.name == "Open" || noodle.currentSequence.name == "OpenIdle") {
				shouldClose = true;
			}
		}
		
	}
	
	
	void PlayCharSound (string s) {
		if (charSound != null) {
			charSound.Stop();
		}
		// Stops the previous line so voices never overlap; a reaction "Burp" with number 2 plays
		// "char_noodle_7_Burp_02".
		charSound = SoundManager.instance.PlaySound("char_noodle_7_" + s, "SFX", "Noodle", true, true);
	}
	
	void HandleAnimation (FateAnimator Animator, FateSequenceData sequence) {
		string sequenceName = string.Empty;
		
		// The chain goes Open, OpenIdle repeated until shouldClose, Close, then Idle1 held on
		// frame 0. Idle1 is not playing there, which lets the idle countdown run.
		if (sequence.name == "Open") {
			sequenceName = "OpenIdle";
			noodle.Play(sequenceName);
		}
		
		if (sequence.name == "OpenIdle") {
			if (shouldClose) {
				sequenceName = "Close";
				noodle.Play(sequenceName);
				shouldClose = false;
			} else {
				sequenceName = "OpenIdle";
				noodle.Play(sequenceName);
			}
		}
		
		if (sequence.name == "Close") {
			noodle.SetSequence("Idle1", 0, true, FateLoopType.Once);
		}
		
		if (sequence.name == "Bite") {
			ResetIdle();
			sequenceName = reactions.RandomString();
			noodle.Play(sequenceName);
			
			string s = sequenceName;
			
			// Only Burp has numbered sound variants; its number is formatted to two digits.
			if (sequenceName == "Burp") {
				s += "_" + burpRandomizer.RandomInt().ToString("00");
			}
			
			PlayCharSound(s);
		}
	}
	
	void HandleTrigger (FateAnimator animator, FateSequenceData Sequence, FateTriggerData trigger) {
		if (trigger.name == "Burp") {
			
			foreach (ParticleSystem p in particles) {
				p.Play();
			}
		}
	}
	
	void HandleOnDown () {
		
		if (dragCookie == null) {
			dragCookie = Instantiate(cookiePrefab) as GameObject;
			dragCookie.transform.parent = cookieHolder;
			dragCookie.SetLayerRecursive(cookieHolder.gameObject.layer);
			
			Vector3 screenPoint = cam.camera.ScreenToWorldPoint(cookiePile.Touch.position);
			screenPoint.z = cookieHolder.position.z;
			
			dragCookie.transform.position = screenPoint;
			
			previousPos = screenPoint;
			
			// The mouth opens only when the character is stopped or on an idle sequence, so Open,
			// OpenIdle, Bite and Close are not interrupted.
			if (!noodle.IsPlaying() || IsIdle(noodle.currentSequence.name)) {
				shouldClose = false;
				string sequenceName = "Open";
				noodle.Play(sequenceName);
				
				PlayCharSound(sequenceName + "_" + openRandomizer.RandomInt().ToString("00"));
			}
			
			Interaction();
		}
	}
	
	void ResetIdle () {
		idleTimer = Random.Range(2f, 3f);
	}
	
	void UpdateDrag () {
		
		if (dragCookie != null) {
			Vector3 screenPoint = cam.camera.ScreenToWorldPoint(cookiePile.Touch.position);
			screenPoint.z = cookieHolder.position.z;
			
			dragCookie.transform.position = screenPoint;
			
			// The frame's movement divided by deltaTime gives a speed, which is averaged half and
			// half with the last velocity. 10 units in 0.02 s is 500, and blended with 300 it
			// becomes 400, which the body keeps when release hands it to physics.
			dragCookie.rigidbody2D.velocity = Vector2.Lerp(((Vector2)screenPoint - previousPos) * 1 / Time.deltaTime, dragCookie.rigidbody2D.velocity, 0.5f);
			
			previousPos = screenPoint;
			
			if (!noodle.IsPlaying() || IsIdle(noodle.currentSequence.name)) {
				shouldClose = false;
				string sequenceName = "Open";
				noodle.Play(sequenceName);
				
				PlayCharSound(sequenceName + "_" + openRandomizer.RandomInt().ToString("00"));
			}
			
		}
		
	}
	
	bool IsIdle (string s) {
		if (s == "Idle1") { return true; }
		if (s == "Idle2") { return true; }
		if (s == "OpenNod") { return true; }
		if (s == "OpenBrows") { return true; }
		if (s == "Burp") { return true; }
		return false;
	}
	
	void CheckCookies () {
		if (cookies != null) {
			List<GameObject> remove = new List<GameObject>();
			
			foreach (GameObject cookie in cookies) {
				if (cookie != null) {
					
					Vector2 p = cookie.transform.localPosition;
					
					// The bounds are in holder-local units: x beyond ±5000, y above 5000 or below
					// -1000. Matches are collected first because removing from a list inside its
					// foreach throws.
					if (p.x > 5000 || p.x < -5000 || p.y > 5000 || p.y < -1000) {
						remove.Add(cookie);
					}
				}
			}
			
			while (remove.Count > 0) {
				cookies.Remove(remove[0]);
				Destroy(remove[0]);
				remove.RemoveAt(0);
			}
			
			remove = null;
		}
	}
	
	void HandleOnRelease () {
		if (dragCookie != null) {
			thrownCookie = dragCookie;
			// On release the cookie gets its collider and physics and joins the tracked list.
			thrownCookie.collider2D.enabled = true;
			thrownCookie.rigidbody2D.isKinematic = false;
			cookies.Add(thrownCookie);
			SoundManager.instance.PlaySound("sfx_noodle_7_cookie_toss_01", "SFX", "Noodle", true, true);
			dragCookie = null;
		}
	}
	
	public void EatCookie (NoodleStory7_Cookie cookie) {
		// A cookie is taken only while the character is stopped, in OpenIdle, or on an idle
		// sequence, so a Bite in progress is not restarted.
		if (!noodle.IsPlaying() || noodle.currentSequence.name == "OpenIdle" || IsIdle(noodle.currentSequence.name)) {
			
			if (dragCookie == cookie) {
				dragCookie = null;
			}
			
			cookie.rigidbody2D.isKinematic = true;
			cookie.collider2D.enabled = false;
			cookie.transform.DOScale(Vector3.one * 0.5f, 0.08f).SetEase(Ease.Linear);
			// Shrinks to half size and moves to the bite area in 0.08 s, with its collider already
			// off, then KillCookie plays the blast and removes it.
			cookie.transform.DOMove(biteArea.transform.position, 0.08f).SetEase(Ease.Linear).OnComplete(() => KillCookie(cookie));
			
			noodle.Play("Bite");
			
			if (charSound != null) {
				charSound.Stop();
			}
			
			SoundManager.instance.PlaySound("sfx_noodle_7_munch_01", "SFX", "Noodle", true, true);
		}
	}
	
	void KillCookie (NoodleStory7_Cookie cookie) {
		blast.Play();
		cookies.Remove(cookie.gameObject);
		Destroy(cookie.gameObject);
	}
	
}
