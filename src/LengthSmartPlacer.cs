/*
 * Chooses a length placer, which is a prefab key with a length, that fits a remaining length. One
 * method picks evenly among all that fit. The other returns the first fit in list order, or null
 * if none fits.
 */
using System;
using System.Collections.Generic;
using Lanretor.Util;
using UnityEngine;

[ExecuteInEditMode]
public class LengthSmartPlacer : SmartPlacer
{
  public Vector3 incrementVector = Vector3.forward;

  public bool implementDecreasing;

  public bool shuffle;

  public List<LengthPlacer> placers;

  public LengthPlacer RandomChildBelowLength (float lengthRemaining)
  {
    var randomizer = new WeightedRandomizer<LengthPlacer>();
    foreach (var placer in placers)
    {
      if (placer.length <= lengthRemaining)
      {
        // Every fitting placer gets weight 1, so each is equally likely.
        randomizer.AddOption(placer, 1);
      }
    }
    return randomizer.GetOne();
  }

  /// <summary>
  /// Returns the first fitting entry in list order. For example, with lengths 4 then 8 and 10
  /// remaining, it returns 4.
  /// </summary>
  public LengthPlacer MaximumChildBelowLength(float lengthRemaining)
  {
    foreach (var p in placers)
    {
      if (p.length <= lengthRemaining)
      {
        return p;
      }
    }
    return null;
  }

}

[Serializable]
public class LengthPlacer
{
  public string prefabKey;
  public float length = 4;
}
