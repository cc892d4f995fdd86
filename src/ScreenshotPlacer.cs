/*
 * A recyclable placer that stays empty during a trial run. Replace spawns only when
 * PlayerDataManager reports no trial, and at game start any instance already placed is returned if
 * a trial is running.
 */
using UnityEngine;
using Lanretor.Recycler;
using Lanretor;
using Lanretor.Events;

public class ScreenshotPlacer : RecyclablePlacer
{
    public void OnEnable()
    {
        // The listener is active only while the object is enabled; OnDisable removes it after
        // checking that the manager exists.
        Lanretor.Util.SingletonBehaviour<EventManager>.Instance.AddListener<UniversalEvents.GameDidStartEvent>(OnGameStart);
    }

    public void OnDisable()
    {
        EventManager eventManager = Lanretor.Util.SingletonBehaviour<EventManager>.Instance;
        if (eventManager != null)
        {
            eventManager.RemoveListener<UniversalEvents.GameDidStartEvent>(OnGameStart);
        }
    }

    public void OnGameStart(UniversalEvents.GameDidStartEvent gameEvent)
    {
        OnSpawnCheck();
    }

    public void OnSpawnCheck()
    {
        if (instance && Lanretor.Util.SingletonBehaviour<PlayerDataManager>.Instance.IsRunningTrial())
        {
            Return();
            instance = null;
        }
    }

    public override void Replace()
    {
        if (!Lanretor.Util.SingletonBehaviour<PlayerDataManager>.Instance.IsRunningTrial())
        {
            base.Replace();
        }
    }
}
