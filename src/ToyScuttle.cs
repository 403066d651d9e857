/*
 * Pulls objects above y 0 to z -1, and destroys them once they are below y 0 and unseen by every
 * camera.
 */
using UnityEngine;

public class ToyScuttle : MonoBehaviour
{
	void Update () 
	{
		if (transform.position.y > 0)
		{
			if (transform.position.z != -1)
			{
				transform.position = new Vector3(transform.position.x,transform.position.y,-1);	
			}
		}
		
		if(!renderer.isVisible)
		{
			if (transform.position.y < 0)
			{
				Destroy (gameObject);
			}
		}
	}
}
