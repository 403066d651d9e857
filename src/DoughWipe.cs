/*
 * Runs the spatula wipe and tracks how much dough is cleared. While touchDown is set, Update draws
 * a trail of up to 20 pooled wiper clones from the last spatula point to the current one, and
 * hides it again on the next frame. MeasureDoughPercent samples the render texture's alpha: first
 * it stores a baseline count, then it turns later counts into percentClear and adds status
 * progress. Once the threshold is reached it hides the spatula, fades the wipe, hides the tray and
 * removes the dough triggers. PlaceDoughTriggers spawns trigger colliders over opaque dough, and
 * the cookie cutters count them.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class DoughWipe : MonoBehaviour
{

    const int maxSamples = 20;
    const int sampleSpacing = 5; //distance between each sample

    public static bool touchDown = false;
    /// <summary>
    /// Also the number of pooled samples made visible last frame, so Update can hide exactly those.
    /// </summary>
    static int sampleCount = 0; //at least 2 samples when spatula down to show initial stroke

    static float strokeDistance = 0f;

    public static GameObject wiperObj; //original;
    static List<GameObject> wipeSampleList;

    public RenderTexture renderTexture;

    public static float percentClear = 0f;
    private static int doughPixels;

    public static ParticleSystem splatterPfx;

    private static float canvasScale = 1f;

    /// <summary>
    /// Added to the spatula's local position so wipe samples land at the spatula's blade rather
    /// than its pivot.
    /// </summary>
    private static Vector3 wiperOffset = new Vector3(30f, 150f, -4f);
    private static Vector3 wipeStartPos;
    private static Vector3 wipeEndPos;

    public static DoughWipe instance { get; private set; }

    void Awake()
    {
        instance = this;
        percentClear = 0f;
    }

    void Start()
    {
        wiperObj = GameObject.Find("Wiper");
        wiperObj.renderer.enabled = false;
        wiperObj.renderer.material.color = Dough.doughColor;

        Transform l_splatterPfx = BakeryGame.spatula.transform.FindChild("SplatterPFX");
        if (l_splatterPfx != null)
        {
            splatterPfx = l_splatterPfx.gameObject.GetComponent<ParticleSystem>();
            splatterPfx.startColor = Dough.doughColor;
        }

        GameObject l_wipeSamples = new GameObject();
        l_wipeSamples.name = "WipeSamples";
        wipeSampleList = new List<GameObject>();

        for (int l_n = 0; l_n < maxSamples; l_n++)
        {
            // The pool is filled once with maxSamples clones of the wiper; Update reuses them
            // instead of instantiating per stroke.
            GameObject l_wipeSample = (GameObject)Instantiate(wiperObj);
            l_wipeSample.transform.parent = l_wipeSamples.transform;
            wipeSampleList.Add(l_wipeSample);
        }
    }

    public static Texture2D doughTexture;
    public static int doughTextureWidth;
    public static int doughTextureHeight;
    public static void ReadDoughTexture()
    {
        doughTextureWidth = instance.renderTexture.width;
        doughTextureHeight = instance.renderTexture.height;

        doughTexture = new Texture2D(doughTextureWidth, doughTextureHeight, TextureFormat.ARGB32, false);
        // ReadPixels copies from the currently active render target, so the read must happen
        // during rendering, which DoughPixels.OnPostRender provides.
        doughTexture.ReadPixels(new Rect(0, 0, doughTextureWidth, doughTextureHeight), 0, 0);
    }

    //must be called in OnPostRender or OnPreRender
    public static void MeasureDoughPercent(bool checkBase)
    {
        int l_scale = 10;
        int l_totalSamples = 0;
        int l_totalFilled = 0;

        ReadDoughTexture();

        // Grid sampling every 10 pixels starting at 5, e.g. a width of 100 gives columns 5, 15,
        // ..., 85 (9 columns).
        for (int l_x = 0 + l_scale / 2; l_x < doughTextureWidth - l_scale / 2; l_x += l_scale)
        {
            for (int l_y = 0 + l_scale / 2; l_y < doughTextureHeight - l_scale / 2; l_y += l_scale)
            {
                Color l_pixelColor = doughTexture.GetPixel(l_x, l_y);
                // Any nonzero alpha counts as dough still present.
                if (l_pixelColor.a > 0.0f)
                {
                    l_totalFilled++;
                }

                l_totalSamples++;
            }
        }

        print("pixels: " + l_totalFilled);

        if (checkBase == true)
        {
            // The baseline must be taken first so later measurements divide by the full dough
            // count.
            doughPixels = l_totalFilled;
        }
        else
        {
            float l_prevPercentClear = percentClear;
            
            // Example: baseline 400 with 100 filled gives 0.75; coming from 0.5, status rises by
            // 0.25 * 0.05 = 0.0125.
            percentClear = 1f - ((float)l_totalFilled / (float)doughPixels);
            BakeryGame.instance.AddStatusComplete((percentClear - l_prevPercentClear) * 0.05f);//add status

            print((percentClear * 100f) + "%");

            if (percentClear >= BakeryGame.instance.percentToClear)
            {
                GameObject doughWipe = instance.transform.Find("DoughWipe_RT").gameObject;
                
                BakeryGame.spatula.Hide();

                Color doughWipeColor = new Color(1f, 1f, 1f, 0.5f);

                Renderer rend = doughWipe.GetComponent<Renderer>();
                // Fades the wipe material's alpha to 0 over 0.25 s, then hides the cookie tray.
                DOTween.ToAlpha(() => rend.material.color, x => rend.material.color = x, 0f, 0.25f).OnComplete(BakeryGame.HideCookieTray);

                ClearDoughTriggers();
            }

        }
    }

    public static void PlaceDoughTriggers()
    {
        GameObject l_triggerPrefab = BakeryGame.instance.prefabs.Find("DoughTrigger");
        GameObject l_triggerClone;

        if (l_triggerPrefab == null)
        {
            return;
        }

        GameObject l_triggersFolder = new GameObject();
        l_triggersFolder.transform.parent = instance.gameObject.transform;
        // The folder sits at minus half the texture size times 1.4, so pixel (x, y) placed at x *
        // 1.4 lands centered on the parent, e.g. width 500 puts pixel 250 at local 0.
        l_triggersFolder.transform.localPosition = new Vector3(-doughTextureWidth / 2f * 1.4f, -doughTextureHeight/2f * 1.4f, -15f);
        l_triggersFolder.name = "Triggers";

        // Triggers use a coarser 50-pixel grid and read doughTexture from the latest
        // ReadDoughTexture; DoughPixels runs measuring before placing in the same frame.
        int l_scale = 50;
        int l_count = 0;

        for (int l_x = 0 + l_scale / 2; l_x < doughTextureWidth - l_scale / 2; l_x += l_scale)
        {
            for (int l_y = 0 + l_scale / 2; l_y < doughTextureHeight - l_scale / 2; l_y += l_scale)
            {
                Color l_pixelColor = doughTexture.GetPixel(l_x, l_y);
                if (l_pixelColor.a > 0.0f)
                {
                    l_triggerClone = (GameObject)Instantiate(l_triggerPrefab);
                    l_triggerClone.transform.parent = l_triggersFolder.transform;
                    l_triggerClone.transform.localPosition = new Vector3(l_x * 1.4f, l_y * 1.4f, 0);
                    l_triggerClone.name = "DoughTrigger";
                    l_count += 1;
                }
            }
        }

        print("triggers: " + l_count);
    }

    public static void ClearDoughTriggers()
    {
        // Removes the first child named "Triggers" along with every trigger under it.
        Destroy(instance.transform.Find("Triggers").gameObject);
    }

	void Update()
	{
        // Hides last frame's samples first, so each trail segment is visible for a single frame.
        if (sampleCount > 0)
        {
            for (int l_i = 0; l_i < sampleCount; l_i++)
            {
                wipeSampleList[l_i].renderer.enabled = false;
            }

            sampleCount = 0;
        }

        if (touchDown == true)
        {
            wipeEndPos = (BakeryGame.spatula.transform.localPosition + wiperOffset) * canvasScale;
            strokeDistance = Vector3.Distance(wipeStartPos, wipeEndPos);

            //add 2 samples to show initial stroke
            sampleCount = 2 + (int)strokeDistance / sampleSpacing; //do max sample count

            if (sampleCount > maxSamples)
            {
                sampleCount = maxSamples;
            }

            for (int l_i = 0; l_i < sampleCount; l_i++)
            {
                if (l_i == 0)
                {
                    wipeSampleList[l_i].transform.position = wipeStartPos;
                }
                else
                {
                    // Samples are spread evenly from start to end; with 6 samples t runs 0, 0.2,
                    // ..., 1.
                    wipeSampleList[l_i].transform.position = Vector3.Lerp(wipeStartPos, wipeEndPos, (float)l_i / (sampleCount - 1));
                }

                wipeSampleList[l_i].renderer.enabled = true;
                wipeSampleList[l_i].renderer.material = wiperObj.renderer.material;
            }

            // The next frame's stroke continues from this frame's end point.
            wipeStartPos = wipeEndPos;
        }

        if (Input.GetMouseButtonUp(0) && touchDown == true)
        {
            wiperObj.renderer.enabled = false;
            touchDown = false;
        }
	}

    public static void StartWipe()
    {
        // Start and end are the same point, so the first frame's stroke has zero length and draws
        // two samples at the spatula.
        wipeStartPos = wipeEndPos = (BakeryGame.spatula.transform.localPosition + wiperOffset) * canvasScale;
        touchDown = true;
    }
}
