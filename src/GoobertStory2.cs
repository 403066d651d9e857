/*
 * A horizontal drag handle drives the stir animation and pushes the pot bubbles. While dragging,
 * the handle is clamped between the left and right markers and eased toward the finger. Its
 * remaining gap to the finger sets how hard nearby bubbles are pushed and whether the slime loop
 * fades in. PlayIntro starts the pot loop, Goobert's breathing and a silent slime loop, and
 * ResetPage stops them all and returns the handle. SetupPage must run before ResetPage, because it
 * captures the handle's start position and the bubbles.
 */
using UnityEngine;
using DG.Tweening;

public class GoobertStory2 : StoryPage {

	public tk2dUIItem dragButton;
	public FateAnimator stir;
	public GoobertIdler goobertIdler;
	public Transform left;
	public Transform right;
	
	private bool dragging = false;
	private Vector3 originalPosition;
	private GoobertStory2_Bubble[] bubbles;
	private AudioSource potLoop;
	private AudioSource slimeLoop;
	
	protected override void AddHandlers () {
		base.AddHandlers();
		
		dragButton.OnDown += HandleOnDown;
		dragButton.OnRelease += HandleOnRelease;
	}
	
	protected override void RemoveHandlers () {
		base.RemoveHandlers();
		
		dragButton.OnDown -= HandleOnDown;
		dragButton.OnRelease -= HandleOnRelease;
	}
	
	protected override void SetupPage () {
		base.SetupPage();
		
		originalPosition = dragButton.transform.localPosition;
		
		bubbles = transform.GetComponentsInChildren<GoobertStory2_Bubble>(true);
	}
	
	public override void ResetPage () {
		base.ResetPage();
		
		SoundManager.instance.StopSound("sfx_goobert_2_pot_loop_01", "SFX", "Goobert");
		
		dragButton.transform.localPosition = originalPosition;
		UpdateGoobert();
		
		// The idler stays disabled between reset and intro, so Goobert only breathes while the
		// page plays.
		goobertIdler.enabled = false;
		goobertIdler.ResetBreathe();
		
		StopSlimeLoop();
	}
	
	public override void PlayIntro () {
		base.PlayIntro();
		
		SoundManager.instance.PlaySound("sfx_goobert_2_pot_loop_01", "SFX", "Goobert", false, true);
		
		goobertIdler.enabled = true;
		goobertIdler.Breathe();
		
		StartSlimeLoop();
	}
	
	protected override void Update () {
		base.Update();
		
		if (!isActivePage) {
			return;
		}
		
		if (dragging) {
			// Only x follows the finger; y and z are taken from the handle, so it slides along one
			// line.
			Vector3 screenPoint = cam.camera.ScreenToWorldPoint(dragButton.Touch.position);
			screenPoint.z = dragButton.transform.position.z;
			screenPoint.y = dragButton.transform.position.y;
			
			screenPoint.x = Mathf.Clamp(screenPoint.x, left.position.x, right.position.x);
			
			// Half the gap between the clamped finger and the handle: handle at x 100, finger at
			// 300 gives 100.
			var last = (screenPoint.x - dragButton.transform.position.x) * 0.5f;
			
			// Lerping by 0.5 moves the handle halfway to the finger each frame, so it eases in
			// rather than snapping.
			dragButton.transform.position = Vector3.Lerp(dragButton.transform.position, screenPoint, 0.5f);
			
			if (bubbles != null) {
				for (var i = 0; i < bubbles.Length; i++) {
					var pos = screenPoint.x - bubbles[i].transform.position.x;
					// The push falls off linearly with distance and is zero at 200 units or more.
					// With last 100 and a bubble 50 away, 100 * (1 - 0.25) * 10 = 750 is added;
					// the bubble clamps its own velocity.
					bubbles[i].velocity += last * (1 - Mathf.Clamp01(Mathf.Abs(pos) / 200)) * 10;
				}
			}
			
			// The slime sound is audible only while the handle still has ground to cover toward
			// the finger.
			if (Mathf.Abs(last) > 0) {
				FadeSlimeLoop(1);
			} else {
				FadeSlimeLoop(0);
			}
		} else {
			FadeSlimeLoop(0);
		}
		
		UpdateGoobert();
	}
	
	private void StartSlimeLoop () {
		slimeLoop = SoundManager.instance.PlaySound("sfx_goobert_3_slime_loop_01", "SFX", "Goobert", false, true);
		// Starts silent; Update raises it through FadeSlimeLoop.
		slimeLoop.volume = 0;
	}
	
	private void StopSlimeLoop () {
		if (slimeLoop) {
			slimeLoop.Stop();
		}
	}
	
	private void FadeSlimeLoop (float volume) {
		if (slimeLoop) {
			slimeLoop.DOFade(volume, 0.25f);
		}
	}
	
	public void React () {
		goobertIdler.React();
	}
	
	private void UpdateGoobert () {
		// 0 at the left marker and 1 at the right: with left 0, right 400 and handle 100, percent
		// is 0.25.
		var percent = (dragButton.transform.position.x - left.position.x) / (right.position.x - left.position.x);
		stir.SetSequencePercent(percent);
	}
	
	private void HandleOnDown () {
		dragging = true;
	}
	
	private void HandleOnRelease () {
		dragging = false;
		React();
	}

}
