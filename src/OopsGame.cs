/*
 * Runs the Oops mini-game loop. Start loads saved progress, hooks the idle animator and builds the
 * event pools, then NextEvent picks the next event name and starts a two-second timer. Update
 * counts that timer and raises nextEventTrigger. The event is only spawned when an idle clip
 * finishes and GoIdle sees the flag, so an event never cuts into an idle clip. TriggerNextEvent
 * adds the matching event component to a new child object, and that component calls NextEvent when
 * done, which adds progress and either shows the trophy screen or loops again.
 */
using UnityEngine;

public class OopsGame : BaseGame 
{
	public Transform SnapPoint;
	public OopsGame_Menu MenuManager;
	public Randomizer DryerEvents;
	public Randomizer HairbrushEvents;
	public Randomizer RazorEvents;
	public Randomizer SpongeEvents;

	public string CurrentEvent = string.Empty;
	
	private FateAnimator DefaultOops;
	
	private FateAnimator CurrentObject;
	private FateAnimator CurrentOops;
	
	private tk2dUIItem CurrentItem;
	private bool itemIsDown;
	
	private bool nextEventTrigger;
	private bool nextEventEnabled;
	private float nextEventTimer;
	private float nextEventTime;
	
	private Randomizer randomEvent;
	private int prevIdle;

	/// <summary>
	/// Set in Awake, so other objects can reach it from their Start onward; the static
	/// ShowRoundOver relies on it.
	/// </summary>
	public static OopsGame instance { get; private set; }
	
	/// <summary>
	/// Progress that NextEvent adds for each finished event; the first call, from Start, adds none.
	/// </summary>
	private const float completionPerEvent = 0.038f;
	
	private void Awake () 
	{
		instance = this;
	}
	
	private void Start () 
	{
		AnalyticsManager.LogScreen ("Oops_Game");
		
		LoadGameProgress();
		
		DefaultOops = transform.Find("DefaultOops").GetComponent<FateAnimator>();
		DefaultOops.AnimationCompleted += AnimComplete;
		
		CreateEvents();
		
		NextEvent(true);

		ScreenFader.PlayScreenMusic (string.Empty);
	}
	
	private void OnEnable () 
	{
		AddListeners();
	}
	
	private void OnDisable () 
	{
		RemoveListeners();
	}
	
	private void AddListeners () 
	{
		// Only tk2dUIItem objects active when this runs are found, so items spawned later never
		// reach HandleButtonClick.
		tk2dUIItem[] items = FindObjectsOfType(typeof(tk2dUIItem)) as tk2dUIItem[];
		foreach (tk2dUIItem item in items) 
		{
			item.OnClickUIItem += HandleButtonClick;
		}
	}
	
	private void RemoveListeners () 
	{
		tk2dUIItem[] items = FindObjectsOfType(typeof(tk2dUIItem)) as tk2dUIItem[];
		foreach (tk2dUIItem item in items) 
		{
			item.OnClickUIItem -= HandleButtonClick;
		}
	}
	
	private void AnimComplete (FateAnimator fateAnim, FateSequenceData fateData) 
	{
		// Only the three idle clips chain into the next idle; any other clip played on DefaultOops
		// ends with no follow-up.
		switch (fateData.name) 
		{
		case "Idle1":
		case "Idle2":
		case "Idle3":
			GoIdle();
			break;
		}
	}
	
	private void GoIdle () 
	{
		// The flag is consumed only here, at an idle clip boundary, so the event spawns after both
		// the two-second timer and the current idle clip have finished.
		if (nextEventTrigger) 
		{
			nextEventTrigger = false;
			TriggerNextEvent();
		}
		
		// Integer Random.Range excludes the upper bound, giving 1, 2 or 3. The loop rerolls until
		// the pick differs from the last clip, so no idle plays twice in a row; prevIdle starts at
		// 0, so the first pick is unrestricted.
		int nextIdle = Random.Range(1, 4);
		while (nextIdle == prevIdle) 
		{ 
			nextIdle = Random.Range(1, 4);
		}
		
		DefaultOops.Play("Idle" + nextIdle);
		prevIdle = nextIdle;
	}
	
