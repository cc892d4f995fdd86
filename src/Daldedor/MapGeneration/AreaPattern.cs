/*
 * Supplies area data by sequence index. Indexes below the fixedData count return the fixed entries
 * in order, and every later index draws uniformly from randomData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Daldedor.MapGeneration
{
  [CreateAssetMenu(fileName = "AreaPattern", menuName = "MapGeneration/AreaPattern")]
  public class AreaPattern : ScriptableObject
  {
    public string key;
    public AreaData transition;
    public List<AreaData> fixedData;
    public List<AreaData> randomData;

    public AreaData AreaDataForIndex(int index)
    {
      if (index < fixedData.Count)
      {
        return fixedData[index];
      }
      else
      {
        // The integer Random.Range excludes its upper bound. For example, with 2 fixed entries,
        // index 5 returns randomData[0] through randomData[Count - 1].
        return randomData[Random.Range(0, randomData.Count)];
      }
    }
  }
}
