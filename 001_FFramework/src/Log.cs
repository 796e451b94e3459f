using UnityEngine;

/// <summary>
/// The game's log. Nothing is written while LogEnableType is Disabled.
/// </summary>
public static class Log
{
    public enum eLogEnableType
    {
        Disabled,
        Error,
    }

    public static eLogEnableType LogEnableType = eLogEnableType.Error;

    public static void error(params object[] args)
    {
        if (LogEnableType >= eLogEnableType.Error)
            Debug.LogError(string.Join(" ", args));
    }
}
