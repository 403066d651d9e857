/*
 * Shows an oven countdown that pulses and beeps each time its whole-second value changes, and on
 * the last tick moves the oven off, brings the cookie plate on, drops the Noodleneck instance into
 * its cookie-eating position and rings the bell.
 */
using UnityEngine;
using DG.Tweening;

public class OvenTimer : MonoBehaviour {
	#region Variables
	private const float countdownScale = 1.7f;

	public tk2dTextMesh textMesh;

	private float countdown;

	//////////Particles//////////
	private ParticleSystem smokePfx;
	private ParticleSystem smoke2Pfx;
	private int particleCount;
	//////////Particles//////////

	#endregion
	
	
	#region Functions
	void Start() {
		textMesh = transform.FindChild("Timer").gameObject.GetComponent<tk2dTextMesh>();

		//////////Particles//////////
		smokePfx = transform.FindChild("SmokePFX").gameObject.GetComponent<ParticleSystem>();
		smoke2Pfx = transform.FindChild("Smoke2PFX").gameObject.GetComponent<ParticleSystem>();
		//////////Particles//////////

	}

	void Update() {
		if(countdown > 0){
			float seconds = countdown;
			countdown -= 1 * Time.deltaTime;
			if((int)seconds != (int)countdown){
				textMesh.text = ((int)countdown).ToString();
				textMesh.transform.DOScale(new Vector3(countdownScale, countdownScale, 1), 0.25f).From();
				if(countdown < 1){
					BakeryGame.oven.transform.DOLocalMove( BakeryGame.oven.GetComponent<PositionAssistant>().offscreenPos, 0.5f).SetEase(Ease.InBack).SetDelay(0.25f);
					BakeryGame.cookiePlate.transform.DOLocalMove( BakeryGame.cookiePlate.GetComponent<PositionAssistant>().onscreenPos, 0.5f).SetDelay(0.5f);
					Noodleneck.instance.transform.DOLocalMoveY(Noodleneck.instance.transform.localPosition.y - 550, 0.25f).SetEase(Ease.InBack).OnComplete(Noodleneck.EatCookiesPosition);
					SoundManager.instance.PlaySound("sfx_oven_bell_01", "SFX", "Noodle", true, false);
					SoundManager.instance.PlaySound("sfx_plate_knock_01", "SFX", "Noodle", true, false, 0.65F);
				}
				else {
					SoundManager.instance.PlaySound("oven_beep", "SFX", "Noodle");
				}
			}
		}

		//////////Particles//////////
		particleCount = smokePfx.particleCount + smoke2Pfx.particleCount;
		//////////Particles//////////

	}

	public void Countdown(int seconds) {
		// The extra 1.5 s holds the first number: Countdown(3) starts at 4.5, shows 3, shows 3
		// again at 3.99, then 2, 1 and finally 0, which below 1 triggers the finish once; casting
		// truncates toward zero, so later negatives still read 0 and nothing repeats.
		countdown = seconds + 1.5f;
		textMesh.text = seconds.ToString();
	}

	#endregion

}
