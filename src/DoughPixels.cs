/*
 * Camera post-render hook that runs the dough measurements and trigger placement requested through
 * the static flags, since reading pixels needs a finished render.
 */
using UnityEngine;

public class DoughPixels : MonoBehaviour
{
    public static bool checkBase; //measure total pixel amount
    public static bool checkCurrent; //measure new pixel amount
    public static bool placeTriggers;

    public static DoughPixels instance { get; private set; }

	void OnPostRender()
    {
        if (checkBase == true)
        {
            DoughWipe.MeasureDoughPercent(true);
        }

        if (checkCurrent == true)
        {
            DoughWipe.MeasureDoughPercent(false);
        }

        if (placeTriggers == true)
        {
            DoughWipe.PlaceDoughTriggers();
        }

        // All flags are cleared, so each request runs only for one rendered frame.
        checkBase = checkCurrent = placeTriggers = false;
    }
}
