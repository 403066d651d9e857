/*
 * Gives ArtGame code a singleton that loads named assets from the ArtGame add-on bundle held by
 * AssetsManager.
 */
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
        // The as-cast yields null when the loaded object is not of the requested type.
        return AssetsManager.instance.addonBundles["ArtGame"].Load(assetName, typeof(GameObject)) as GameObject;
    }

    public Texture2D LoadAssetTexture2D(string assetName)
    {
        return AssetsManager.instance.addonBundles["ArtGame"].Load(assetName, typeof(Texture2D)) as Texture2D;
    }

    public Sprite LoadAssetSprite(string assetName)
    {
        return AssetsManager.instance.addonBundles["ArtGame"].Load(assetName, typeof(Sprite)) as Sprite;
    }
}
