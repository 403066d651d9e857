/*
 * Runs one toothbrush mini-event. Start spawns the character with its BrushStart marker, a hidden
 * brush item and a hidden, zero-scaled foam, then plays the intro; when the intro completes, the
 * menu is enabled. Once LoadItem shows the brush, holding it makes Update drag the item toward the
 * pointer, and bringing its BrushPoint near BrushStart starts brushing. While brushing, the
 * horizontal offset sets the mouth animation's position, and alternating strokes are scored into
 * currCompleted. A release or a full score stops brushing and tweens the mouth back to centre. At
 * a full score, that tween's completion runs the payoff, and when the payoff animation completes,
 * the game advances and this object and its children are destroyed.
 */
using UnityEngine;

using DG.Tweening;

public class OopsGame_Event_Toothbrush : MonoBehaviour
{
	public OopsGame GameManager;

	private FateAnimator FateItem;
	private FateAnimator FateOops;
	private FateAnimator FateFoam;

	private GameObject BubbleParticle;

	private tk2dUIItem CurrentItem;

	bool itemIsDown;

	private Transform BrushStart;
	bool isBrushing;
	/// <summary>
	/// Half-width of the brushing zone around BrushStart in x. brushDistanceY clamps pointer y
	/// while brushing, and the vertical stroke thresholds sit at half of it, ±25.
	/// </summary>
	float brushDistanceX = 300;
	float brushDistanceY = 50;
	float brushFoamOffsetY = 20;

	float currentTime;
	bool mouthReset;

	float blinkTimer;

	private bool isCompleted;
	/// <summary>
	/// Brushing score starting at 0; reaching 1 ends the event. Each scored horizontal stroke adds
	/// 0.05 and each vertical one adds 0.025, so twenty horizontal strokes alone finish it.
	/// </summary>
	private float currCompleted;

	/// <summary>
	/// The side last scored on each axis. A side scores only if it differs from the one just
	/// scored, so strokes must alternate.
	/// </summary>
	bool didBrushLeft;
	bool didBrushRight;
	bool didBrushUp;
	bool didBrushDown;

	float verticalEarned = 0.025f;
	float horizontalEarned = 0.05f;

	float bubbleTimer;
	float bubbleTime = 0.25f;

	/// <summary>
	/// Foam's horizontal travel for a full 0 to 1 sweep of the mouth animation.
	/// </summary>
	float brushDistanceFoam = 300;

	GameObject brushPoint;
	Vector3 prevBrushPos;

	AudioSource currAudio;
	/// <summary>
	/// Seconds left before the brushing sound fades; it is refreshed whenever the brush moves.
	/// </summary>
	float brushDelay;

	// Use this for initialization
	void Start()
	{
		LoadEvent();
	}

	void LoadEvent ()
	{
		// Kept as a prefab; SpawnBubble instantiates copies of it.
		BubbleParticle = OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Toothbrush_Bubble");

		GameObject newObject = null;

		newObject = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Toothbrush_Oops")) as GameObject;
		newObject.name = "Oops";

		newObject.transform.parent = transform;

		newObject.transform.localPosition = new Vector3(0, -300, 0);

		BrushStart = newObject.transform.Find("BrushStart");

		FateOops = newObject.transform.Find("FateOops").GetComponent<FateAnimator>();
		FateOops.AnimationCompleted += OopsAnimComplete;

		newObject = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Toothbrush_ItemToothbrush")) as GameObject;
		newObject.name = "ItemToothbrush";

		newObject.transform.parent = transform;
		newObject.transform.localPosition = new Vector3(0, 0, -25);
		newObject.SetActive(false);

		CurrentItem = newObject.GetComponent<tk2dUIItem>();
		FateItem = newObject.transform.Find("FateToothbrush").GetComponent<FateAnimator>();

		newObject = Instantiate(OopsGame_AssetBundleManager.instance.LoadOopsGameAsset("Toothbrush_FateFoam")) as GameObject;
		newObject.name = "FateFoam";

		newObject.transform.parent = transform;
		newObject.transform.localScale = Vector3.zero;
		// The foam rests just above BrushStart and 5 nearer in z, and StopBrushing tweens it back
		// here.
		newObject.transform.position = new Vector3(BrushStart.transform.position.x , BrushStart.transform.position.y + brushFoamOffsetY , BrushStart.transform.position.z - 5);
		newObject.SetActive(false);

		FateFoam = newObject.GetComponent<FateAnimator>();

		GameManager.DisableDefaultOops();

		FateOops.Play("ToothStart");

		brushPoint = CurrentItem.transform.Find("BrushPoint").gameObject;

		SoundManager.instance.PlaySound("Tooth start", "SFX", "Oops", true, true, 0, 1, 1, true);
	}

