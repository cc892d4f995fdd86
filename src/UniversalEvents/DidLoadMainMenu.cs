/*
 * Declares GameEvent message types for an event system. Most carry no data and signal by their
 * type alone. The others hold a button key, a bump kind, two reload flags, a purchased product ID,
 * or an object key with an active flag.
 */
using UnityEngine;
using Lanretor.Events;

namespace UniversalEvents
{
    public class GameDidStartEvent : GameEvent
    {

    }
    public class CharacterReloadEvent : GameEvent
    {

    }
    public class MapReloadEvent : GameEvent
    {

    }
    public class ButtonPressEvent : GameEvent
    {
        public string key;
        public ButtonPressEvent(string key)
        {
            this.key = key;
        }
    }
    public class BumpEvent : GameEvent
    {
        /// <summary>
        /// SideBump is used when the constructor gets no argument.
        /// </summary>
        public enum BumpType
        {
            SideBump,
            Death
        }

        public BumpType type;
        public BumpEvent(BumpType type = BumpType.SideBump)
        {
            this.type = type;
        }
    }
    public class PlayFabSyncFinished : GameEvent
    {

    }
    public class ReloadGameScene : GameEvent
    {
        /// <summary>
        /// These are public fields with no constructor, so they are set after creation; both start
        /// as false.
        /// </summary>
        public bool autoPlay;
        public bool resetGameServices;
    }
    public class LoadingScreenEnded : GameEvent
    {
    }
    public class QuickLoadShow : GameEvent
    {
    }
    public class QuickLoadHide : GameEvent
    {
    }
    public class HideLogo : GameEvent
    {
    }
    public class DidLoadMainMenu : GameEvent
    {
        
    }
    public class DidPurchaseInapp : GameEvent
    {
        /// <summary>
        /// Set only through the constructor and read through a getter, so the ID cannot change
        /// after the event is created.
        /// </summary>
        private string productID;
        public DidPurchaseInapp(string productID)
        {
            this.productID = productID;
        }
        public string ProductID
        {
            get
            {
                return productID;
            }
        }
    }

    public class ActivateBoolEvent : GameEvent
    {
        /// <summary>
        /// Both values are fixed at construction and exposed through read-only properties.
        /// </summary>
        string _objectkey;
        bool _isActive;
        public ActivateBoolEvent(string objectKey, bool isActive)
        {
            _objectkey = objectKey;
            _isActive = isActive;
        }

        public string ObjectKey
        {
            get
            {
                return _objectkey;
            }
        }
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
        }
    }
}
