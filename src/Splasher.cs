/*
 * Per-object splash settings read by SplashEffect, which also writes lastSpawnTime to throttle
 * splashes.
 */
using UnityEngine;

public class Splasher : MonoBehaviour
{
    public SplasherType type;
    public float lastSpawnTime;
    public bool playSfx;
    public bool canSplash = true;
    public string splashKey = "particle_water_giant_splash";
    public bool canLoop = true;
    public string loopKey = "particle_water_ripples_idle";
}
