using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Lanretor.UI;
using ScheduledNotifications = Assets.SimpleAndroidNotifications.NotificationManager;

namespace NorriZo.Host
{
    /// <summary>
    /// The player's device: registers the scenes as the build settings would, loads the first, and turns each
    /// action into what the engine sees (touches, keys, contacts, time).
    /// Actions: click NAME (a button's object name or CalvoniaButton key), tap, drag DX, key KEYCODE, contact A B, wait SECONDS, screen, events, quit.
    /// </summary>
    public class Player
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Starts the game (or the scene named, e.g. the demo scene) on a fresh engine.</summary>
        public static Player Start(string scene = GameScene.Name)
        {
            // The player runs in its install folder: a relative path (the title data's images) is read from there.
            System.IO.Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            EngineLoop.Reset();
            // A new start of the app: the services' answers to the last one are not delivered.
            StandIns.ServiceStandIns.NewStart();
            GameScene.Register();
            DemoScene.Register();
            SceneManager.LoadScene(scene);
            Player player = new Player();
            player.Wait(FrameTime);
            return player;
        }

        /// <summary>Runs one action line; false when the player quits.</summary>
        public bool Do(string line)
        {
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            switch (words[0])
            {
                case "click":
                    Say(Click(string.Join(" ", words.Skip(1))) ? null : "no active button named " + string.Join(" ", words.Skip(1)));
                    break;
                case "tap":
                    Tap();
                    break;
                case "drag":
                    Drag(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    Wait(FrameTime);
                    break;
                case "contact":
                    Say(Contact(words[1], words[2]) ? null : "no active objects named " + words[1] + " and " + words[2]);
                    break;
                case "wait":
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    Console.Write(Screen());
                    break;
                case "events":
                    Console.Write(Events());
                    break;
                case "quit":
                    return false;
                default:
                    Say("unknown action: " + words[0]);
                    break;
            }
            return true;
        }

        public void Quit()
        {
            Wait(FrameTime);
        }

        /// <summary>Runs the player loop for the given seconds of real time.</summary>
        public void Wait(float seconds)
        {
            for (float t = 0f; t < seconds; t += FrameTime)
            {
                EngineLoop.Frame(FrameTime);
            }
        }

        public bool Click(string name)
        {
            // The tap reaches the topmost frame (the last opened) before a covered one.
            foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>().OrderBy(Depth))
            {
                if ((button.gameObject.name == name || (button is CalvoniaButton && ((CalvoniaButton)button).buttonKey == name)) && button.Press())
                {
                    Wait(FrameTime);
                    return true;
                }
            }
            return false;
        }

        // The place of the button's frame in the frame stack, from the top; after them, buttons of no open frame.
        static int Depth(Button button)
        {
            Frame frame = button.GetComponentInParent<Frame>();
            for (int i = 0; RMFrameManager.Instance != null && i < RMFrameManager.Instance.FrameCount(); i++)
            {
                if (RMFrameManager.Instance.FrameFromTop(i) == frame)
                {
                    return i;
                }
            }
            return int.MaxValue;
        }

        public void Tap()
        {
            Vector2 at = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            Touch(TouchPhase.Began, at, Vector2.zero);
            Touch(TouchPhase.Ended, at, Vector2.zero);
        }

        public void Drag(float dx)
        {
            Vector2 at = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            Touch(TouchPhase.Began, at, Vector2.zero);
            const int steps = 5;
            Vector2 step = new Vector2(dx / steps, 0f);
            for (int i = 0; i < steps; i++)
            {
                at += step;
                Touch(TouchPhase.Moved, at, step);
            }
            Touch(TouchPhase.Ended, at, Vector2.zero);
        }

        void Touch(TouchPhase phase, Vector2 position, Vector2 delta)
        {
            Touch touch = new Touch { fingerId = 0, phase = phase, position = position, rawPosition = position, deltaPosition = delta, deltaTime = FrameTime, tapCount = 1 };
            Input.SetTouches(touch);
            // The event system sends the touch to the EventTriggers under it (the photo's stickers ...).
            UnityEngine.EventSystems.PointerEvents.Send(touch);
            Wait(FrameTime);
        }

