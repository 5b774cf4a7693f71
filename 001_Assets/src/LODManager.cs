/*
 * Scene singleton that holds one integer setting, MaxRadius, which defaults to 16.
 */
using UnityEngine;

public class LODManager : SingletonMonoBehaviour<LODManager>
{
    public int MaxRadius = 16;
}
