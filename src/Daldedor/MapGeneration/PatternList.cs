/*
 * Asset holding AreaPatterns that MapSliceManager looks up by key: a linear scan returns the first
 * match, so with duplicate keys the earlier entry wins, and it returns null if none matches.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Daldedor.MapGeneration
{
    [CreateAssetMenu(fileName = "AreaPatternList", menuName = "MapGeneration/AreaPatternList")]
    public class PatternList : ScriptableObject
    {
        public List<AreaPattern> patterns;

        public AreaPattern PatternForKey(string key)
        {
            for (int i = 0; i < patterns.Count; i++)
            {
                if (patterns[i].key == key)
                {
                    return patterns[i];
                }
            }

            return null;
        }
    }
}
