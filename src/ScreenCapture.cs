/*
 * Renders every enabled camera not bound to its own texture, lowest depth first, into one
 * temporary width×height texture, then reads those pixels into an RGB image and writes it to
 * filePath as PNG.
 */
using UnityEngine;
using System.IO;
using System.Linq;

public class ScreenCapture : MonoBehaviour
{
	public int width = 1024;
	public int height = 768;

	public void SaveScreenshot(CaptureMethod method, string filePath)
	{
		RenderTexture rt = RenderTexture.GetTemporary(width, height, 24);
		foreach (Camera cam in Camera.allCameras.OrderBy(c => c.depth))
		{
			if (cam.enabled && cam.targetTexture == null)
			{
				cam.targetTexture = rt;
				cam.Render();
				cam.targetTexture = null;
			}
		}
		RenderTexture.active = rt;
		Texture2D shot = new Texture2D(width, height, TextureFormat.RGB24, false);
		shot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		shot.Apply();
		RenderTexture.active = null;
		RenderTexture.ReleaseTemporary(rt);
		File.WriteAllBytes(filePath, shot.EncodeToPNG());
	}
}