	void OopsAnimComplete (FateAnimator fateAnim , FateSequenceData fateData)
	{
		switch (fateData.name)
		{
			case "ToothStart":
				fateAnim.Play("ToothIdle" , FateLoopType.Loop);
				GameManager.MenuManager.EnableMenu();
			break;

			case "ToothPayoff":
				EventComplete();
			break;
		}
	}

	void Payoff ()
	{
		if (isCompleted == true)
			return;

		isCompleted = true;

		CleanItem();

		FateOops.ResetLayerVisibility();

		FateOops.Play("ToothPayoff");

		SoundManager.instance.PlaySound("Tooth payoff", "SFX", "Oops", true, true, 0, 1, 1, true);
	}

	void EventComplete ()
	{
		GameManager.MenuManager.PlayCompleteVO();

		GameManager.NextEvent(false);

		CleanEvent();
	}

	void CleanItem ()
	{
		CurrentItem.OnDownUIItem -= HandleOnDownUIItem;
		CurrentItem.OnReleaseUIItem -= HandleOnReleaseUIItem;

		StopBrushing();
		StopItem();
		SnapItem();

		RemoveItem();
	}

	void RemoveItem ()
	{
		CurrentItem.GetComponent<OopsGame_Item>().Hide();
	}

	void CleanEvent ()
	{
		foreach (Transform t in transform)
		{
			Destroy(t.gameObject);
		}

		Destroy(gameObject);
	}

	public void LoadItem (Vector3 pos)
	{
		CurrentItem.OnDownUIItem += HandleOnDownUIItem;
		CurrentItem.OnReleaseUIItem += HandleOnReleaseUIItem;
		CurrentItem.transform.localScale = Vector3.one * 0.5f;
		CurrentItem.transform.position = new Vector3(pos.x , pos.y , CurrentItem.transform.position.z);
		CurrentItem.gameObject.SetActive(true);
		CurrentItem.gameObject.AddComponent<OopsGame_Item>();

		SnapItem();
	}

	void SnapItem ()
	{
		CurrentItem.transform.DOKill();

		CurrentItem.transform.DOLocalMove(new Vector3(GameManager.SnapPoint.localPosition.x, GameManager.SnapPoint.localPosition.y, CurrentItem.transform.localPosition.z),
										  0.5f).SetEase(Ease.OutCubic);
		CurrentItem.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
	}

	void StartItem ()
	{
		itemIsDown = true;
	}

	void StopItem ()
	{
		itemIsDown = false;
	}

	void HandleOnDownUIItem (tk2dUIItem obj)
	{
		StartItem();
	}

	void HandleOnReleaseUIItem (tk2dUIItem obj)
	{
		StopBrushing();
		StopItem();
		SnapItem();
	}

	void StartBrushing ()
	{
		// Brushing cannot restart after a full score.
		if (currCompleted >= 1)
			return;

		if (isBrushing == true)
			return;

		isBrushing = true;

		FateFoam.gameObject.SetActive(true);

		// Stroke sides reset with each brushing session, so the first stroke of a session scores
		// whichever side it reaches.
		didBrushLeft = false;
		didBrushRight = false;
		didBrushUp = false;
		didBrushDown = false;

		FateFoam.transform.localPosition = new Vector3(FateOops.transform.localPosition.x + 100 , FateOops.transform.localPosition.y + 150 , FateOops.transform.localPosition.z - 5);
		FateFoam.Play("FoamBrushing" , FateLoopType.Loop);
	}

