using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour that carries its own enum-keyed events. Listeners run in the order they were
/// added; isFirst puts one before the others, isUseOnce removes it after its first call.
/// </summary>
public class GameEventUnity : MonoBehaviour, IGameEvent
{
    class Listener
    {
        public GameEventHandler handler;
        public bool isUseOnce;
    }

    Dictionary<System.Enum, List<Listener>> mEvents = new Dictionary<System.Enum, List<Listener>>();

    public bool IsDispose { get; private set; }

    protected virtual void Awake() { }

    protected virtual void Start() { }

    public void AddEvent(System.Enum type, GameEventHandler handler, bool isUseOnce = false, bool isFirst = false)
    {
        List<Listener> list;
        if (!mEvents.TryGetValue(type, out list))
        {
            list = new List<Listener>();
            mEvents[type] = list;
        }
        Listener listener = new Listener { handler = handler, isUseOnce = isUseOnce };
        if (isFirst)
            list.Insert(0, listener);
        else
            list.Add(listener);
    }

    public void RemoveEvent(System.Enum type, GameEventHandler handler)
    {
        List<Listener> list;
        if (mEvents.TryGetValue(type, out list))
            list.RemoveAll(l => l.handler == handler);
    }

    public void RemoveEvent(System.Enum type)
    {
        mEvents.Remove(type);
    }

    public void RemoveEvent()
    {
        mEvents.Clear();
    }

    public void DispatchEvent(System.Enum type, params object[] args)
    {
        List<Listener> list;
        if (!mEvents.TryGetValue(type, out list))
            return;
        // A copy, so listeners may add or remove listeners while it runs.
        foreach (Listener listener in list.ToArray())
        {
            if (listener.isUseOnce)
                list.Remove(listener);
            listener.handler(args);
        }
    }

    /// <summary>
    /// Dispatches on the next frame.
    /// </summary>
    public void DispatchAsyncEvent(System.Enum type, params object[] args)
    {
        StartCoroutine(dispatchNextFrame(type, args));
    }

    IEnumerator dispatchNextFrame(System.Enum type, object[] args)
    {
        yield return null;
        DispatchEvent(type, args);
    }

    public bool HasEvent(System.Enum type)
    {
        List<Listener> list;
        return mEvents.TryGetValue(type, out list) && list.Count > 0;
    }

    public void Dispose()
    {
        mEvents.Clear();
        IsDispose = true;
    }
}
