/*
 * Runs the painting activity: Awake builds the sticker tray, picks a random starting sketch and
 * stores per-sketch vertical offsets, and Start restores progress and selects the Markers tool.
 * Clicks arrive through ClickedItem and HandleButtonClick, which switch tools and colours on
 * PaintCanvas, place stickers and raise progress. Turning the page or erasing goes through
 * ArtGuy.Erase. Its animation event calls EraseCanvas to wipe the render texture and load the
 * sketch at nextSketchIndex, and its completion sets isReady back to true. Finished pictures are
 * captured to persistent storage, and the oldest capture is deleted once PhotoLimit is reached.
 */
using UnityEngine; 
using DG.Tweening;
using System.IO;
using System;

public class ArtGame : BaseGame
{
    /// <summary>
    /// Eraser button, found by name in Awake; SwingEraser animates it after each erase.
    /// </summary>
    public static  ArtUIItem eraserTool;
    /// <summary>
    /// Marker that SelectTool moves under the selected tool.
    /// </summary>
    public static GameObject toolArrow;
    /// <summary>
    /// Tool whose choices are open; every colour, glitter or sticker pick collapses it, and
    /// SelectTool collapses it when a different tool is chosen.
    /// </summary>
    public static ArtUIItem currentTool = null;
    public RenderTexture paintTexture;
    /// <summary>
    /// Capture count at which CheckPhotos deletes the oldest file before a new one is saved.
    /// </summary>
    private int PhotoLimit = 10;
    public ScreenCapture screenCapture;
    public Camera screenCamera;

    /// <summary>
    /// Cleared when NextPage is handled and set again by ArtGuy when its erase animation completes,
    /// so page turns cannot overlap.
    /// </summary>
    public static bool isReady;
    /// <summary>
    /// Set here when a sticker is placed and cleared after saving or erasing; Home and NextPage
    /// capture the canvas only while it is true.
    /// </summary>
    public static bool hasContent;

    /// <summary>
    /// Sketch names, also used as texture names for PaintCanvas.LoadDrawFillTexture and in capture
    /// file names; indexes line up with sketchOffsetList.
    /// </summary>
    public string[] sketchImageList;
    /// <summary>
    /// Index into sketchImageList of the sketch on screen; randomised in Awake and advanced by
    /// NextSketchIndex.
    /// </summary>
    static int nextSketchIndex;

    /// <summary>
    /// Vertical offset per sketch, parallel to sketchImageList; entries never set stay 0.
    /// </summary>
    static float[] sketchOffsetList;

    void Awake() 
    {
        // instance must be set before InitSketchImageOffset and SetSketchImageOffset run, because
        // they read sketchImageList through it.
        instance = this;
        isReady = true;
        eraserTool = GameObject.Find("Eraser").GetComponent<ArtUIItem>();

       
        // Physics settings are global, so they are reset to the defaults here instead of being
        // inherited from whatever ran before.
        Physics.gravity = Constants.DefaultGravity;
       
        Physics2D.gravity = Constants.DefaultGravity2D;
        Time.fixedDeltaTime = Constants.DefaultFixedDeltaTime;

        toolArrow = GameObject.Find("ToolArrow");
        currentTool = GameObject.Find("Paint").GetComponent<ArtUIItem>();

        // The int overload of Random.Range excludes its upper bound, so the result is a valid
        // index into the list.
        nextSketchIndex = UnityEngine.Random.Range(0, sketchImageList.Length);
        GameObject stickers = GameObject.Find("Stickers");
        // Builds 16 sticker buttons stacked 200 units apart, for example Sticker0 at y -389 and
        // Sticker15 at y -3389. Each name is also its sprite name, and ClickedItem treats any such
        // name as a sticker to place.
        for (int i = 0; i < 16; i++)
        {
            GameObject stickerItem = Instantiate(Resources.Load("Sticker")) as GameObject;
            stickerItem.transform.parent = stickers.transform;
            stickerItem.transform.localPosition = new Vector2(66.0f, -389 - 200 * i);
            stickerItem.name = "Sticker" + i;
            stickerItem.GetComponent<tk2dSprite>().SetSprite(stickerItem.name);
            stickerItem.GetComponent<GameButton>().enabled = false;
        }

        Utilities_ZB.ReassignShadersInScene();

        // The offset array must exist before the SetSketchImageOffset calls below; names not found
        // in sketchImageList are skipped.
        InitSketchImageOffset();

        SetSketchImageOffset("Apples", -40);
        SetSketchImageOffset("Dragon", -16);
        SetSketchImageOffset("Flower", -55);
        SetSketchImageOffset("Rainbow", -39);
        SetSketchImageOffset("Supplies", -70);
    }

