/*
 * Flags A to D choose which of MeshMergerFour's four merge groups include this object.
 */
using UnityEngine;

public class MeshMergerItem : MonoBehaviour
{
    public bool A;
    public bool B;
    public bool C;
    public bool D;
}
