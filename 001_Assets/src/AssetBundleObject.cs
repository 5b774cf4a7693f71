using UnityEngine;

/// <summary>
/// Scene object whose content is built from an asset out of the game's asset bundles (see
/// AssetBundleLoader); the ship preview holds one.
/// </summary>
public class AssetBundleObject : MonoBehaviour
{
}
