using System.Collections.Generic;
using UnityEngine;

namespace Stats
{
    // List Instance
    [CreateAssetMenu(fileName = "AchievementList", menuName = "Lanretor/Stats/Achievements/AchievementList", order = 2)]
    public class AchievementList : ScriptableObject
    {
        /// <summary>
        /// A list of achievements available in the library
        /// </summary>
        [SerializeField]
        List<AchievementListItem> _achievements;

        public List<AchievementListItem> Achievements { get { return _achievements; } }

        /// <summary>
        /// Appends an empty item.
        /// </summary>
        public void Add()
        {
            _achievements.Add(new AchievementListItem());
        }
    }
}
