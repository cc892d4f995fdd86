using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lanretor.NorriZo
{
    /// <summary>
    /// One pooled effect an obstacle plays, where it goes, and the filters that must all pass for
    /// it to play.
    /// </summary>
    [Serializable]
    public class ObstacleEffectConfig
    {
        public string effectKey;
        public ObstacleEffectPlacement placement;
        public ObstacleEffectOffsetDirection offsetDirection;
        public Vector3 offset;

        public List<ObstacleEffectTypeFilter> typeFilters;
        public List<ObstacleEffectSubtypeFilter> subtypeFilters;
        public List<ObstacleEffectPartTypeFilter> partTypeFilters;
        public List<ObstacleEffectDirectionFilter> directionFilters;
    }

    /// <summary>
    /// Impact turns the effect to face into the hit surface; Part leaves its rotation alone.
    /// </summary>
    public enum ObstacleEffectPlacement
    {
        Impact,
        Part
    }

    /// <summary>
    /// The offset is added to the contact point (Impact) or to the hit part's position (Part).
    /// </summary>
    public enum ObstacleEffectOffsetDirection
    {
        Impact,
        Part
    }
}
