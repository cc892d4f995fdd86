/*
 * A component that holds one reference to an AreaData asset.
 */
using UnityEngine;

namespace Daldedor.MapGeneration
{
  public class AreaList : MonoBehaviour
  {
    public AreaData transitionData;
  }
}