    void Start()
    {
        AnalyticsManager.LogScreen("Art_Game");
        LoadGameProgress();
        // Passing false snaps the arrow into place. Awake set currentTool to Paint, so this call
        // also collapses Paint's choices.
        SelectTool("Markers", false);
        ScreenFader.PlayScreenMusic("");

    }

    void OnEnable()
    {
        AddListeners();
    }

    void OnDisable()
    {
        RemoveListeners();
    }

    void AddListeners()
    {
        // Subscribes every tk2dUIItem present when the component is enabled, which includes the
        // stickers made in Awake; items created later are not hooked up.
        foreach (tk2dUIItem item in FindObjectsOfType(typeof(tk2dUIItem)) as tk2dUIItem[])
        {
            item.OnClickUIItem += HandleButtonClick;
        }
    }

    void RemoveListeners()
    {
        // Unsubscribes the same way so the handler does not stay attached to items after this
        // component is disabled.
        foreach (tk2dUIItem item in FindObjectsOfType(typeof(tk2dUIItem)) as tk2dUIItem[])
        {
            item.OnClickUIItem -= HandleButtonClick;
        }
    }

    void Update()
    {
        // roundOver is set even when no trophy can be earned, so this check fires once per round.
        // The trophy screen appears 2 seconds later through InvokeRoundOver, since Invoke needs an
        // instance method name.
        if (gameComplete >= 1.0f && !roundOver)
        {
            if(CanEarnTrophy())
                Invoke("InvokeRoundOver", 2);
            roundOver = true;
        }
    }
    
    public void InvokeRoundOver()
    {
        ShowRoundOver();
    }

    /// <summary>
    /// Set in Awake; the static methods reach the sketch data, render texture and capture camera
    /// through it.
    /// </summary>
    public static ArtGame instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Rebuilds sketchImageList from the PNG names in Assets/Resources/ArtGame by stripping the
    /// 4-character extension, so Dragon.png becomes Dragon. It reads Application.dataPath, so it
    /// depends on the project folder layout.
    /// </summary>
    public void GetSketchImagesList()
    {

        FileInfo[] fileInfo = new DirectoryInfo(Application.dataPath + "/Resources/ArtGame").GetFiles("*.png");
        
        int i = 0;
        sketchImageList = new string[fileInfo.Length];
        foreach (FileInfo f in fileInfo)
        {
            sketchImageList[i++] = f.Name.Substring(0,f.Name.Length-4);
        }
        
    }

    void InitSketchImageOffset()
    {
        // Allocated only once because the array is static; it keeps the length it had on the first
        // call.
        if (sketchOffsetList == null)
            sketchOffsetList = new float[instance.sketchImageList.Length];
    }

    void SetSketchImageOffset(string sketchName,float offset)
    {
        // Linear search by name; only the first match is written.
        for (int i = 0; i < instance.sketchImageList.Length;i++)
        {
            if(instance.sketchImageList[i] == sketchName)
            {
                sketchOffsetList[i] = offset;
                break;
            }
        }
    }

    /// <summary>
    /// Returns 0 for names that have no offset set or are not in the list.
    /// </summary>
    public static float GetSketchImageOffset(string sketchName)
    {
        for (int i = 0; i < instance.sketchImageList.Length; i++)
        {
            if (instance.sketchImageList[i] == sketchName)
            {
                return sketchOffsetList[i];
            }
        }

        return 0.0f;
    }
    



    public static string CurrentSketchName()
    {
        return instance.sketchImageList[nextSketchIndex];
    }

    /// <summary>
    /// Wraps around: with five sketches, index 4 goes to 0.
    /// </summary>
    public static void NextSketchIndex()
    {
        if (nextSketchIndex < instance.sketchImageList.Length-1)
            nextSketchIndex++;
        else
        {
            nextSketchIndex = 0;
        }
        return;
    }

    public static void SelectTool(string toolName,bool animateArrow = true)
    {
        // GameObject.Find only finds an active object with exactly this name.
        ArtUIItem tool = GameObject.Find(toolName).GetComponent<ArtUIItem>();

        if(tool != null)
        { SelectTool(tool,animateArrow);}
    }
    public static void SelectTool(ArtUIItem theTool,bool animateArrow = true)
    {
        // The old tool is collapsed only when switching to a different tool, so reselecting the
        // same tool keeps its choices open.
        if(currentTool != null)
        {
            if(currentTool != theTool)
                currentTool.CollapseChoices(string.Empty);
        }
        // The arrow's x is the tool's x plus its centerOffset.x. An animated move takes 0.25
        // seconds; otherwise the arrow jumps there and keeps its y and z.
        if(animateArrow)
            toolArrow.transform.DOMoveX(theTool.transform.position.x + theTool.centerOffset.x, 0.25f);
        else
            toolArrow.transform.position = new Vector3 (theTool.transform.position.x + theTool.centerOffset.x,toolArrow.transform.position.y,toolArrow.transform.position.z);


        currentTool = theTool;
    }

