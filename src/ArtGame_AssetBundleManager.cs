using UnityEngine;

public class ArtGame_AssetBundleManager : MonoBehaviour
{
    private static ArtGame_AssetBundleManager _instance = null;
    public static ArtGame_AssetBundleManager instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public GameObject LoadAssetGameObject(string assetName)
    {
        AssetBundle tempBundle = AssetsManager.instance.addonBundles["ArtGame"];

        GameObject tempAsset = tempBundle.Load(assetName, typeof(GameObject)) as GameObject;

        return tempAsset;
    }

    public Texture2D LoadAssetTexture2D(string assetName)
    {
        AssetBundle tempBundle = AssetsManager.instance.addonBundles["ArtGame"];

        Texture2D tempAsset = tempBundle.Load(assetName, typeof(Texture2D)) as Texture2D;

        return tempAsset;
    }

    public Sprite LoadAssetSprite(string assetName)
    {
        AssetBundle tempBundle = AssetsManager.instance.addonBundles["ArtGame"];

        Sprite tempAsset = tempBundle.Load(assetName, typeof(Sprite)) as Sprite;

        return tempAsset;
    }
}
