/*
 * Sets up a NotificationManager with one achievement frame template and checks how queued banners
 * are shown in batches. The constructor fills the manager's serialized fields by reflection, as a
 * scene would. It also gives the Animator a Hide event at 0.5 s that calls OnAnimationHideEnd. The
 * tests read the Animator's Show integer, the canvas's active state and the Text children under
 * the layout parent.
 */
using System.Collections.Generic;
using System.Linq;
using Notifications;
using Notifications.Frames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace NorriZo.Tests
{
    // The in-game banners: up to three at a time, shown 4 s, then the rest of the queue.
    [Collection("Engine")]
    public class NotificationTests : EngineTest
    {
        readonly NotificationManager manager;
        readonly GameObject canvas;
        readonly Transform layout;
        readonly Animator animator;

        public NotificationTests()
        {
            GameObject canvasObject = null;
            Transform layoutParent = null;
            Animator animation = null;
            NotificationManager notifications = null;
            EngineLoop.Build(() =>
            {
                // The inactive frame becomes the prefab for the ACHIEVEMENT type, and its Name
                // Text is what Shown reads back for each banner.
                var template = new GameObject("AchievementFrame");
                var item = template.AddComponent<AchievementNotifItem>();
                var name = new GameObject("Name");
                name.transform.SetParent(template.transform);
                Set(item, "_questName", name.AddComponent<Text>());
                template.SetActive(false);
                // The data is held as object so that Set's reflection writes land on this instance
                // before it is cast into the list.
                object data = new NotificationData();
                Set(data, "_type", NotificationType.ACHIEVEMENT);
                Set(data, "_framePrefab", item);

                var root = new GameObject("Notifications");
                canvasObject = new GameObject("Canvas");
                layoutParent = new GameObject("Layout").transform;
                animation = root.AddComponent<Animator>();
                animation.AddEvent("Hide", 0.5f, "OnAnimationHideEnd");
                notifications = root.AddComponent<NotificationManager>();
                Set(notifications, "_canvas", canvasObject);
                Set(notifications, "_notificationLayoutParent", layoutParent);
                Set(notifications, "_notificationItemPoolParent", new GameObject("Pool").transform);
                Set(notifications, "_animation", animation);
                Set(notifications, "_notificationData", new List<NotificationData> { (NotificationData)data });
            });
            manager = notifications;
            canvas = canvasObject;
            layout = layoutParent;
            animator = animation;
        }

        /// <summary>
        /// Returns the names of the banners currently under the layout parent, in child order.
        /// </summary>
        string[] Shown()
        {
            return layout.GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
        }

        [Fact]
        public void BannersShowThreeAtATimeThenTheRest()
        {
            foreach (string name in new[] { "A", "B", "C", "D" })
            {
                manager.Queue(new AchievementNotification(name));
            }
            manager.PushQueue();
            Run(0.5f);
            // Show holds the number of banners that are up: three of the four, A to C.
            Assert.Equal(3, animator.GetInteger("Show"));
            Assert.Equal(new[] { "A", "B", "C" }, Shown());

            // After the 4 s display, Show drops to 0. Within the next second, which covers the 0.5
            // s Hide event, the rest of the queue, only D, comes up.
            Run(4f);
            Assert.Equal(0, animator.GetInteger("Show"));
            Run(1f);
            Assert.Equal(1, animator.GetInteger("Show"));
            Assert.Equal(new[] { "D" }, Shown());
        }

        [Fact]
        public void EmptyQueueHidesAndLaterPushesShow()
        {
            // Pushing an empty queue deactivates the canvas within one frame. A later single Push
            // activates it again with just that banner.
            manager.PushQueue();
            EngineLoop.Frame(1f / 30f);
            Assert.False(canvas.activeSelf);

            manager.Push(new AchievementNotification("A"));
            Run(0.5f);
            Assert.True(canvas.activeSelf);
            Assert.Equal(new[] { "A" }, Shown());
        }
    }
}
