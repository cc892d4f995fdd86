/*
 * Inspector data naming an exit splash effect and whether to play it.
 */
using UnityEngine;

public class ExitSplasher : MonoBehaviour 
{
    public string exitSplashEffect;
    public bool exitSplash = true;
}
