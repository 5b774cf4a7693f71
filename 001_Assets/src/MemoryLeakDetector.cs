/*
 * Editor tool that lists Mesh objects not held by any MeshFilter and every loaded Texture2D, and
 * previews one listed mesh in its own MeshFilter. The inspector toggles, drawn as buttons, trigger
 * the same actions as the context menu items through OnValidate. OnValidate resets each toggle,
 * runs its action, and then clamps MeshIndexInFilter to the list before assigning that mesh.
 */
using System.Linq;
using UnityEngine;
using DravaRix;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MemoryLeakDetector : MonoBehaviour
{
    [LookLikeButton] public bool FindLeakedMeshes;
    [LookLikeButton] public bool FindLeakedTextures;
    [LookLikeButton] public bool Clear;

    public Mesh[] LeakedMeshes;
    public Texture2D[] LeakedTextures;

    public int MeshIndexInFilter;

    [ContextMenu("Find Leaked Meshes")]
    void FindMeshes()
    {
        // Find ALL meshes in the scene.
        LeakedMeshes = FindObjectsOfType<Mesh>();
        // This component's own filter is excluded, so the mesh it is currently previewing still
        // counts as unreferenced.
        var myFilter = GetComponent<MeshFilter>();
        // Skip ones that are actively attached to a MeshFilter.
        var legitMeshes = FindObjectsOfType<MeshFilter>()
                            .SelectWhereNonNull((f) => { return f == myFilter ? null : f.sharedMesh; })
                            .ToArray();
        // HOPEFULLY: whatever meshes are left have been leaked.
        LeakedMeshes = LeakedMeshes.Except(legitMeshes).ToArray();
        // When the list is empty, OnValidate assigns no mesh to the preview filter.
        if (LeakedMeshes.Length == 0)
        {
            Debug.Log("No meshes have been leaked");
        }
    }

    [ContextMenu("Find Leaked Textures")]
    void FindTextures()
    {
        // Find ALL textures in the scene.
        LeakedTextures = FindObjectsOfType<Texture2D>();

        // Textures are not checked against any users, so this list holds every Texture2D found,
        // and the message appears only when none are loaded.
        if (LeakedTextures.Length == 0)
        {
            Debug.Log("No textures have been leaked");
        }
    }

    [ContextMenu("Clear")]
    void ClearAll()
    {
        LeakedMeshes = new Mesh[0];
        LeakedTextures = new Texture2D[0];
        var meshFilter = GetComponent<MeshFilter>();
        if (meshFilter)
        {
            // Also drops the previewed mesh so the preview filter no longer holds it.
            meshFilter.sharedMesh = null;
        }
    }

    void OnValidate()
    {
        if (FindLeakedMeshes)
        {
            FindLeakedMeshes = false;
            FindMeshes();
        }
        if (FindLeakedTextures)
        {
            FindLeakedTextures = false;
            FindTextures();
        }
        if (Clear)
        {
            Clear = false;
            ClearAll();
        }

        // Clamps the index into range: with 3 meshes an index of 5 becomes 2; with 0 meshes it
        // becomes −1, which is why the assignment below is guarded by Length > 0.
        if (LeakedMeshes != null)
        {
            if (MeshIndexInFilter < 0)
            {
                MeshIndexInFilter = 0;
            }
            if (MeshIndexInFilter >= LeakedMeshes.Length)
            {
                MeshIndexInFilter = LeakedMeshes.Length - 1;
            }
            if (LeakedMeshes.Length > 0)
            {
                var meshFilter = GetComponent<MeshFilter>();
                if (meshFilter)
                {
                    meshFilter.sharedMesh = LeakedMeshes[MeshIndexInFilter];
                }
            }
        }
    }
}
