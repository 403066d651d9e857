/*
 * Attaches a loaded Sparkles particle instance just in front of this object.
 */
using UnityEngine;

public class Glitter : MonoBehaviour
{
    void Start()
    {
        GameObject glitterParticles = Instantiate(Resources.Load("Sparkles")) as GameObject;
        glitterParticles.transform.parent = transform;
        glitterParticles.transform.localPosition = new Vector3(0, 0, -1);
    }
}
