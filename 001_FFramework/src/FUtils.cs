using System;

public static class FUtils
{
    /// <summary>
    /// The time every part of the game reads as now.
    /// </summary>
    public static DateTime UnifyNow
    {
        get { return DateTime.Now; }
    }
}
