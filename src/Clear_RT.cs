/*
 * Clear fills a render texture with transparent white, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Clear_RT : MonoBehaviour {

	private RenderTexture rt;
	
	void Update () 
	{
	}
	
	void Clear (RenderTexture texture)
	{
		// Saves the active render target so it can be restored after the clear.
		RenderTexture active = RenderTexture.active;
		RenderTexture.active = texture;
		GL.Clear (true, true, new Color (1, 1, 1, 0));
		RenderTexture.active = active;
	}
}
