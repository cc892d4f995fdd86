using System;

namespace Characters
{
    /// <summary>
    /// One row of a character's stats panel: the stat and its rating in stars.
    /// </summary>
    [Serializable]
    public class CharacterStat
    {
        public CharacterStatType statType;
        public int intValue;
    }
}
