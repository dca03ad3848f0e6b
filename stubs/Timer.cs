// Stand-in for the outside Timer package: callbacks after a delay, ticked by the engine once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer
{
    private static List<Timer> timers = new List<Timer>();

    private float duration;
    private Action onComplete;
    private Action<float> onUpdate;
    private bool isLooped;
    private bool useRealTime;
    private MonoBehaviour owner;
    private bool hasOwner;
    private int frame;
    private float start;
    private bool done;

    private float Clock
    {
        get { return useRealTime ? Time.unscaledTime : Time.time; }
    }

    public static Timer Register(float duration, Action onComplete, Action<float> onUpdate = null, bool isLooped = false, bool useRealTime = false, MonoBehaviour autoDestroyOwner = null)
    {
        Timer timer = new Timer
        {
            duration = duration,
            onComplete = onComplete,
            onUpdate = onUpdate,
            isLooped = isLooped,
            useRealTime = useRealTime,
            owner = autoDestroyOwner,
            hasOwner = !ReferenceEquals(autoDestroyOwner, null),
            frame = Time.frameCount
        };
        timer.start = timer.Clock;
        timers.Add(timer);
        return timer;
    }

    public void Cancel()
    {
        done = true;
    }

    public static void CancelAllRegisteredTimers()
    {
        foreach (Timer timer in timers)
        {
            timer.done = true;
        }
        timers = new List<Timer>();
    }

    internal static void UpdateAllTimers()
    {
        foreach (Timer timer in timers.ToArray())
        {
            if (!timer.done && timer.frame != Time.frameCount)
            {
                timer.Update();
            }
        }
        timers.RemoveAll(t => t.done);
    }

    private void Update()
    {
        if (hasOwner && owner == null)
        {
            done = true;
            return;
        }
        float elapsed = Clock - start;
        Call(() => onUpdate?.Invoke(elapsed));
        if (done || elapsed < duration)
        {
            return;
        }
        if (isLooped)
        {
            start = Clock;
        }
        else
        {
            done = true;
        }
        Call(onComplete);
    }

    private static void Call(Action action)
    {
        // Exceptions from callbacks are caught and logged here, so other timers in the same pass
        // still run; the Timer package lets them propagate.
        try
        {
            action?.Invoke();
        }
        catch (Exception e)
        {
            Debug.Exception(e);
        }
    }
}
