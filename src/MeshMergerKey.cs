/*
 * The key chooses which MeshMergerFour merge group takes this object's MeshFilter.
 */
using UnityEngine;

public class MeshMergerKey : MonoBehaviour
{
    public string key;
}
