/*
 * Drives the character-select screen. Awake publishes a static instance and resets the physics
 * globals to their defaults. Start logs the screen, starts its music and restores the saved scroll
 * position. OnEnable subscribes one click handler to every tk2dUIItem present at that moment. The
 * handler dispatches on the clicked object's name: it can wipe prefs, add a trophy, or unlock the
 * current character either directly or through a code-entry prompt.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SelectScreen : MonoBehaviour
{
    public static SelectScreen instance { get; private set; }
    public static CodeInput codeInput;
    public tk2dUIItem[] uiItemList;
    private static Dictionary<string, int> cn;

    void Awake()
    {
        instance = this;
        Physics.gravity = Constants.DefaultGravity;
        Physics2D.gravity = Constants.DefaultGravity2D;
        Time.fixedDeltaTime = Constants.DefaultFixedDeltaTime;
    }

    void Start()
    {
        AnalyticsManager.LogScreen("Select");

        ScreenFader.PlayScreenMusic(string.Empty);
        // GetFloat returns 0 when the key was never saved, so a first visit starts at the
        // beginning of the scroll.
        GameScrollArea.SetPercent(PlayerPrefs.GetFloat("SelectScreen_MenuScrollPosition"));
    }
    
    void OnEnable()
    {
        // Items created after this point are not wired; OnDisable unsubscribes from this same
        // array.
        uiItemList = FindObjectsOfType(typeof(tk2dUIItem)) as tk2dUIItem[];
        foreach (tk2dUIItem btn in uiItemList)
            btn.OnClickUIItem += HandleOnClickUIItem;
    }

    void OnDisable()
    {
        foreach (tk2dUIItem btn in uiItemList)
            btn.OnClickUIItem -= HandleOnClickUIItem;
    }

    public void ShowUnlockedScreen()
    {
        RoundOver ro = (Instantiate(Resources.Load("RoundOver_Trophy")) as GameObject).GetComponent<RoundOver>();

        // Centres the prefab on the main camera in x and y.
        ro.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -150);
        ro.Show("Unlocked", -130, null);
    }
    
    void HandleOnClickUIItem(tk2dUIItem button)
    {
        switch (button.name)
        {
            case "ClearPrefs":
                PlayerPrefs.DeleteAll();
                print("prefs deleted");
                ScreenFader.FadeToScreen("HomeScreen");
                break;
            case "AddTrophy":
                // Caps the count at 30; further clicks do nothing.
                if (GameScrollArea.currCharacter.trophyCount < 30)
                {
                    GameScrollArea.currCharacter.trophyCount ++;
                    GameScrollArea.UpdateStats();

                    string prev = GameScrollArea.currCharacter.PreviousCharacter();
                    
                    // Both keys are built from the previous character's name, not the current one.
                    PlayerPrefs.SetInt(prev + "Trophy", 1);
                    PlayerPrefs.SetInt(prev + "TrophyCount",GameScrollArea.currCharacter.trophyCount);
                    PlayerPrefs.Save();

                    print("Trophy saved for: " + prev);
                }
                break;

            case "Egg":
                    
                // Each guard returns silently: the egg must belong to the current character, which
                // must be loaded, active and unlocked, and free of load errors.
                if (button.transform.parent.name != GameScrollArea.currCharacter.name)
                    return;
                if (!GameScrollArea.currCharacter.loaded || !GameScrollArea.currCharacter.activeAndUnlocked)
                    return;

                if (GameScrollArea.currCharacter.loadError)
                    return;

                if (GameScrollArea.currCharacter.CanUnlockWithTrophies() || !AssetsManager.instance.DoesRequireCode(GameScrollArea.currCharacter.GetDevName()))
                {
                    GameScrollArea.currCharacter.Unlock();
                    return;
                }

                // The static reference is reused, but a destroyed object compares equal to null in
                // Unity, so in that case it is looked up again or instantiated from Resources.
                if (codeInput == null)
                {
                    codeInput = FindObjectOfType<CodeInput>();

                    if (codeInput == null)
                        codeInput = (Instantiate(Resources.Load("CodeInput")) as GameObject).GetComponent<CodeInput>();
                }

                codeInput.Show();

                break;
        }
    }

    void Update()
    {
    }
}
