/*
 * Manages one character slot in the selection scroll area. Awake works out whether the character
 * is locked, released and already downloaded, using saved preferences, the release date and
 * download progress, and Start then hides either the egg or the character. Each frame, Update
 * polls the download for the currently selected character to drive the shared loading bar and
 * sign. It also counts down a random delay that replays the egg wiggle tween. CheckCode schedules
 * Unlock, which saves the unlocked state, swaps the egg for the character, refreshes the scroll
 * area and breaks the egg when a broken-egg child exists.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Facebook.Unity;

public class Character : MonoBehaviour {

	#region Developer Settings
	public bool activeAndUnlocked = false; // Selected and ready to go
	public bool locked = false;				// Override for showing the corresponding clippo is locked or not
	
	public Color crackColor; // Is not affected by tinting the light
	public string unlockCode;
	#endregion Developer Settings 

	#region Public Properties
	public bool loading{get;private set;} // This character is currently downloading
	public bool loaded{get;private set;} // This character is fully downloaded
	public bool loadError{get;private set;} // Downloading this character failed
	public string loadErrorMessage = string.Empty;
	public bool comingSoon{get; private set;} // This character does not have a release date but is coming soon
	public DateTime releaseDate{get; private set;} // The date this character becomes available
	#endregion Public Properties


	/// <summary>
	/// Kept so Unlock can kill a wiggle that is still playing.
	/// </summary>
	private Sequence wiggleSequence;
	/// <summary>
	/// Seconds until the next wiggle; while it is zero or less Update runs no countdown, which is
	/// how Unlock stops wiggling.
	/// </summary>
	private float wiggleDelay = 0.0f;
	private GameObject character;
	private GameObject egg;
	private GameObject cracks; //The cracks the light illuminates when on
	private GameObject brokenEgg;
	/// <summary>
	/// Loaded from preferences under the previous character's name; CanUnlockWithTrophies needs 30
	/// or more.
	/// </summary>
	public int trophyCount = 0;
	public bool didShowUnlocked = false;
	private StatusBar loadingBar;

	private float breakDelay = 0;


	// Use this for initialization
	void Awake () {
		character = transform.Find("Character").gameObject;
		egg = transform.Find("Egg").gameObject;
	
		Transform eggBroken = transform.Find("Egg-Broken");
		if(eggBroken != null){
			brokenEgg = eggBroken.gameObject;
			brokenEgg.SetActive(false);
		}

		// Runs before the checks below because it may overwrite locked with the saved value.
		CheckLocked();
			
		activeAndUnlocked = false;
		releaseDate = AssetsManager.instance.GetReleaseDate(GetDevName());

		string devName = GetDevName();
		// Any year before 2015 counts as no release date, so the character is marked coming soon
		// and stays inactive unless the unlocked override below applies.
		if(releaseDate.Year < 2015){ // Check if no release date was found
			comingSoon = true;
		}else{
			// CompareTo at or below zero means the release date is today or earlier.
			if(releaseDate.CompareTo(DateTime.Today) <= 0){ // If it has been released
				activeAndUnlocked = true;
			}else if(HomeScreen.cheatMode){
				Debug.LogWarning( GetDevName() + " : Unlocking Because of Cheat Mode");
				activeAndUnlocked = true;
			}
		}


		// Check to see if the character is already loaded
		if( AssetsManager.instance.GetCharacterDownloadProgress( GetDevName() ) >= 1f && AssetsManager.IsCharacterAvailable(name) ){
			loaded = true;
		}else{
			loaded = false;
		}

		// Runs after the release check, so an unlocked character is active whatever its release
		// date.
		if(locked == false){
			activeAndUnlocked = true;
		}

		// Placed last so it overrides both the saved lock and the download check.
		if(GetDevName() == "Noodle"){
			locked = false;
			loaded = true;
		}
	}

	void Start(){
		GameScrollArea.UpdateStats();
		loadingBar = GameScrollArea.instance.loadingBar;

		// Cracks show only for an active egg, and only an active egg starts the wiggle timer.
		if(locked){
			character.SetActive(false);
			
			cracks = egg.transform.Find("Cracks").gameObject;
			if(!activeAndUnlocked){
				cracks.SetActive(false);
			}else{
				// Randomize the initial wiggle delay
				SetWiggleDelay();
			}
		}else{
			egg.SetActive(false);
		}
	}

	/// <summary>
	/// Paired characters share a predecessor; any other name gives an empty string, so the trophy
	/// key becomes just "TrophyCount".
	/// </summary>
	public string PreviousCharacter(){
		switch(name) {
		case "Goobert":
			return "Noodle";
		case "Art":
		case "Remmy":
			return "Goobert";
		case "Oops":
		case "Squeaker":
			return "Art";
		case "Pet":
		case "Chewie":
			return "Oops";
		default:
			return string.Empty;
		}
	}

	public void SetWiggleDelay(){
		wiggleDelay = UnityEngine.Random.Range(2f, 4f);
	}

	/// <summary>
	/// Plays the wiggle animation for the egg
	/// </summary>
	public void WiggleWiggleWiggleWiggleWiggleYeah(){
		// Only locked eggs whose assets are loaded wiggle.
		if(!locked || !loaded){
			return;
		}


		GameObject egg = transform.Find("Egg").gameObject;

		// Trace: a half swing to -5 degrees (0.0625s), two full swings between ±5, three damped
		// swings at 2.5, 1.25 and 0.625, then back to 0; 1.4375s in total.
		float wiggleTime = 0.125f;
		float wiggleAmount = 5f;
		wiggleSequence = DOTween.Sequence();

		wiggleSequence.Append(egg.transform.DOLocalRotate( new Vector3(0,0, - wiggleAmount ), wiggleTime/2f ).SetEase(Ease.InOutSine) );
		
		for(int i =0; i<2; i++){
			wiggleSequence.Append(egg.transform.DOLocalRotate( new Vector3(0,0,wiggleAmount), wiggleTime ).SetEase(Ease.InOutSine) );				
			wiggleSequence.Append(egg.transform.DOLocalRotate( new Vector3(0,0, - wiggleAmount ), wiggleTime ).SetEase(Ease.InOutSine) );		
		}

		for(int i =0; i<3; i++){
			wiggleAmount /= 2;

			wiggleSequence.Append(egg.transform.DOLocalRotate( new Vector3(0,0, + wiggleAmount), wiggleTime ).SetEase(Ease.InOutSine) );	
			wiggleSequence.Append(egg.transform.DOLocalRotate( new Vector3(0,0, - wiggleAmount ), wiggleTime ).SetEase(Ease.InOutSine) );	
		}

		wiggleSequence.Append(egg.transform.DOLocalRotate( new Vector3(0,0, 0), wiggleTime ).SetEase(Ease.InOutSine) );
			
		wiggleSequence.Play();

	}



	/// <summary>
	/// Sets the brightness of the character
	/// </summary>
	public void SetBright(float value){
		Transform parent;
		// Tints the visible root, the character when unlocked and the egg when locked; each direct
		// child is expected to have a tk2dSprite.
		if(!locked){
			parent = transform.Find("Character");
		}else{
			parent = transform.Find("Egg");
		}
		tk2dSprite sprite = parent.gameObject.GetComponent<tk2dSprite>();
		sprite.color = new Color(value,value,value,1f);
		//Make all the children bright as well
		foreach(Transform childTransform in parent){
			sprite = childTransform.gameObject.GetComponent<tk2dSprite>();

			if(childTransform.name == "Cracks"){		
				//Cracks have a special color property to show through the egg when lighting changes
				sprite.color = crackColor * new Color(value,value,value,1f);
			}else{
				sprite.color = new Color(value,value,value,1f);
			}
		}
	}

	public void CheckCode(string code){
		// The comparison ignores case and a null code fails. Egg clicks are disabled before the
		// delayed Unlock so the egg cannot be tapped again during the 0.25s wait.
		if(code != null && code.ToLower() == unlockCode.ToLower()){
			DisableEggClick();
			Invoke("Unlock", 0.25f);
		}else{
			print("Failed to unlock Crumbster with code: " + code);
			SoundManager.instance.PlayVoiceOver( "Sorry Thats Not the Right Code_1_Crumbsters", "All", 0f, false, false);
		}
	}

	public void CheckLocked(){
		// Same key format that Unlock writes.
		string key = "Crumbster locked: " + gameObject.name;
		print(key);
		string lockedStr = PlayerPrefs.GetString(key);
		// With no saved value, locked keeps the value set in the inspector.
		if((lockedStr != null) && (lockedStr != string.Empty) ){
			print(lockedStr);
			locked = bool.Parse(lockedStr);
		}

		trophyCount = PlayerPrefs.GetInt(PreviousCharacter() + "TrophyCount");
		print("Previous trophy for " + PreviousCharacter() + ": " + trophyCount);
	}

	/// <summary>
	/// Breaks the egg, playing the corresponding sound and visual effects
	/// </summary>
	public void BreakEgg(){
		// Each piece is pushed outward from the egg centre with a random force of 50000 to 100000
		// and spun with a random torque of up to ±5000000.
		float forceLargest = 5000000;
		float minForce = 50000;
		float maxForce = 100000;

		brokenEgg.SetActive(true);

		// The character is found as a sibling of the broken egg under the same parent.
		Transform character = brokenEgg.transform.parent.FindChild("Character");

		//Scale down the character sprite in the egg
		character.transform.DOScale(new Vector3(.5f,.5f,1), .75f).From().SetEase(Ease.OutElastic);

		//Set rigid bodies of egg pieces to fly off. Random forces.
		foreach(Transform child in brokenEgg.transform){
			if(child.GetComponent<Rigidbody2D>() != null){
				Vector3 dir = child.transform.position - brokenEgg.transform.position;
				child.rigidbody2D.AddForceAtPosition(dir.normalized * UnityEngine.Random.Range(minForce,maxForce), brokenEgg.transform.position);
				child.rigidbody2D.AddTorque(UnityEngine.Random.Range(-forceLargest,forceLargest));
			}
		}
		SoundManager.instance.PlaySound("intro_eggsplode_01", "SFX", "All", true, true, 0f, 1f, 1f, true);
	}

	void DisableEggClick(){
		egg.GetComponent<tk2dUIItem>().enabled = false;
	}

	public bool CanUnlockWithTrophies(){
		return trophyCount >=30;
	}

	/// <summary>
	/// Requires egg and character from Awake; loadingBar-free, so it can run before Update has
	/// polled anything.
	/// </summary>
	public void Unlock(){
		string key = "Crumbster locked: " + gameObject.name;
		if(wiggleSequence != null)
			wiggleSequence.Kill();
		wiggleDelay = 0.0f;
		egg.SetActive(false);
		character.SetActive(true);
		GameScrollArea.instance.HideButtons();
		locked = false;
		GameScrollArea.instance.UpdateScrollingLayers(true);
		GameScrollArea.instance.ShowButtons();
		// Saves "False", which CheckLocked parses on the next launch.
		PlayerPrefs.SetString(key, locked.ToString());
		PlayerPrefs.Save();
		print( key + " = " + locked.ToString());

		// BreakEgg uses brokenEgg directly, so it runs only when an Egg-Broken child was found.
		if(brokenEgg != null)
			BreakEgg();
		SoundManager.instance.PlayVoiceOver( "Unlock_" + name, "All", 1f, false, false);
	}

	/// <summary>
	/// Maps variant names to the shared name that AssetsManager uses; any other name is returned
	/// unchanged.
	/// </summary>
	public string GetDevName(){
		string characterName = name;
		switch(name) {
		case "Noodleneck":
			characterName = "Noodle";
			break;
		case "Remmy":
			characterName = "Art";
			break;
		case "Squeaker":
			characterName = "Oops";
			break;
		case "Chewie":
			characterName = "Pet";
			break;
		}
		return characterName;
	}

	void Update(){

		// Check if character is currently loading
		if(GameScrollArea.currCharacter == this && loaded == false && loadError == false){
			string characterName = GetDevName();
			
			if( AssetsManager.instance.IsCharacterDownloadStarted(characterName) ){
				if( AssetsManager.instance.DidCharacterDownloadFail( characterName ) == false ){
					
					float percent = AssetsManager.instance.GetCharacterDownloadProgress( characterName );
					loadingBar.SetPercent(percent);
					
					// The loading message is set only once per download, and only for active
					// characters.
					if(loading == false){
						if(activeAndUnlocked){
							GameScrollArea.SetLoadingMessage("Loading...");
						}
						loading = true;
					}
					
					// Completion needs the progress to be exactly 1 and the manager's completion
					// flag.
					if(percent == 1f && AssetsManager.instance.DidCharacterDownloadComplete(characterName)){
						// Loading Complete
						if(activeAndUnlocked || locked == false){
							GameScrollArea.instance.HideSign();
						}
						loading = false;
						loaded = true;

						if(activeAndUnlocked){
							if(AssetsManager.IsCharacterAvailable(name)){
								GameScrollArea.instance.HideSign();
								GameScrollArea.instance.UpdateScrollingLayers(true);
								GameScrollArea.instance.ShowButtons();
								GameScrollArea.instance.ShowSign(0.25f);
							}else{
								GameScrollArea.SetLoadingMessage("Coming Soon");
								loadingBar.SetPercent(0f);
								loadError = true;
								loaded = false;
								loadErrorMessage = "Not Available";
							}
						}
					}
				}else{
					// Loading Failed
					loadingBar.SetPercent(0f);
					// The error flag ends polling; the bar is reset and the sign reads "Coming
					// Soon".
					loadError = true;
					loadErrorMessage = "Download Failed";
					GameScrollArea.SetLoadingMessage("Coming Soon");
				}
			}

		}


		// Check if wiggling
		if(wiggleDelay > 0f ){
			// When the delay runs out, the egg wiggles and a new delay of 2 to 4 seconds is drawn,
			// so wiggling repeats until Unlock zeroes the delay.
			wiggleDelay -= Time.deltaTime;
			if(wiggleDelay <= 0f ){
				WiggleWiggleWiggleWiggleWiggleYeah();
				SetWiggleDelay();
			}
		}

	}

}
