/*
 * Drives a single paint nozzle: a press starts the tube's "Start" and the flow's "Descend"
 * sequences, and a release later stops both. The two animators then chain through completion
 * events: the end of tube "Start" raises OnPaint and loops "SquirtingLoop", and the end of flow
 * "Descend" loops "SplashLoop" and fires the first ripple. Further ripples come from animation
 * events on the ripples themselves, drawn round-robin from a pool of four instances. A release
 * only sets a flag, and Update turns it into the "End" sequences once the tube has left "Start"
 * and the flow is splashing.
 */
using UnityEngine;
using System;

public class ArtStory1_Nozzle : MonoBehaviour {
	public tk2dUIItem button;
	public Color[] colors;
	public FateAnimator paintTube;
	public FateAnimator paintFlow;
	public Transform rippleHolder;
	public FateAnimator ripplePrefab;
	[HideInInspector] public bool squirting;
	public Action<ArtStory1_Nozzle> OnPaint;
	
	/// <summary>
	/// Set by a release and cleared by an accepted press; Update acts on it only while the flow is
	/// in "SplashLoop".
	/// </summary>
	private bool shouldStop = true;
	private FateAnimator[] ripples;
	private int rippleIndex;

	
	#region setup

	void OnEnable () {
		this.button.OnDown += HandleOnDown;
		this.button.OnUp += HandleOnUp;

		this.paintTube.AnimationCompleted += HandleAnimator;
		this.paintFlow.AnimationCompleted += HandleAnimator;
	}
	
	void OnDisable () {
		this.button.OnDown -= HandleOnDown;
		this.button.OnUp -= HandleOnUp;
		
		this.paintTube.AnimationCompleted -= HandleAnimator;
		this.paintFlow.AnimationCompleted -= HandleAnimator;
	}

	public void ResetItem(){
		paintFlow.gameObject.SetActive(false);
		paintFlow.timeScale = 1.5f;
		paintTube.timeScale = 1.5f;
		// Each call darkens the shared tint 5% toward black, so repeated resets compound: white
		// becomes 0.95 grey, then about 0.90.
		Color paintColor = paintTube.tintColor;
		paintColor = Color.Lerp (paintColor, Color.black, 0.05f);
		paintTube.tintColor = paintColor;
		paintFlow.tintColor = paintColor;

		// The pool is built only on the first reset, so ripples keep the tint from that call;
		// later resets just hide them and rewind the index.
		if (ripples == null) {
			int rippleCount = 4;
			ripples = new FateAnimator[rippleCount];
			for( int i = 0; i < rippleCount; ++i ) {
				FateAnimator anim = Instantiate(this.ripplePrefab) as FateAnimator;
				anim.transform.parent = this.rippleHolder;
				anim.transform.localRotation = Quaternion.identity;
				anim.transform.localPosition = Vector3.zero;
				anim.transform.localScale = Vector3.one;
				anim.gameObject.SetActive(false);
				anim.AnimationCompleted += RippleComplete;
				anim.AnimationEventTriggered += RippleTrigger;
				anim.tint = true;
				anim.tintColor = paintColor;
				ripples[i] = anim;
			}
		}
		foreach( FateAnimator ripple in this.ripples ) {
			ripple.gameObject.SetActive(false);
		}
		this.rippleIndex = 0;
	}

	void RippleComplete( FateAnimator animator, FateSequenceData sequence ) {
		animator.gameObject.SetActive(false);
	}

	void RippleTrigger( FateAnimator animator, FateSequenceData sequence, FateTriggerData trigger ) {
		// Ripples keep spawning one another only while the flow is splashing or ending, so the
		// chain dies once the flow is hidden.
		if(this.paintFlow.IsPlayingSequence("SplashLoop") || this.paintFlow.IsPlayingSequence("End") ) {
			this.Ripple();
		}
	}

	void Ripple() {
		FateAnimator ripple = this.ripples[this.rippleIndex];
		ripple.gameObject.SetActive(true);
		ripple.Play("Ripple",0f);
	
		// Round-robin over the pool: with four ripples, the fifth call reuses slot 0 and restarts
		// it even if it is still playing.
		this.rippleIndex++;
		if( this.rippleIndex >= this.ripples.Length ) {
			this.rippleIndex = 0;
		}
	}
	#endregion
	// Use this for initialization
	void Start () {
		this.ResetItem();
	}
	
	// Update is called once per frame
	void Update () {
		// Waiting until the tube is past "Start" means an early release is deferred until OnPaint
		// has fired and the flow has reached "SplashLoop".
		if (this.shouldStop && this.paintTube.IsPlayingSequence("Start") == false && this.paintFlow.IsPlayingSequence( "SplashLoop" ) ) {
			this.paintFlow.Play ("End");
			this.paintTube.Play ("End");
			squirting = false;
			this.shouldStop = false;
			
		}
	}
	
	#region events
	void HandleOnDown ()
	{
		// Presses are ignored while the tube plays any sequence, including its loop, so a squirt
		// can't be restarted mid-cycle.
		if (this.paintTube.IsPlaying() == false) {
			this.paintFlow.gameObject.SetActive(true);
			this.paintFlow.Play ("Descend");
			this.paintTube.Play ("Start");
			this.shouldStop = false;
			squirting = true;
		}
	}
	
	void HandleOnUp ()
	{
		shouldStop = true;
	}
	
	void HandleAnimator (FateAnimator animator, FateSequenceData sequence)
	{
		if (animator == this.paintTube) {
			if (sequence.name == "Start") {
				if(this.OnPaint != null) {
					this.OnPaint(this);
				}
				this.paintTube.Play ("SquirtingLoop", FateLoopType.Loop);
			}
		}
		else if ( animator == this.paintFlow ) {
			if( sequence.name == "Descend" ) {
				this.paintFlow.Play ("SplashLoop",FateLoopType.Loop);
				this.Ripple();
			}
			else if ( sequence.name == "End" ) {
				this.paintFlow.gameObject.SetActive(false);
			}
		}
	}
	#endregion
}
