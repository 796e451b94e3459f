/// <summary>
/// Event keys for progress bars and scroll views, plus a progress direction.
/// </summary>
public enum eFUIProgressDir
{
    HOR,
    VER,
}

public enum eFUIProgressEvent
{
    TweenCountComplete,
    ToValueComplete,
}

public enum eFUIScrollViewEvent
{
    OnMove,
    UpdateItem,
    InitItem,
    InitItemComplete,
}
