/*
 * Base for a story page that runs inside the story screen or alone for testing. ResetPage freezes
 * the page by saving the state of every child 2D collider and rigidbody, disabling the colliders
 * and making the rigidbodies kinematic, and it deactivates all StoryItems. PlayIntro reverses
 * this, activates the items and lifts the shared input blocker. InitPage runs SetupPage once
 * before the first reset, and Interaction forwards taps to OnInteraction.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StoryPage : MonoBehaviour
{
    public bool enableGUI = true;
    public bool useAccelerometerGravity = false;
    [HideInInspector]
    public int pageIndex;
    
    protected bool initialized = false;
    private bool isPhysicsDisabled = false;
    [HideInInspector]
    public tk2dCamera cam;
    // called after they tap the page, so the story screen can handle progressing through the story
    public System.Action<StoryPage> OnInteraction;
    private bool testing = false;
    public bool isActivePage = false;
    protected Randomizer randomizer;

    private Dictionary<Collider2D, bool> StoredColliderStates;
    private Dictionary<Rigidbody2D, bool> StoredRigidbodyStates;

    static GameObject inputBlocker;
    
    void Awake()
    {
        // Found once and shared by every page through the static field; it starts hidden, so input
        // stays open until TurnPage blocks it.
        if (inputBlocker==null)
        {
            inputBlocker = GameObject.Find("InputBlocker");

            if (inputBlocker!=null)
            {
                inputBlocker.SetActive(false);
            }
        }

        tk2dCamera localCamera = transform.GetComponentInChildren<tk2dCamera>();
        StoryScreen screen = FindObjectOfType<StoryScreen>();
        
        // Inside the story screen the page renders through the screen's current-page camera, so
        // its own camera and all the behaviours on it are switched off.
        if (screen != null)
        {
            // Disable local camera if it exists
            if (localCamera != null)
            {
                MonoBehaviour[] items = localCamera.gameObject.GetComponents<MonoBehaviour>();

                foreach (MonoBehaviour item in items)
                {
                    item.enabled = false;
                }
                
                localCamera.camera.enabled = false;
            }
            
            cam = screen.currentPageCamera;
        } else
        {
            cam = localCamera;
        }

        randomizer = new Randomizer();

        Utilities_ZB.ReassignShadersRecursive(gameObject);
    }
    
    protected virtual void Start()
    {
        // With no StoryScreen present, the page initialises, resets and plays its intro on its
        // own, and OnGUI shows debug buttons.
        testing = FindObjectOfType<StoryScreen>() == null;
        
        if (testing)
        {
            Debug.LogWarning("TESTING: "+name);
            InitPage();
            
            ResetPage();
            PlayIntro();
        }
    }
    
    void OnGUI()
    {
        if (enableGUI == false) return;

        if (testing)
        {
            if (GUILayout.Button("ResetPage", GUILayout.Width(100), GUILayout.Height(100)))
            {
                ResetPage();
            }
            
            if (GUILayout.Button("PlayIntro", GUILayout.Width(100), GUILayout.Height(100)))
            {
                PlayIntro();
            }
        }
    }

    void OnEnable()
    {
        AddHandlers();
    }
    
    void OnDisable()
    {
        RemoveHandlers();
    }
    
    protected virtual void Update()
    {
        if (!isActivePage) return;

        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Holding Space runs the game at a tenth of normal speed; releasing it restores normal
            // time.
            Time.timeScale = 0.1f;
        }

        if (Input.GetKeyUp(KeyCode.Space))
        {
            Time.timeScale = 1.0f;
        }
    }

    protected virtual void FixedUpdate()
    {
        if (!isActivePage) return;

        if (useAccelerometerGravity == true)
        {
            // Maps device tilt to 2D gravity at the default strength, e.g. acceleration (0, -1, 0)
            // gives (0, -magnitude); the z component is dropped.
            Physics2D.gravity = Input.acceleration * Constants.DefaultGravity2D.magnitude;
        }
    }

    protected virtual void AddHandlers()
    {
    }
    
    protected virtual void RemoveHandlers()
    {
    }

    public void InitPage()
    {
        if (!initialized)
        {
            SetupPage();
            initialized = true;            
            ResetPage();
        }
    }

    protected virtual void EnablePhysics()
    {
        // Acts only after a DisablePhysics. In accelerometer mode, 2D gravity is left for
        // FixedUpdate to set.
        if (!isPhysicsDisabled) return;

        isPhysicsDisabled = false;

        if (useAccelerometerGravity == false)
        {
            Physics2D.gravity = Constants.DefaultGravity2D;
        }

        Physics.gravity = Constants.DefaultGravity;
        Time.fixedDeltaTime = Constants.DefaultFixedDeltaTime;

        if (StoredColliderStates != null)
        {
            foreach (KeyValuePair<Collider2D, bool> pair in StoredColliderStates)
            {
                // Entries whose objects were destroyed in the meantime compare equal to null and
                // are skipped.
                if (pair.Key != null)
                {
                    pair.Key.enabled = pair.Value;
                }
            }
        }

        if (StoredRigidbodyStates != null)
        {
            foreach (KeyValuePair<Rigidbody2D, bool> pair in StoredRigidbodyStates)
            {
                if (pair.Key != null)
                {
                    pair.Key.isKinematic = pair.Value;
                }
            }
        }
    }
    
    protected virtual void DisablePhysics()
    {
        // A second snapshot would record the already-disabled state, and EnablePhysics would then
        // restore everything frozen.
        if (isPhysicsDisabled) return;

        isPhysicsDisabled = true;

        StoredColliderStates = new Dictionary<Collider2D, bool>();
        StoredRigidbodyStates = new Dictionary<Rigidbody2D, bool>();

        foreach (Collider2D item in transform.GetComponentsInChildren<Collider2D>(true))
        {
            StoredColliderStates.Add(item, item.enabled);
            item.enabled = false;
        }

        foreach (Rigidbody2D item in transform.GetComponentsInChildren<Rigidbody2D>(true))
        {
            StoredRigidbodyStates.Add(item, item.isKinematic);
            item.isKinematic = true;
        }
    }
    
    protected virtual void SetupPage()
    {
    }
    
    public virtual void ResetPage()
    {
        isActivePage = false;

        DisablePhysics();

        StoryItem[] items = transform.GetComponentsInChildren<StoryItem>(true);
        
        foreach(StoryItem item in items)
        {
            item.ResetItem(true);
        }
    }

    public void EnableUserInput(bool enabled = true)
    {
        // An active blocker means input is blocked, hence the inversion; with no blocker in the
        // scene this does nothing.
        if (inputBlocker != null)
            inputBlocker.SetActive(!enabled);
    }
    
    public virtual void TurnPage()
    {
        EnableUserInput(false);
        print("DISABLED");
    }
    
    public virtual void PlayIntro()
    {
        isActivePage = true;
        EnablePhysics();

        StoryItem[] items = transform.GetComponentsInChildren<StoryItem>(true);
        
        foreach(StoryItem item in items)
        {
            item.ActivateItem();
        }

        EnableUserInput();
        print("ENABLED");
    }

    protected void Interaction()
    {
        // Call StoryScreen's delegate with this page, so it can progress the story
        if (OnInteraction != null)
        {
            OnInteraction(this);
        }
    }
}
