using UnityEngine;

/// <summary>
/// Destroys its object once life drops below zero; life itself is spent, so the starting value is
/// lost.
/// </summary>
public class TimedLife : MonoBehaviour
{
    public float life;

    // Update is called once per frame
    void Update()
    {
        life -= Time.deltaTime;
        if (life < 0)
        {
            Destroy(this.gameObject);
        }
    }
}
