using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The language table, Resources/Lang: one key=value a line, read on first use.
/// </summary>
public static class Lang
{
    static Dictionary<string, string> mTable;

    /// <summary>
    /// A key the table lacks comes back as itself.
    /// </summary>
    public static string get(string key)
    {
        if (mTable == null)
        {
            mTable = new Dictionary<string, string>();
            TextAsset asset = Resources.Load("Lang") as TextAsset;
            if (asset != null)
            {
                foreach (string line in asset.text.Split('\n'))
                {
                    int at = line.IndexOf('=');
                    if (at > 0)
                        mTable[line.Substring(0, at)] = line.Substring(at + 1).TrimEnd('\r');
                }
            }
        }
        string value;
        return mTable.TryGetValue(key, out value) ? value : key;
    }
}
