/// <summary>
/// Declares event contracts: GameEventHandler takes any argument list, GameEventInfo pairs a
/// handler with stored arguments, IGameEvent adds, removes, dispatches and checks handlers keyed by
/// enum values, and IGameEventArgs exposes an IsCancelDefaultAction flag.
/// </summary>
public delegate void GameEventHandler(params object[] args);
public struct GameEventInfo
{
    public GameEventHandler eventHandler;
    public object[] args;
}

public interface IGameEvent
{
    void AddEvent(System.Enum type, GameEventHandler handler, bool isUseOnce = false, bool isFirst = false);
    void RemoveEvent(System.Enum type, GameEventHandler handler);
    void RemoveEvent(System.Enum type);
    void RemoveEvent();
    void DispatchEvent(System.Enum type, params object[] args);
    void DispatchAsyncEvent(System.Enum type, params object[] args);
    bool HasEvent(System.Enum type);
    void Dispose();

    bool IsDispose { get; }
}

public interface IGameEventArgs
{
    bool IsCancelDefaultAction { get; set; }
}