	private void CreateEvents () 
	{
		DryerEvents = new Randomizer();
		DryerEvents.AddString("SquirtFish");
		DryerEvents.AddString("RainCloud");
		DryerEvents.AddString("Sneeze");
		
		HairbrushEvents = new Randomizer();
		HairbrushEvents.AddString("Spider");
		HairbrushEvents.AddString("Lightning");
		HairbrushEvents.AddString("Balloons");
		
		RazorEvents = new Randomizer();
		RazorEvents.AddString("A");
		RazorEvents.AddString("B");
		RazorEvents.AddString("C");
		
		SpongeEvents = new Randomizer();
		
		// White
		Color white = new Color(1f, 1f, 1f, 1f);
		// Cream
		Color cream = new Color(1, 220/255f, 155/255f, 1f);
		// Brown
		Color brown = new Color(120 / 255f, 83 / 255f, 57 / 255f, 1f);

		SpongeEvents.AddColor(white);
		SpongeEvents.AddColor(cream);
		SpongeEvents.AddColor(brown);
		
		// Each name here must match a case label in TriggerNextEvent; a name with no case spawns
		// no event.
		randomEvent = new Randomizer();
		randomEvent.AddString("Roller");
		randomEvent.AddString("Hairbrush");
		randomEvent.AddString("Toothbrush");
		randomEvent.AddString("Sponge");
		randomEvent.AddString("Razor");
		randomEvent.AddString("Clipper");
		randomEvent.AddString("Dryer");
		randomEvent.AddString("Lotion");
		randomEvent.AddString("Spray");
	}
	
	public void NextEvent (bool firstEvent = false) 
	{
		// Start passes true, so the opening round neither adds progress nor can end the game at
		// once.
		if (!firstEvent) 
		{
			AddStatusComplete(completionPerEvent);
			
			if (CanEarnTrophy()) 
			{
				ShowRoundOver();
				return;
			}
		}
		
		MenuManager.ResetMenu();
		
		// Event components can hide DefaultOops (the clipper event does), so it is shown again
		// before GoIdle plays on it.
		EnableDefaultOops();
		GoIdle();
		
		CurrentEvent = randomEvent.RandomString();
		
		// The timer restarts at zero; Update sets nextEventTrigger once 2 seconds have built up.
		nextEventTimer = 0f;
		nextEventTime = 2f;
		nextEventEnabled = true;
	}
	
	private void TriggerNextEvent () 
	{
		// Releases assets no longer referenced, such as those of the previous event's destroyed
		// objects, before the next event loads its own.
		Resources.UnloadUnusedAssets();
		
		// Stops a new event from spawning once the trophy can be earned.
		if (CanEarnTrophy()) 
		{
			return;
		}
		
		GameObject eventHolder = null;
		
		switch (CurrentEvent) 
		{
		// Each case builds the same holder under this object and hands the component a back
		// reference; the clipper event, for one, uses it for SnapPoint, MenuManager and NextEvent.
		case "Roller":
			eventHolder = new GameObject("Event");
			eventHolder.transform.parent = transform;
			OopsGame_Event_Roller RollerEvent = eventHolder.AddComponent<OopsGame_Event_Roller>();
			RollerEvent.GameManager = this;
			break;
		
		case "Hairbrush":
			eventHolder = new GameObject("Event");
			eventHolder.transform.parent = transform;
			OopsGame_Event_Hairbrush HairbrushEvent = eventHolder.AddComponent<OopsGame_Event_Hairbrush>();
			HairbrushEvent.GameManager = this;
			break;
		
		case "Toothbrush":
			eventHolder = new GameObject("Event");
			eventHolder.transform.parent = transform;
			OopsGame_Event_Toothbrush ToothbrushEvent = eventHolder.AddComponent<OopsGame_Event_Toothbrush>();
			ToothbrushEvent.GameManager = this;
			break;
		
		case "Sponge":
			eventHolder = new GameObject("Event");
			eventHolder.transform.parent = transform;
			OopsGame_Event_Sponge SpongeEvent = eventHolder.AddComponent<OopsGame_Event_Sponge>();
			SpongeEvent.GameManager = this;
			break;
		
		case "Razor":
			eventHolder = new GameObject("Event");
			eventHolder.transform.parent = transform;
			OopsGame_Event_Razor RazorEvent = eventHolder.AddComponent<OopsGame_Event_Razor>();
			RazorEvent.GameManager = this;
			break;
		
		case "Clipper":
			eventHolder = new GameObject("Event");
			eventHolder.transform.parent = transform;
			OopsGame_Event_Clipper ClipperEvent = eventHolder.AddComponent<OopsGame_Event_Clipper>();
			ClipperEvent.GameManager = this;
			break;
		
		case "Dryer":
			eventHolder = new GameObject("Event");
			eventHolder.transform.parent = transform;
			OopsGame_Event_Dryer DryerEvent = eventHolder.AddComponent<OopsGame_Event_Dryer>();
			DryerEvent.GameManager = this;
			break;
		
		case "Lotion":
			eventHolder = new GameObject("Event");
			eventHolder.transform.parent = transform;
			OopsGame_Event_Lotion LotionEvent = eventHolder.AddComponent<OopsGame_Event_Lotion>();
			LotionEvent.GameManager = this;
			break;
		
		case "Spray":
			eventHolder = new GameObject("Event");
			eventHolder.transform.parent = transform;
			OopsGame_Event_Spray SprayEvent = eventHolder.AddComponent<OopsGame_Event_Spray>();
			SprayEvent.GameManager = this;
			break;
		}
	}
	
