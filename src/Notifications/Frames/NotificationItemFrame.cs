using UnityEngine;

namespace Notifications.Frames
{
    // Containing item to gather and display the information on screen > Acquired and passed from NotificationManager
    public class NotificationItemFrame : MonoBehaviour
    {
        /// <summary>
        /// Called in order AssignNotificationValues, Prepare, then OnShow when the show animation
        /// ends.
        /// </summary>
        public virtual void AssignNotificationValues(INotification notification) { }
        public virtual void Prepare() { }
        public virtual void OnShow() { }
    }
}