	void StopBrushing ()
	{
		if (isBrushing == false)
			return;

		isBrushing = false;

		FateFoam.Play("FoamIdle" , FateLoopType.Loop);
		FateFoam.transform.DOKill();
		FateFoam.transform.DOMove(new Vector3(BrushStart.transform.position.x , BrushStart.transform.position.y + brushFoamOffsetY , BrushStart.transform.position.z - 5), 0.5f).SetEase(Ease.OutCubic);

		ResetMouth();
	}

	void ResetMouth ()
	{
		// Tweens from the current sequence time back to 0.5, the point Brushing uses for xDif 0,
		// over 0.5 s. The id lets a later reset kill this tween first, so only one tween drives
		// the spectrum.
		currentTime = FateOops.currentSequenceTime;

		DOTween.Kill("currentTime");

		DOTween.To(()=> currentTime, x=> currentTime = x, 0.5f, 0.5f).SetEase(Ease.OutCubic).OnUpdate(UpdateSequenceTime).OnComplete(UpdateSequenceComplete).SetId("currentTime");
	}

	void UpdateSequenceTime ()
	{
		FateOops.SetSequencePercent("ToothBrushSpectrum", currentTime);
	}

	void UpdateSequenceComplete ()
	{
		// Only a full score reaches the payoff here, after the mouth has recentred; otherwise the
		// face idles until brushing restarts.
		if (currCompleted >= 1)
		{
			FateFoam.transform.DOKill();
			FateFoam.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutCubic);

			Payoff();
		}
		else
		{
			FateOops.Play("ToothBrushingIdle" , FateLoopType.Loop);
		}
	}

	void Brushing ()
	{
		// Each move of more than 10 units replays the brush sound and sets a 0.1 s delay, and once
		// movement has stopped that long the sound fades out over 0.1 s. This runs before the
		// isBrushing check, so the fade still happens after brushing stops.
		if (brushDelay > 0)
		{
			brushDelay -= Time.deltaTime;

			if (brushDelay <= 0 && currAudio != null)
			{
				Utilities_ZB.FadeAudio(currAudio, 0.1f, 0, true);
			}
		}

		if (isBrushing == false)
			return;

		float xDif = brushPoint.transform.position.x - BrushStart.transform.position.x;
		float yDif = brushPoint.transform.position.y - BrushStart.transform.position.y;

		// Only within ±300 of BrushStart does the brush drive the mouth, the foam and the bubbles.
		if (xDif <= brushDistanceX && xDif >= -brushDistanceX)
		{
			SpawnBubbles();

			// Maps -300..300 to 0..1 along the ToothBrushSpectrum sequence. For example, xDif 150
			// gives 0.75, and the foam then sits (0.75-0.5)*300 = 75 to the right of BrushStart.
			float time = 0.5f + (xDif / brushDistanceX) * 0.5f;

			FateOops.SetSequencePercent("ToothBrushSpectrum", time);

			FateFoam.transform.position = new Vector3(BrushStart.transform.position.x + (time - 0.5f) * brushDistanceFoam, BrushStart.transform.position.y + brushFoamOffsetY , BrushStart.transform.position.z - 5);
		}

		// Crossing -150 or +150 scores once; that side then cannot score again until the other
		// side has.
		if (xDif <= -(brushDistanceX * 0.5f) && didBrushLeft == false)
		{
			didBrushLeft = true;
			didBrushRight = false;
			currCompleted += horizontalEarned;
		}
		else if (xDif >= (brushDistanceX * 0.5f) && didBrushRight == false)
		{
			didBrushLeft = false;
			didBrushRight = true;
			currCompleted += horizontalEarned;
		}

		// Vertical strokes count only near the middle, where |xDif| is under 150, with thresholds
		// at ±25 in y.
		if (Mathf.Abs(xDif) < (brushDistanceX * 0.5f))
		{
			if (yDif <= -(brushDistanceY * 0.5f) && didBrushUp == false)
			{
				didBrushUp = true;
				didBrushDown = false;
				currCompleted += verticalEarned;
			}
			else if (yDif >= (brushDistanceY * 0.5f) && didBrushDown == false)
			{
				didBrushUp = false;
				didBrushDown = true;
				currCompleted += verticalEarned;
			}
		}

		FateFoam.transform.DOKill();
		// Foam grows with the score, from 0.5 at 0 to 1.25 at 1.
		FateFoam.transform.DOScale(Vector3.one * (currCompleted * 0.75f + 0.5f), 0.25f).SetEase(Ease.OutCubic);

		// CleanItem stops brushing, so the payoff follows from the mouth-reset tween rather than
		// from here.
		if (currCompleted >= 1)
		{
			CleanItem();
		}

		if (Vector2.Distance(prevBrushPos, brushPoint.transform.position) > 10)
		{
			prevBrushPos = brushPoint.transform.position;

			currAudio = SoundManager.instance.PlaySound("Oops_toothbrush", "SFX", "Oops", false, true, 0, 1, 1, true);
			brushDelay = 0.1f;
		}
	}

	void SpawnBubbles ()
	{
		bubbleTimer -= Time.deltaTime;

		// Spawns one bubble every 0.25 s while the brush is in range.
		if (bubbleTimer <= 0)
		{
			bubbleTimer = bubbleTime;

			SpawnBubble();
		}
	}

	void SpawnBubble ()
	{
		GameObject newBubble = Instantiate(BubbleParticle) as GameObject;
		newBubble.name = "BubbleParticle";

		newBubble.transform.parent = transform;
		// Parented here so CleanEvent also destroys any leftover bubbles, and placed 4 nearer in z
		// than the character.
		newBubble.transform.position = new Vector3(FateFoam.transform.position.x , FateFoam.transform.position.y , FateOops.transform.position.z - 4);
		newBubble.transform.localScale = Vector3.one * 0.5f;
	}

	void OopsBlink ()
	{	
		if (FateOops == null)
			return;

		blinkTimer -= Time.deltaTime;
		if (blinkTimer <= 0)
		{
			// Uses a random 0.25 to 3 s interval, with the eyes shown closed during its last 0.125
			// s.
			blinkTimer = Random.Range(0.25f , 3);
		}

		bool visible = blinkTimer < 0.125f;

		FateOops.SetLayerVisibility("BLINK R" , visible);
		FateOops.SetLayerVisibility("BLINK L" , visible);
		FateOops.SetLayerVisibility("Eye Oval" , !visible);
	}

	// Update is called once per frame
	void Update()
	{
		if (itemIsDown == true)
		{
			// While held, the item eases toward the pointer by deltaTime*20 of the gap each frame.
			// While brushing, y is clamped to BrushStart ± 50.
			Vector3 mpos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			if (isBrushing == true)
			{
				if (mpos.y > BrushStart.transform.position.y + brushDistanceY)
					mpos.y = BrushStart.transform.position.y + brushDistanceY;

				if (mpos.y < BrushStart.transform.position.y - brushDistanceY)
					mpos.y = BrushStart.transform.position.y - brushDistanceY;
			}

			CurrentItem.transform.position = Vector3.Lerp(CurrentItem.transform.position , new Vector3(mpos.x , mpos.y , CurrentItem.transform.position.z) , Time.deltaTime * 20);
		}

		OopsBlink();

		if (isBrushing == true)
		{
			// The name checks keep each looping state from restarting every frame. Brushing takes
			// priority over held, and held over released.
			if (FateItem.currentSequence.name != "ToothBrushingScrub")
			{
				FateItem.Play("ToothBrushingScrub" , FateLoopType.Loop); 
			}
		}
		else if (itemIsDown == true && FateItem.currentSequence.name != "Static")
		{
			FateItem.Play("Static");
		}
		else if (itemIsDown == false && FateItem.currentSequence.name != "StaticIcon")
		{
			FateItem.Play("StaticIcon");
		}

		float difX = Mathf.Abs(brushPoint.transform.position.x - BrushStart.transform.position.x);
		float difY = Mathf.Abs(brushPoint.transform.position.y - BrushStart.transform.position.y);

		// Brushing starts only within 100 in x and 50 in y of BrushStart, a narrower zone than the
		// ±300 it may then range over.
		if (difX <= 100 && difY <= 50 && itemIsDown == true)
		{
			StartBrushing();
		}

		Brushing();
	}
}
