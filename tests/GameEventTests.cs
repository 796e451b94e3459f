/*
 * Checks GameEventUnity, a component holding listeners keyed by enum value: adding, dispatching
 * with arguments, removing, and run-once and run-first listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameEventTests
{
    enum eTestEvent { A, B }

    [Fact]
    public void ListenersOnAComponentsEnumKeyedEvents()
    {
        var events = new GameObject("events").AddComponent<GameEventUnity>();
        var calls = new List<string>();
        GameEventHandler h = args => calls.Add("h" + args[0]);
        events.AddEvent(eTestEvent.A, h);
        Assert.True(events.HasEvent(eTestEvent.A));
        Assert.False(events.HasEvent(eTestEvent.B));

        events.DispatchEvent(eTestEvent.A, 1);
        // Dispatching B, which has no listener, does nothing, and dispatching A after its only
        // listener is removed reaches nobody.
        events.DispatchEvent(eTestEvent.B, 2);
        events.RemoveEvent(eTestEvent.A, h);
        events.DispatchEvent(eTestEvent.A, 3);

        Assert.Equal(new[] { "h1" }, calls);
        Assert.False(events.HasEvent(eTestEvent.A));
    }

    [Fact]
    public void OnceListenersRunOnceAndFirstListenersRunFirst()
    {
        var events = new GameObject("events").AddComponent<GameEventUnity>();
        var calls = new List<string>();
        events.AddEvent(eTestEvent.A, args => calls.Add("plain"));
        events.AddEvent(eTestEvent.A, args => calls.Add("once"), true);
        // The third and fourth arguments mark a listener as run-once and as run-first; the second
        // dispatch runs without the once listener.
        events.AddEvent(eTestEvent.A, args => calls.Add("first"), false, true);

        events.DispatchEvent(eTestEvent.A);
        events.DispatchEvent(eTestEvent.A);

        Assert.Equal(new[] { "first", "plain", "once", "first", "plain" }, calls);

        // Another enum's member with the same value is another event.
        events.RemoveEvent(System.DayOfWeek.Sunday);
        Assert.True(events.HasEvent(eTestEvent.A));
        // With no key, RemoveEvent drops the listeners of every event.
        events.RemoveEvent();
        Assert.False(events.HasEvent(eTestEvent.A));
    }
}
