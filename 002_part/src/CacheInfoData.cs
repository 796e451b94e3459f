using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One loaded asset in AssetsCachePool, with the objects that use it.
/// </summary>
public class CacheInfoData
{
    public UnityEngine.Object[] AllLoadedObj;
    public UnityEngine.Object LoadedObj;
    public float Size;
    public string Path;
    public float StartTime;
    public float LastActionTime;
    /// <summary>
    /// Seconds an entry that nothing references is kept after its last use.
    /// </summary>
    public float CacheTime;
    public List<GameObject> GameObjRefList = new List<GameObject>();

    /// <summary>
    /// With no live reference left and CacheTime passed since LastActionTime, disposes and
    /// returns true. Destroyed references stay listed, so the pool can clear their mappings.
    /// </summary>
    public bool CheckRefDispose()
    {
        if (GameObjRefList.Exists(go => go != null) || Time.time - LastActionTime < CacheTime)
        {
            return false;
        }
        Dispose();
        return true;
    }

    /// <summary>
    /// Lets go of the asset. The reference list stays, so the pool can clear its mappings.
    /// </summary>
    public void Dispose()
    {
        LoadedObj = null;
        AllLoadedObj = null;
    }
}

/// <summary>
/// The path an object holds in the pool; LoadInfo is set while that load is still running.
/// </summary>
public class RefObjCacheInfo
{
    public string Path;
    public Assets.AssetsLoadInfo LoadInfo;

    public RefObjCacheInfo(string path, Assets.AssetsLoadInfo loadInfo)
    {
        Path = path;
        LoadInfo = loadInfo;
    }
}

/// <summary>
/// A request waiting on a load of the same path.
/// </summary>
public struct SameLoadInfo
{
    public string Path;
    public CallBack<CacheInfoData, object[]> Call;
    public object[] Args;
    public GameObject RefGameObj;
    public Assets.AssetsLoadInfo LoadInfo;
    public int refGameObjHash;
}
