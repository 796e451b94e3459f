using UnityEngine;

/// <summary>
/// The host's part in the tests: runs frames of an eighth of a second (exact in binary, so
/// times add up without rounding).
/// </summary>
static class Host
{
    public static void Frames(int count = 1)
    {
        for (int i = 0; i < count; i++)
            StandIn.Frame(0.125f);
    }
}
