/*
 * Keeps a pool of weighted area slices and picks a random one that may follow a given previous
 * slice key. Each pick builds a new weighted randomizer from availableSlices. It skips slices
 * whose weight is zero or below, and slices that list the previous key in impossiblePrevious.
 * AddSlice and ClearSlices edit the pool, and AddSlice keys each new slice by its prefab name.
 */
using System.Collections.Generic;
using Lanretor.Util;
using UnityEngine;

namespace Daldedor.MapGeneration
{
  [CreateAssetMenu(fileName = "AreaData", menuName = "MapGeneration/AreaData")]
  public class AreaData : ScriptableObject
  {
    public List<AreaSlice> availableSlices;

    public AreaSlice lastTile;

    public bool useTransitionSliceAfter = true;
    public int sliceCount = 1;

    private WeightedRandomizer<AreaSlice> randomizer;

    public bool HasLastTile()
    {
      // True only when the slice and its prefab are both set.
      return lastTile != null && lastTile.prefab != null;
    }

    public AreaSlice GetRandomSlice(string key)
    {
      return GetNextSlice(key);
    }

    AreaSlice GetNextSlice(string lastSliceKey)
    {
      // Rebuilt on every call, so the filter always uses the current key and the current list.
      randomizer = new WeightedRandomizer<AreaSlice>();

      foreach (var slice in availableSlices)
      {
        // A slice can block itself from repeating by listing its own key in impossiblePrevious.
        if (!slice.ContainsBlocker(lastSliceKey) && slice.spawnWeight > 0)
        {
          randomizer.AddOption(slice, slice.spawnWeight);
        }
      }

      return randomizer.GetOne();
    }

    public void AddSlice(GameObject prefab)
    {
      if (availableSlices == null)
      {
        availableSlices = new List<AreaSlice>();
      }

      AreaSlice slice = new AreaSlice(prefab);
      slice.key = prefab.name;
      availableSlices.Add(slice);
    }

    public void ClearSlices()
    {
      availableSlices = new List<AreaSlice>();
    }
  }

  [System.Serializable]
  public class AreaSlice
  {
    public string key;
    [SerializeField] public List<string> impossiblePrevious;
    public GameObject prefab;
    public int spawnWeight;

    /// <summary>
    /// Leaves impossiblePrevious null; ContainsBlocker treats a null list as empty.
    /// </summary>
    public AreaSlice(GameObject prefab)
    {
      this.prefab = prefab;
      spawnWeight = 1;
      key = prefab.name;
    }

    public bool ContainsBlocker(string lastKey)
    {
      // A null list means nothing blocks this slice.
      return (impossiblePrevious != null && impossiblePrevious.Contains(lastKey));
    }

    public void UpdateSliceKey()
    {
      key = prefab.name;
    }
  }
}
