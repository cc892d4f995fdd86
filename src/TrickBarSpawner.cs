/*
 * Does nothing but log an error on Start saying the component should be deprecated.
 */
using Lanretor;
using UnityEngine;
using UnityEngine.UI;

public class TrickBarSpawner : MonoBehaviour
{
    public GameObject fillInstance;

    private void Start()
    {
        Debug.LogError("TrickBar Reimplemented. This component should be deprecated");
    }
}
