/*
 * Tracks a window that opens at lastTriggerTime and lasts duration seconds; the trigger methods
 * open it at once, after triggerWait accumulated seconds, or only once per window, and the query
 * methods report progress, returning zero until the first trigger.
 */
using System;
using UnityEngine;

[Serializable]
public class TimedEvent
{
    public float duration;

    public float triggerWait;

    public float lastTriggerTime;

    public bool lockTrigger = false;

    public bool firstTrigger;

    public float timeToTrigger;

    public virtual void Trigger()
    {
        lastTriggerTime = Time.time;
        firstTrigger = true;
    }

    public virtual void TimedTrigger()
    {
        // The timed variants must be called every frame, since timeToTrigger only grows by
        // deltaTime during these calls.
        if (timeToTrigger > triggerWait)
        {
            lastTriggerTime = Time.time;
            timeToTrigger = 0;
            firstTrigger = true;
        }
        else timeToTrigger += Time.deltaTime;
    }

    public virtual void TriggerOnce()
    {
        // Unlocks only after the previous window has expired, so repeated calls within it are
        // ignored.
        if (Time.time > lastTriggerTime + duration) lockTrigger = false;
        if (!lockTrigger)
        {
            lastTriggerTime = Time.time;
            lockTrigger = true;
            firstTrigger = true;
        }
    }

    public virtual void TimedTriggerOnce()
    {
        // Once the wait has passed, timeToTrigger stays above triggerWait while locked, so the
        // trigger fires on the first call after the window ends.
        if (timeToTrigger > triggerWait)
        {
            if (Time.time > lastTriggerTime + duration) lockTrigger = false;
            if (!lockTrigger)
            {
                lastTriggerTime = Time.time;
                lockTrigger = true;
                timeToTrigger = 0;
                firstTrigger = true;
            }
        }
        else timeToTrigger += Time.deltaTime;
    }

    public virtual bool IsActive()
    {
        return (Time.time < lastTriggerTime + duration && firstTrigger);
    }

    public virtual float TimeLeft()
    {
        if (firstTrigger != true) return 0;

        return Mathf.Max(0, lastTriggerTime + duration - Time.time);
    }

    public virtual float TimeLeftNormalized()
    {
        if (firstTrigger != true) return 0;

        // Example: duration 2, called 0.5 seconds after triggering, gives 1.5 / 2 = 0.75.
        return Mathf.Clamp01((lastTriggerTime + duration - Time.time) / duration);
    }

    public virtual float EventTime()
    {
        if (firstTrigger != true) return 0;

        return Mathf.Clamp(Time.time - lastTriggerTime, 0f, duration);
    }

    public virtual float EventTimeNormalized()
    {
        if (firstTrigger != true) return 0;

        return Mathf.Clamp01((Time.time - lastTriggerTime) / duration);
    }

    public virtual void ResetTimeToTrigger()
    {
        timeToTrigger = 0;
    }
}