	private static void ShowRoundOver () 
	{
		RoundOver roundOver = (Instantiate(Resources.Load("RoundOver_Trophy")) as GameObject).GetComponent<RoundOver>();
		// The panel is placed 100 units below the camera center at z -60, and progress is saved
		// right after it is shown.
		roundOver.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y - 100f, -60f);
		roundOver.ShowTrophy("Oops", -150f, instance);
		
		instance.SaveGameProgress();
	}
	
	private void HandleButtonClick (tk2dUIItem button) 
	{
		print(button.name);
		
		switch (button.name) 
		{
		case "RoundOver":
			ShowRoundOver();
			break;
			
		case "FillStatus":
			// Sets progress straight to 95% and updates the bar, bypassing the per-event
			// increments.
			gameComplete = .95f;
			statusBar.SetPercent(gameComplete, true);
			break;
			
		case "SoundTest":
			SoundManager.instance.PlaySound("lintpayoff", "SFX", "Oops");
			break;
		
		case "Replay":
			SaveGameProgress();
			// Progress is saved before the scene reloads, and the reload runs Start and
			// LoadGameProgress again.
			Application.LoadLevel("OopsGame");
			break;
		
		case "Home":
			SaveGameProgress();
			break;
		
		default:
			break;
		}
	}
	
	public void DisableDefaultOops () 
	{
		DefaultOops.gameObject.SetActive(false);
	}
	
	public void EnableDefaultOops () 
	{
		DefaultOops.gameObject.SetActive(true);
	}
	
	private float blinkTimer;
	private void OopsBlink () 
	{
		// blinkTimer counts down a random 0.25 to 3 s interval, and the eyes show closed only in
		// its last 0.125 s. For example, a reset to 1.0 s gives 0.875 s open, then 0.125 s closed.
		blinkTimer -= Time.deltaTime;
		
		if (blinkTimer <= 0) 
		{
			blinkTimer = Random.Range(.25f, 3f);
		}
		
		bool blinkActive = (blinkTimer < .125f);
		
		if (DefaultOops != null) 
		{
			DefaultOops.SetLayerVisibility("blink R", blinkActive);
			DefaultOops.SetLayerVisibility("blink L", blinkActive);
			DefaultOops.SetLayerVisibility("Eye Oval", !blinkActive);
		}
	}
	
	private void Update () 
	{
		// Runs only between NextEvent and the trigger; it sets the flag once and then turns itself
		// off until the next NextEvent.
		if (nextEventEnabled) 
		{
			nextEventTimer += Time.deltaTime;
			if (nextEventTimer >= nextEventTime) 
			{
				nextEventTrigger = true;
				nextEventEnabled = false;
			}
		}
		
		OopsBlink();
	}
}
