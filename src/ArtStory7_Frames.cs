/*
 * Fills each gallery frame's Photo child with a picture. A PNG in persistent storage named after
 * the frame is used when it exists. Otherwise the frame's default gallery texture comes from the
 * asset bundle manager. The texture is built into a sprite at one pixel per unit, centred and
 * shown at double scale.
 */
using UnityEngine;
using System.IO;

public class ArtStory7_Frames : MonoBehaviour
{
	public Transform[] frames;
	
	void Start ()
	{
		Debug.Log("Quality: "+QualitySettings.GetQualityLevel());
		
		foreach (Transform bg in frames)
		{
			string fileName = "Crumbsters_Art_"+bg.name+".png";
			string filePath = Application.persistentDataPath+"/"+fileName;
			Texture2D texture;
			
			if (File.Exists(filePath))
			{
				Debug.Log(bg.name+": loading saved file: "+filePath);
			
				byte[] data = File.ReadAllBytes(filePath);
				// LoadImage replaces the 1×1 size with the decoded image's size.
				texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
				texture.LoadImage(data);
			}
			else
			{
				Debug.Log(bg.name+": loading default.");
				texture = Instantiate(ArtGame_AssetBundleManager.instance.LoadAssetTexture2D(bg.name+"_Gallery")) as Texture2D;
			}
			
			if (texture != null)
			{
				tk2dSpriteFromTexture sprite = bg.Find("Photo").GetComponent<tk2dSpriteFromTexture>();
				sprite.texture = texture;
				sprite.anchor = tk2dBaseSprite.Anchor.MiddleCenter;
				sprite.spriteCollectionSize.pixelsPerMeter = 1;
				sprite.ForceBuild();
				sprite.gameObject.SetActive(true);
				sprite.transform.localScale = Vector3.one*2f;
			}
			else
			{
				Debug.Log(bg.name+": texture could not be loaded.");
			}
		}
	}
}
