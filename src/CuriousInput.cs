/*
 * Static touch helpers that report the first touch's screen position and block input while two or
 * more fingers are down.
 */
using UnityEngine;

public class CuriousInput : MonoBehaviour 
{
    public static Vector3 GetPrimaryTouch()
    {
        if (Input.touchCount > 0)
            return Input.GetTouch(0).position;
        // With no touch, every axis is negative infinity, so callers must test for it.
        return new Vector3(float.NegativeInfinity,float.NegativeInfinity,float.NegativeInfinity);
    }

    public static bool InputAllowed()
    {
        if (Input.touchCount  >= 2)
            return false;
        return true;
    }
}
