/// <summary>
/// Where each kind of asset lives under Resources.
/// </summary>
public static class Paths
{
    public static string getTexPath(string name)
    {
        return "Texture/" + name;
    }

    public static string getUIEffect(string name)
    {
        return "UIEffect/" + name;
    }

    public static string getAtlasPath(string name)
    {
        return "Atlas/" + name;
    }

    /// <summary>
    /// Callers name the folder themselves: Music/... or Sound/...
    /// </summary>
    public static string getAudioPath(string name)
    {
        return name;
    }
}
