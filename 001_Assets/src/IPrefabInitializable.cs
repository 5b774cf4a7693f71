/// <summary>
/// A component that prepares its prefab once, on a copy made by PrefabInitializer at load.
/// </summary>
public interface IPrefabInitializable
{
    void InitPrefab();
}
