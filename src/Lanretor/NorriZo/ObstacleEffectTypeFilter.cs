using System;
using System.Collections.Generic;
using Daldedor.MapGeneration;

namespace Lanretor.NorriZo
{
    [Serializable]
    public class ObstacleEffectTypeFilter
    {
        public ObstacleEffectTypeFilterStyle style;
        public List<ObstacleType> types;
    }

    /// <summary>
    /// InList passes when the value is in the filter's list, NotInList when it is absent.
    /// </summary>
    public enum ObstacleEffectTypeFilterStyle
    {
        InList,
        NotInList
    }
}
