using System;

namespace Lanretor.NorriZo
{
    /// <summary>
    /// Compares one axis of the collision direction with value, both cut to tenths.
    /// </summary>
    [Serializable]
    public class ObstacleEffectDirectionFilter
    {
        public ObstacleEffectDirectionFilterAxis axis;
        public ObstacleEffectValueFilterStyle style;
        public float value;
    }

    public enum ObstacleEffectDirectionFilterAxis
    {
        X,
        Y,
        Z
    }

    public enum ObstacleEffectValueFilterStyle
    {
        EqualTo,
        LessThan,
        LessThanOrEqualTo,
        GreaterThan,
        GreaterThanOrEqualTo
    }
}
