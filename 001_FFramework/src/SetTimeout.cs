using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls back after a delay, run by the frame through a hidden GameObject made on first use.
/// </summary>
public class SetTimeout : MonoBehaviour
{
    class Timer
    {
        public float delay;
        public float due;
        public CallBack callback;
        public bool isOnce;
        public bool isSeconds;
    }

    static SetTimeout mInstance;
    List<Timer> mTimers = new List<Timer>();

    /// <summary>
    /// isOnce: call once, else every delay. isSeconds: delay counts seconds of game time, else
    /// frames.
    /// </summary>
    public static void add(float delay, CallBack callback, bool isOnce, bool isSeconds)
    {
        if (mInstance == null)
            mInstance = new GameObject("SetTimeout").AddComponent<SetTimeout>();
        mInstance.mTimers.Add(new Timer { delay = delay, due = now(isSeconds) + delay, callback = callback, isOnce = isOnce, isSeconds = isSeconds });
    }

    static float now(bool isSeconds)
    {
        return isSeconds ? Time.time : Time.frameCount;
    }

    void Update()
    {
        foreach (Timer timer in mTimers.ToArray())
        {
            if (now(timer.isSeconds) < timer.due)
                continue;
            if (timer.isOnce)
                mTimers.Remove(timer);
            else
                timer.due += timer.delay;
            timer.callback();
        }
    }
}
