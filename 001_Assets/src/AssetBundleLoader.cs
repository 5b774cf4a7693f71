using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads assets out of the game's asset bundles, each bundle a folder under
/// StreamingAssets/AssetBundles holding one file per asset, and keeps the objects its callers
/// build from them in ObjectCache, keyed by bundle name and asset name.
/// </summary>
public class AssetBundleLoader : SingletonSerializedMonoBehaviour<AssetBundleLoader>
{
    /// <summary>
    /// Objects already built from the bundles' assets, shared with the callers that build them.
    /// </summary>
    public Dictionary<string, Object> ObjectCache = new Dictionary<string, Object>();

    private string _bundlesPath;

    /// <summary>
    /// Finds the bundles' folder; assets are read from there once this has run.
    /// </summary>
    public void Init()
    {
        _bundlesPath = Path.Combine(Application.streamingAssetsPath, "AssetBundles");
        Debug.Log("AssetBundleLoader: bundles at " + _bundlesPath);
    }

    /// <summary>
    /// Loads the asset and hands it to onLoaded, unless the requester is gone by then. Waits for
    /// Init, and gives nothing if the bundle holds no such asset.
    /// </summary>
    public IEnumerator GetAsset<T>(string assetBundleName, string assetName, Action<T> onLoaded, MonoBehaviour requester) where T : Object
    {
        while (_bundlesPath == null)
            yield return null;

        var folder = Path.Combine(_bundlesPath, assetBundleName);
        var file = Directory.Exists(folder)
            ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == assetName)
            : null;
        if (file == null)
        {
            Debug.LogWarning(string.Format("AssetBundleLoader: no asset {0} in bundle {1}", assetName, assetBundleName));
            yield break;
        }

        var asset = Load(typeof(T), File.ReadAllBytes(file));
        if (asset == null)
        {
            Debug.LogWarning(string.Format("AssetBundleLoader: {0} in bundle {1} is not a {2}", assetName, assetBundleName, typeof(T).Name));
            yield break;
        }

        if (requester)
            onLoaded((T)asset);
    }

    private static Object Load(Type type, byte[] bytes)
    {
        if (type.IsAssignableFrom(typeof(Texture2D)))
        {
            var texture = new Texture2D(2, 2);
            return texture.LoadImage(bytes) ? texture : null;
        }
        return null;
    }
}
