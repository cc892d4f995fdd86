using System;

namespace Tutorial
{
    /// <summary>
    /// In a tutorial state: the event that moves the tutorial to another state
    /// (TutorialState.NavigationActionForKey).
    /// </summary>
    [Serializable]
    public class NavigationKey
    {
        public string eventKey;
        public string targetStateKey;
    }
}
