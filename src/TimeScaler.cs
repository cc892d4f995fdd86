/*
 * Sets the global time scale; the physics step follows, so 0.5 gives 0.01.
 */
using Lanretor.Util;
using UnityEngine;
using Common.Audio;

public class TimeScaler : MonoBehaviour {
    public float timeScale;

    public void ApplyTime()
    {
        Time.timeScale = timeScale;
        Time.fixedDeltaTime = 0.02f * Time.timeScale;
    }
}
