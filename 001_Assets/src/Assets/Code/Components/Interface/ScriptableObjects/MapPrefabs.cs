/*
 * Asset listing the prefabs for one content type, each tagged with a numeric id.
 */
using System;
using System.Linq;
using Prosper.Board;
using UnityEngine;

namespace Assets.Code.Components.Interface.ScriptableObjects
{
  [CreateAssetMenu(fileName = "MapPrefabs", menuName = "ScriptableObjects/MapPrefabs", order = 0)]
  public class MapPrefabs : ScriptableObject
  {
    public ContentType Type;
    public Prefab[] Prefabs = new Prefab[0];

    public GameObject Get(int id)
    {
      // First throws when no prefab has the id, and with duplicate ids the earliest entry wins.
      return Prefabs.First(p => p.Id == id).GameObject;
    }
  }

  [Serializable]
  public class Prefab
  {
    [ReadOnly]
    public string PrefabName;
    [ReadOnly]
    public int Id;
    public GameObject GameObject;
  }  
}
