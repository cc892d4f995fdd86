/*
 * Bends a curved world as the player's forward position grows. After each animation-and-pause span
 * ends, it picks a random target curve and lerps from the previous curve to that target over the
 * animation distance. ResetValues must run before SetPosition, because it creates the first item:
 * ease to defaultCurve over 40 units, then hold for 60.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class MapCurveAnimator : MonoBehaviour
{

  [SerializeField] private CurvedWorld_Controller controller;
  [SerializeField] private Vector2 xRange;
  [SerializeField] private Vector2 yRange;
  [SerializeField] private Vector3 defaultCurve;


  private float currentPosition;
  private CurveAnimItem nextAnim;
  private Vector3 prevCurve;

  private Vector3 RandomCurve()
  {
    return new Vector3(Random.Range(xRange.x, xRange.y), Random.Range(yRange.x, yRange.y), 0);
  }

  private void SetCurve(Vector3 curve)
  {
    controller.SetBend(curve);
  }

  public void ResetValues()
  {
    currentPosition = 0;
    nextAnim = new CurveAnimItem(currentPosition, defaultCurve, 40, 60);
    prevCurve = defaultCurve;
    SetCurve(defaultCurve);
  }

  public void SetPosition(float zPos)
  {
    currentPosition = zPos;
    // After ResetValues, a position of 101 passes 0 + 40 + 60. The next target then starts at 101,
    // with 100 units of animation and 100 of pause.
    if (currentPosition > nextAnim.StartPosition + nextAnim.AnimDistance + nextAnim.PauseDistance)
    {
      this.prevCurve = nextAnim.Curve;
      nextAnim = new CurveAnimItem(currentPosition, RandomCurve(), 100, 100);
    }

    // During the pause nothing is set, so the bend holds its last lerped value.
    if (currentPosition < nextAnim.StartPosition + nextAnim.AnimDistance)
    {
      // This is the fraction of the animation covered. For example, start 100, distance 100 and
      // position 150 give 0.5.
      float val = currentPosition - nextAnim.StartPosition;
      val *= nextAnim.Ratio;
      SetCurve(Vector3.Lerp(prevCurve, nextAnim.Curve, val));
    }
  }
}

[System.Serializable]
public struct CurveAnimItem
{
  private Vector3 curve;
  private float startPosition;
  private float animDistance;
  private float pauseDistance;
  private float ratio;

  public CurveAnimItem(float start, Vector3 curve, float anim, float pause)
  {
    startPosition = start;
    this.curve = curve;
    animDistance = anim;
    pauseDistance = pause;
    // A non-positive animation distance gives ratio 0, so the lerp stays at the previous curve.
    this.ratio = anim > 0 ? 1 / anim : 0;
  }

  public Vector3 Curve => curve;

  public float StartPosition => startPosition;

  public float AnimDistance => animDistance;

  public float PauseDistance => pauseDistance;

  public float Ratio => ratio;
}
