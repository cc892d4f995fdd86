/*
 * Effect filter on obstacle part type; style decides whether types must hold it.
 */
using System;
using System.Collections.Generic;

namespace Lanretor.NorriZo
{
    [Serializable]
    public class ObstacleEffectPartTypeFilter
    {
        public ObstacleEffectTypeFilterStyle style;
        public List<ObstaclePartType> types;
    }
}
