/*
 * Page that shows a live camera feed behind the character. The first PlayIntro creates a
 * WebCamTexture, shows the plane and starts the feed; ResetPage and OnDestroy stop and destroy it.
 * Each frame the plane's rotation and scale follow the texture's reported rotation and mirroring.
 * A two-second timer calls Interaction once. The GoobertIdler runs only between the intro and the
 * next reset.
 */
using UnityEngine;

public class GoobertStory7 : StoryPage
{
	public FateAnimator goobert;
	public GoobertIdler goobertIdler;
	public GameObject webCamPlane;
	
	private float		idle_timer = 999;
	private WebCamTexture webCamTexture;
	private Quaternion baseRotation;
	private Vector3 originalScale;
	private Vector3 flippedScale;
	
	protected override void SetupPage()
	{
		base.SetupPage();
		
		// disable webcam plane
		webCamPlane.SetActive(false);
		
		// flip plane
		Vector3 s = webCamPlane.transform.localScale;
		// Flips x once during setup. The originalScale saved later in SetupWebCam already includes
		// this flip.
		s.x *= -1;
		webCamPlane.transform.localScale = s;
	}
	
	public override void ResetPage()
	{
		base.ResetPage();
		
		StopCamera();
		
		ResetIdle();
		
		goobertIdler.enabled = false;
		goobertIdler.ResetBreathe();
	}
	
	public override void PlayIntro()
	{
		base.PlayIntro();
		
		// setup webcam
		SetupWebCam();
		
		if (webCamTexture != null)
		{
			webCamPlane.SetActive(true);
			webCamTexture.Play();
		}
		
		goobertIdler.enabled = true;
		goobertIdler.Breathe();
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (!isActivePage) return;
		
		if (webCamTexture != null)
		{
			// Rotates about the up axis by the reported angle, starting from the rotation captured
			// at setup.
			webCamPlane.transform.rotation = baseRotation * Quaternion.AngleAxis(webCamTexture.videoRotationAngle, Vector3.up);
			
			if (webCamTexture.videoVerticallyMirrored)
			{
				webCamPlane.transform.localScale = flippedScale;
			}
			else
			{
				webCamPlane.transform.localScale = originalScale;
			}
		}
		
		if (idle_timer > 0)
		{
			idle_timer -= Time.deltaTime;
			if (idle_timer < 0)
			{
				Interaction();
			}
		}
	}
	
	private void SetupWebCam()
	{
		if (webCamTexture == null)
		{
			int camCount = WebCamTexture.devices.Length;
			
			if (camCount > 0)
			{
				// get camera device
				int deviceIndex = camCount > 1 ? 1 : 0;
				string deviceName = WebCamTexture.devices[deviceIndex].name;
				
				// setup texture
				webCamTexture = new WebCamTexture(deviceName);
				webCamPlane.renderer.material.mainTexture = webCamTexture;
				
				// setup transform
				baseRotation = webCamPlane.transform.rotation;
				originalScale = webCamPlane.transform.localScale;
				
				flippedScale = originalScale;
				// The mirrored variant flips z while keeping the x flip from SetupPage.
				flippedScale.z *= -1;
				
				Debug.Log("Camera Setup");
			}
			else
			{
				Debug.LogWarning("No Camera Detected");
			}
		}
		else
		{
			Debug.LogWarning("Camera Already Setup");
		}
	}
	
	private void StopCamera()
	{
		if (webCamTexture != null)
		{
			webCamPlane.SetActive(false);
			webCamTexture.Stop();
			// Clearing the reference lets the next PlayIntro build a fresh texture, since
			// SetupWebCam skips setup while one exists.
			Destroy(webCamTexture);
			webCamTexture = null;
		}
	}
	
	private void OnDestroy()
	{
		StopCamera();
	}
	
	private void ResetIdle()
	{
		// Update calls Interaction once, two seconds after this reset, and the timer then stays
		// negative.
		idle_timer = 2;
	}
}