    public static void HandleButtonClick(tk2dUIItem uiItem)
    {
        switch (uiItem.name)
        { 
            case "RoundOver":
                ShowRoundOver();
                break;
            // Sets progress to 0.95, just under the 1.0 that Update treats as round over.
            case "FillStatus":
                instance.gameComplete = 0.95f;
                instance.statusBar.SetPercent(instance.gameComplete);
                break;
        }
    }

    static void SwingEraser()
    {
        // Killing existing tweens first makes repeated erases restart the swing instead of
        // stacking animations.
        DOTween.Kill(eraserTool.transform,false);
        eraserTool.transform.localEulerAngles = new Vector3(0,0,-10);
        // The eraser starts tilted -10 degrees. From() drops it in from local y -20 to its current
        // y while it rotates back upright, both with elastic easing.
        eraserTool.transform.DOLocalMoveY(-20,3.0f).From().SetEase(Ease.OutElastic);
        eraserTool.transform.DOLocalRotate(new Vector3(0, 0, 0),5.0f).SetEase(Ease.OutElastic);
        SoundManager.instance.PlaySound("sfx_eraser_hit", "SFX", "Art", true,true);
    }

    public static void ClickedItem(tk2dUIItem uiItem)
    {

       
        switch (uiItem.name)
        {
            case "Home":
                // Progress is saved before leaving, and the canvas is captured only when
                // hasContent shows something was added.
                instance.SaveGameProgress();
                if(hasContent)
                {
                    SaveRenderTextureToFile();
                    hasContent = false;
                    print("IMAGE SAVED");
                }
                

            break;
            case "Paint":
                {
                    ArtUIItem toolItem = uiItem.GetComponent<ArtUIItem>();
                    SelectTool(toolItem);
                    toolItem.ExpandChoices();
                    PaintCanvas.SetColor(toolItem.toolColor);
                }
            break;
            case "Markers":
                {
                    ArtUIItem toolItem = uiItem.GetComponent<ArtUIItem>();
                    SelectTool(toolItem);
                    toolItem.ExpandChoices();
                    PaintCanvas.SetColor(toolItem.toolColor);
                }
            break; 
            case "Glitter":
                {
                    ArtUIItem toolItem = uiItem.GetComponent<ArtUIItem>();
                    SelectTool(toolItem);
                    toolItem.ExpandChoices();

                }
            break;
            case "Stickers":
                {
                    ArtUIItem toolItem = uiItem.GetComponent<ArtUIItem>();
                    SelectTool(toolItem);
                    toolItem.ExpandChoices();

                }
            break;
            case "Eraser":
            {
                    // ArtGuy clears the canvas partway through its animation. hasContent is reset
                    // so the cleared page is not saved.
                    ArtGuy.Erase();
                    currentTool.CollapseChoices(string.Empty);
                    hasContent = false;
                    SwingEraser();
            }
            break;

            // Paint swatches pass their own name to CollapseChoices, while the other pickers pass
            // an empty string.
            case "Paint0":
            case "Paint1":
            case "Paint2":
            case "Paint3":
                {
                        PaintCanvas.SetColor(uiItem.GetComponent<ArtUIItem>().toolColor);
                        currentTool.CollapseChoices(uiItem.name);
                        SoundManager.instance.PlaySound("sfx_pick_paint", "SFX", "Art", true,true);
                        break;
                 }
            case "Marker0":
            case "Marker1":
            case "Marker2":
            case "Marker3":
                    
                    // Markers take their colour from the sprite tint instead of toolColor.
                    PaintCanvas.SetColor(uiItem.gameObject.GetComponent<ArtUIItem>().gameObject.GetComponent<tk2dSprite>().color);
                    currentTool.CollapseChoices(string.Empty);
                    SoundManager.instance.PlaySound("sfx_pick_marker", "SFX", "Art", true,true);
                break;
            case "Glitter0":
            case "Glitter1":
            case "Glitter2":
            case "Glitter3":
                // Glitter choices are sprite names applied to the glitter brush object.
                PaintCanvas.glitterObject.GetComponent<tk2dSprite>().SetSprite(uiItem.name);
                currentTool.CollapseChoices(string.Empty);
                SoundManager.instance.PlaySound("sfx_pick_sparkles", "SFX", "Art", true,true);
                break;
            case "StickerClone":
                uiItem.gameObject.GetComponent<StickerUIItem>().GrabWithMouse();
                break;
            case "NextPage":
            {
                // Repeat presses are ignored until ArtGuy.NextCanvasReady sets isReady again after
                // the erase animation.
                if(isReady == false)
                    return;
                isReady = false;

                // The capture happens before NextSketchIndex, so the file is named after the
                // sketch that was drawn on.
                if(hasContent)
                {
                    SaveRenderTextureToFile();
                    hasContent = false;
                }

                currentTool.CollapseChoices(string.Empty);
                NextSketchIndex();

                // The erase animation's event calls EraseCanvas, which loads the newly advanced
                // sketch.
                ArtGuy.Erase();


            }
            break;
        }
        // Runs after the switch for every click. Names such as Sticker3 have no case above, and
        // the tray button and the dragged clone are excluded by name.
        if(uiItem.name.Contains("Sticker") && uiItem.name != "Stickers" && uiItem.name != "StickerClone")
        {
            PaintCanvas.stickerObject.GetComponent<tk2dSprite>().SetSprite(uiItem.name);
            currentTool.CollapseChoices(string.Empty);
            Vector3 vector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Makes the y coordinate relative to the canvas object's position before the sticker
            // is placed.
            vector.y -= PaintCanvas.textureObject.transform.position.y;
            PaintCanvas.PlaceSticker(vector);
           
            // Each placed sticker adds 0.02 to progress.
            instance.AddStatusComplete(0.02f);
            hasContent = true;
        }
    }

