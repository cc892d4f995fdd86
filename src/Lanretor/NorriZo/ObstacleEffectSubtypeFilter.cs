/*
 * Effect filter on obstacle subtype; InList needs it in types, NotInList needs it absent.
 */
using System;
using System.Collections.Generic;
using Daldedor.MapGeneration;

namespace Lanretor.NorriZo
{
    [Serializable]
    public class ObstacleEffectSubtypeFilter
    {
        public ObstacleEffectTypeFilterStyle style;
        public List<ObstacleSubtype> types;
    }
}
