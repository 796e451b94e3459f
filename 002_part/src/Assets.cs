using UnityEngine;
using UnityEngine.Profiling;

/// <summary>
/// Loads an asset from Resources and calls back on a later frame.
/// </summary>
public static class Assets
{
    /// <summary>
    /// Marks a load in flight.
    /// </summary>
    public class AssetsLoadInfo
    {
    }

    public static AssetsLoadInfo load(string path, CallBack<AssetsData, object[]> callback, params object[] args)
    {
        ResourceRequest request = Resources.LoadAsync(path);
        request.completed += (op) => callback(new AssetsData(path, request.asset), args);
        return new AssetsLoadInfo();
    }
}

/// <summary>
/// The result of a load: the asset, or an error when there is none at the path.
/// </summary>
public class AssetsData
{
    string mPath;
    UnityEngine.Object mMain;

    public AssetsData(string path, UnityEngine.Object main)
    {
        mPath = path;
        mMain = main;
    }

    public string GetError()
    {
        return mMain == null ? "No asset at " + mPath : null;
    }

    public UnityEngine.Object GetMain()
    {
        return mMain;
    }

    public UnityEngine.Object[] GetAll()
    {
        return new UnityEngine.Object[] { mMain };
    }

    /// <summary>
    /// The asset's size in bytes.
    /// </summary>
    public float GetSize()
    {
        return Profiler.GetRuntimeMemorySizeLong(mMain);
    }
}