        public bool Contact(string a, string b)
        {
            GameObject first = GameObject.Find(a);
            GameObject second = GameObject.Find(b);
            if (first == null || second == null)
            {
                return false;
            }
            // A touch: the bodies meet (a trigger or a collision, as their colliders are), and part the next frame.
            bool trigger = first.GetComponent<Collider>().isTrigger || second.GetComponent<Collider>().isTrigger;
            PhysicsContacts.Touch(first, second);
            Wait(FrameTime);
            if (first != null && second != null)
            {
                if (trigger)
                {
                    PhysicsContacts.TriggerExit(first, second);
                }
                else
                {
                    PhysicsContacts.CollideExit(first, second);
                }
            }
            return true;
        }

        /// <summary>
        /// The open frames (RMFrameManager's stack, bottom to top, by id) with the texts each shows, then the
        /// texts shown outside the frames (the loading screen ...).
        /// </summary>
        public string Screen()
        {
            StringBuilder sb = new StringBuilder();
            List<Text> texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => !string.IsNullOrEmpty(t.text)).ToList();
            RMFrameManager frames = RMFrameManager.Instance;
            for (int i = frames == null ? -1 : frames.FrameCount() - 1; i >= 0; i--)
            {
                Frame frame = frames.FrameFromTop(i);
                sb.Append('[').Append(frame.Identifier).Append(']').Append(frame.gameObject.activeInHierarchy ? "" : " (minimized)").Append('\n');
                foreach (Text text in texts.Where(t => t.GetComponentInParent<Frame>() == frame).ToList())
                {
                    sb.Append("  ").Append(text.gameObject.name).Append(": ").Append(text.text).Append('\n');
                    texts.Remove(text);
                }
            }
            foreach (Text text in texts)
            {
                sb.Append(text.gameObject.name).Append(": ").Append(text.text).Append('\n');
            }
            return sb.ToString();
        }

        /// <summary>
        /// The analytics events recorded so far, oldest first: DeltaDNA's ("ddna NAME {params}"), then Facebook's
        /// app events and purchases ("fb ..."); then the notifications scheduled ("notification in SECONDS s: TITLE -
        /// TEXT").
        /// </summary>
        public static string Events()
        {
            StringBuilder sb = new StringBuilder();
            foreach (DeltaDNA.RecordedEvent e in DeltaDNA.DDNA.RecordedEvents)
            {
                sb.Append("ddna ").Append(e).Append('\n');
            }
            foreach (Facebook.Unity.RecordedAppEvent e in Facebook.Unity.FB.RecordedAppEvents)
            {
                sb.Append("fb ").Append(e.Name).Append(' ').Append(Format(e.Parameters)).Append('\n');
            }
            foreach (Facebook.Unity.RecordedPurchase e in Facebook.Unity.FB.RecordedPurchases)
            {
                sb.Append("fb purchase ").Append(e.Amount.ToString(CultureInfo.InvariantCulture)).Append(' ').Append(e.Currency).Append(' ').Append(Format(e.Parameters)).Append('\n');
            }
            foreach (ScheduledNotifications.Record n in ScheduledNotifications.Scheduled)
            {
                sb.Append("notification in ").Append(n.Delay.TotalSeconds.ToString("0", CultureInfo.InvariantCulture)).Append(" s: ").Append(n.Title).Append(" - ").Append(n.Message).Append('\n');
            }
            return sb.ToString();
        }

        static string Format(Dictionary<string, object> parameters)
        {
            return parameters == null ? "{}" : "{" + string.Join(", ", parameters.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + "}";
        }

        static void Say(string message)
        {
            if (message != null)
            {
                Console.WriteLine(message);
            }
        }
    }
}
