using UnityEngine;

/// <summary>
/// Base of the placers that fill a map slice; MapSlice gives each one the slice's length.
/// </summary>
public class SmartPlacer : MonoBehaviour
{
    public float length;
}
