/*
 * Gives scene-wide access, through an instance set in Awake, to GameObject assets loaded by name
 * from the "OopsGame" addon bundle.
 */
using UnityEngine;

public class OopsGame_AssetBundleManager : MonoBehaviour {
	
	//Singleton instance of the OopsGame asset bundle manager
	private static OopsGame_AssetBundleManager _instance = null;
	public static OopsGame_AssetBundleManager instance {
		get {
			return _instance;
		}
	}
	
	void Awake(){
		_instance = this;
	}
	
	public GameObject LoadOopsGameAsset(string assetName){
		var bundle = AssetsManager.instance.addonBundles["OopsGame"];
		return bundle.Load(assetName, typeof(GameObject)) as GameObject;
	}
	
}
