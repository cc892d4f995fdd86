/*
 * Holds the four directional tricks and maps combo counts to a bar percentage and an effect key.
 */
using UnityEngine;

public class Trick : MonoBehaviour
{
    public TrickData up;
    public TrickData left;
    public TrickData down;
    public TrickData right;

    public string[] trickKeys;

    private float[] comboFillFractions = new float[] { 0.125f, 0.25f, 0.375f, 0.5f, 0.625f, 0.75f, 0.875f, 1f };

    public float ComboBarValue(int comboCount)
    {
        comboCount = Mathf.Max(comboCount, 1);

        // The count is clamped to at least 1 and the index capped at the last entry: count 3 gives
        // 0.375, so 37.5; counts 0 and 1 give 12.5; count 20 gives 100.
        float result = comboFillFractions[comboCount - 1 < comboFillFractions.Length ? comboCount - 1: comboFillFractions.Length - 1];

        return result * 100f;
    }

    public string GetTrickEffect(int comboCount)
    {
        // Indexes by the raw count, so with three keys, combo 5 uses the last key.
        if (comboCount < trickKeys.Length)
        {
            return trickKeys[comboCount];
        }
        else
        {
            return trickKeys[trickKeys.Length - 1];
        }
    }

    public TrickData RandomTrickData()
    {
        // Random.Range with int arguments excludes 4, so it returns 0 to 3, and 0 yields right.
        switch (Random.Range(0, 4))
        {
            case 3: return down;
            case 2: return left;
            case 1: return up;
        }

        return right;
    }

    public TrickData GetTrickData(TrickDirection direction)
    {
        switch (direction)
        {
            case TrickDirection.Down:
                return down;
            case TrickDirection.Left:
                return left;
            case TrickDirection.Right:
                return right;
        }

        return up;
    }
}