    public static void EraseCanvas()
    {
        // The active render texture is global state, so the previous one is restored after
        // clearing.
        RenderTexture _actualRenderTexture = RenderTexture.active;
        RenderTexture.active = instance.paintTexture;
        // Clears colour and depth to white with zero alpha, which leaves the painted layer
        // transparent.
        GL.Clear(true, true, new Color(1f, 1f, 1f, 0f));
        RenderTexture.active = _actualRenderTexture;
        PaintCanvas.paintBrush.renderer.enabled = false;
        PaintCanvas.ClearGlitter();
        PaintCanvas.ClearStickers();
        // Loads the outline for the current index, which NextPage has already advanced.
        PaintCanvas.LoadDrawFillTexture(instance.sketchImageList[nextSketchIndex]);
    }

    public void CheckPhotos()
    {

        int count = 0;
        FileInfo oldestPhoto = null;
        foreach (string file in Directory.GetFiles(Application.persistentDataPath))
        {
            // Counts only files whose path contains Crumbsters_ and tracks the one with the
            // earliest creation time.
            if (file.IndexOf("Crumbsters_") != -1)
            {
                // get our photo creation date
                FileInfo fi = new FileInfo(file);
                // check our oldest photo date is null (first run)
                if (oldestPhoto == null)
                    oldestPhoto = fi;
                else
                {
                    // if not compare the dates
                    if (DateTime.Compare(fi.CreationTime, oldestPhoto.CreationTime) < 0)
                        oldestPhoto = fi;
                }
                count++;
            }
        }
        // delete the oldest photo if reached limit
        if (oldestPhoto != null && count >= PhotoLimit)
        {
            // At most one file is deleted per call, so once there are 10 or more captures, one is
            // removed before each new save.
            print("Deleted Old Photo: " + oldestPhoto.FullName);
            File.Delete(oldestPhoto.FullName);
        }
    }

    public static void ShowRoundOver()
    {
        RoundOver round = (Instantiate(Resources.Load("RoundOver_Trophy")) as GameObject).GetComponent<RoundOver>();
        // Placed 100 units below the camera centre, at z -31.
        round.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y - 100f, -31f);
        round.ShowTrophy("Art", -180, instance);
        // Setting idleTimer to 0 stops ArtGuy's idle animations, because its Update counts down
        // only while the timer is positive.
        ArtGuy.idleTimer = 0f;
        instance.SaveGameProgress();
    }

    static void SaveRenderTextureToFile()
    {
        instance.CheckPhotos();
        // The name depends only on the current sketch, so drawing the same sketch again writes to
        // the same path.
        string file_name = "Crumbsters_Art_" + CurrentSketchName() + ".png";
        string file_path = Application.persistentDataPath + "/" + file_name;
        // The capture camera is switched on just for the synchronous render and off right after
        // it.
        instance.screenCamera.gameObject.SetActive(true);
        instance.screenCapture.SaveScreenshot(CaptureMethod.RenderToTex_Synch, file_path);
        instance.screenCamera.gameObject.SetActive(false);
    }

    static string OurTempSquareImageLocation()
    {
        return Application.persistentDataPath + "/RenderTexture.png";
    }

}
