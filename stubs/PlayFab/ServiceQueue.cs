// Shared by the service stand-ins (PlayFab, Facebook, DeltaDNA, Unity IAP): answers are delivered on the next
// frame of the engine stand-in's player loop, as a remote service's replies would arrive; and one host hook that
// puts every service's client side back to a fresh app start (the server's state file is kept).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns
{
    internal static class ServiceQueue
    {
        private static List<Action> _pending = new List<Action>();
        private static bool _hooked;

        // Runs the action at the start of the next frame, not inside the caller's call.
        public static void Post(Action action)
        {
            if (!_hooked)
            {
                _hooked = true;
                EngineLoop.FrameStarted += Deliver;
            }

            _pending.Add(action);
        }

        private static void Deliver()
        {
            if (_pending.Count == 0)
            {
                return;
            }

            // Answers posted while these run wait for the following frame.
            List<Action> due = _pending;
            _pending = new List<Action>();

            foreach (Action action in due)
            {
                action();
            }
        }

        public static void Clear()
        {
            _pending.Clear();
        }

        // The engine stand-in's data folder (NORRIZO_DATA, else under the system temp): the services keep their
        // files there, beside the game's.
        public static string DataFolder
        {
            get { return Application.DataFolder; }
        }
    }

    public static class ServiceStandIns
    {
        /// <summary>
        /// For the host and tests: the app is started again in the same process. Undelivered answers are
        /// dropped and each service's client state is new (PlayFab logged out and its state file reread,
        /// Facebook uninitialised, DeltaDNA not started, the store uninitialised). Recorded events are kept.
        /// </summary>
        public static void NewStart()
        {
            ServiceQueue.Clear();
            global::PlayFab.PlayFabClientAPI.NewStart();
            global::Facebook.Unity.FB.NewStart();
            global::DeltaDNA.DDNA.NewStart();
            global::UnityEngine.Purchasing.UnityPurchasing.NewStart();
        }
    }
}
