/// <summary>
/// 资源缓存池.
/// </summary>
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Caches loaded assets by path, records which game objects use each one, and merges simultaneous
/// loads of the same path into a single load. Load answers straight from cacheDic, or else queues a
/// SameLoadInfo in sameLoadDic and starts Assets.load only for the first request. onLoadComplete
/// then builds the CacheInfoData, registers the objects that asked for it, runs every queued
/// callback and checks the total size. cacheRefObjDic maps an object's hash code to the path it
/// last loaded, so a new Load for that object first releases its earlier load or cache reference.
/// RemoveFromCache and Release take entries out and subtract their Size from CurrentCacheSize. All
/// state is static.
/// </summary>
public class AssetsCachePool
{
    /// <summary>
    /// Finished loads keyed by path; only onLoadComplete adds entries.
    /// </summary>
    public static Dictionary<string, CacheInfoData> cacheDic = new Dictionary<string, CacheInfoData>();

    /// <summary>
    /// Keyed by GameObject.GetHashCode(); the value holds the object's path and, while that load is
    /// pending, its load info (null once loaded).
    /// </summary>
    public static Dictionary<int, RefObjCacheInfo> cacheRefObjDic = new Dictionary<int, RefObjCacheInfo>();

    /// <summary>
    /// Pending loads per path; later requests reuse the first entry's LoadInfo, and onLoadComplete
    /// removes the key before running callbacks.
    /// </summary>
    public static Dictionary<string, List<SameLoadInfo>> sameLoadDic = new Dictionary<string, List<SameLoadInfo>>();

    /// <summary>
    /// Sum of Size over cached entries, raised in onLoadComplete and lowered whenever an entry
    /// leaves cacheDic.
    /// </summary>
    public static float CurrentCacheSize = 0;

    /// <summary>
    /// 从缓存中获取.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static CacheInfoData GetFromCache(string path)
    {
        CacheInfoData rtn = null;
        cacheDic.TryGetValue(path, out rtn);
        return rtn;
    }
    // 取得引用此物体的资源信息.
    public static CacheInfoData GetFromCache(GameObject refGameObj)
    {
        // Looks up the object's hash code first, then the path recorded for it; returns null if
        // either lookup misses.
        int _hashCode = refGameObj.GetHashCode();
        if (cacheRefObjDic.ContainsKey(_hashCode))
        {
            return GetFromCache(cacheRefObjDic[_hashCode].Path);
        }
        return null;
    }

    /// <summary>
    /// 取得当前正在加载的相同资源.
    /// </summary>
    public static List<SameLoadInfo> GetLoadingAsset(string path)
    {
        List<SameLoadInfo> rtn = null;
        sameLoadDic.TryGetValue(path, out rtn);
        return rtn;
    }

    /// <summary>
    /// 移除加载完后需要回调的加载项.
    /// </summary>
    public static bool RemoveLoadingAsset(string path)
    {
        List<SameLoadInfo> rtn = null;
        if(sameLoadDic.TryGetValue(path, out rtn))
        {
            // The key and entries stay, so the load still finishes and is cached and a new request
            // still finds its load info, but no queued callback runs and no object is referenced.
            for(int i = 0; i < rtn.Count; i++)
            {
                var _info = rtn[i];
                _info.Call = null;
                _info.refGameObjHash = -1;
                rtn[i] = _info;
            }
        }
        // True whenever a pending load exists for the path, whether or not it had entries to
        // clear.
        return rtn != null;
    }
    /// <summary>
    /// 移除加载完后需要回调的加载项.
    /// </summary>
    public static bool RemoveLoadingAsset(GameObject refGameObj, string path)
    {
        List<SameLoadInfo> rtn = null;
        if(sameLoadDic.TryGetValue(path, out rtn))
        {
            for(int i = 0; i < rtn.Count; i++)
            {
                if(rtn[i].RefGameObj == refGameObj)
                {
                    // Copy, edit and write back so the change is stored if SameLoadInfo is a
                    // struct. The entry no longer owns the object, so the load completes without
                    // adding it as a reference or touching the mapping of its next load.
                    var _info = rtn[i];
                    _info.Call = null;
                    _info.refGameObjHash = -1;
                    rtn[i] = _info;
                    break;
                }
            }
        }
        // True whenever the path has a pending load, even if no entry matched; only the first
        // matching entry is cleared.
        return rtn != null;
    }

    /// <summary>
    /// 加载.
    /// </summary>
    public static void Load(GameObject refGameObj, string path, CallBack<CacheInfoData, object[]> call, params object[] args)
    {
        // A null or empty path returns at once and the callback is never called.
        if(path.IsNullOrEmpty())
        {
            return;
        }
        int _hashCode = -1;
        if(refGameObj != null)
        {
            _hashCode = refGameObj.GetHashCode();
            // An object already on record is detached from its old asset first: from the pending
            // load if one is running, or else from the cache entry, which may then be freed.
            if(cacheRefObjDic.ContainsKey(_hashCode))
            {
                if(cacheRefObjDic[_hashCode].LoadInfo != null)
                {
                    RemoveLoadingAsset(refGameObj, cacheRefObjDic[_hashCode].Path);
                    cacheRefObjDic.Remove(_hashCode);
                }
                else
                {
                    RemoveFromCache(refGameObj, cacheRefObjDic[_hashCode].Path);
                }
            }
            // The object now maps to the new path, with no load info until a load is queued below.
            cacheRefObjDic[_hashCode] = new RefObjCacheInfo(path, null);
        }
        CacheInfoData rtn = null; 
        // Cache hit: the callback runs synchronously, before Load returns.
        if(cacheDic.TryGetValue(path, out rtn))
        {
            rtn.GameObjRefList.Add(refGameObj);
            rtn.LastActionTime = Time.time;
            if(call != null)
            {
                call(rtn, args);
            }
        }
        else
        {
            Assets.AssetsLoadInfo _loadInfo = null;
            List<SameLoadInfo> _list = null;
            // The first request passes the path as the extra argument that onLoadComplete reads
            // back, so each path has only one load in flight.
            if(!sameLoadDic.TryGetValue(path, out _list))
            {
                _loadInfo = Assets.load(path, onLoadComplete, path);
                _list = new List<SameLoadInfo>();
                sameLoadDic[path] = _list;
            }
            else
            {
                _loadInfo = _list[0].LoadInfo;
            }
            // A hash of -1 marks an entry that owns no object, so completion registers no
            // reference for it.
            _list.Add(new SameLoadInfo { Path = path, Call = call, Args = args, RefGameObj = refGameObj, LoadInfo = _loadInfo, refGameObjHash = _hashCode });

            if(refGameObj != null)
            {
                // A non-null LoadInfo tells the next Load for this object that it is still
                // waiting, so it detaches rather than releasing a cache entry.
                cacheRefObjDic[_hashCode].LoadInfo = _loadInfo;
            }
        }
    }

    /// <summary>
    /// 加载完成.
    /// </summary>
    private static void onLoadComplete(AssetsData ad, params object[] args)
    {
        // args[0] is the path that Load passed to Assets.load.
        string _path = (string)args[0];
        List<SameLoadInfo> _list = sameLoadDic[_path];
        // Removed before the callbacks run, so a callback that loads the same path finds the new
        // cache entry and does not join this finished list.
        sameLoadDic.Remove(_path);
        if(ad.GetError().IsNullOrEmpty())    // 正确加载资源.
        {
			CacheInfoData _ci = new CacheInfoData();
            _ci.AllLoadedObj = ad.GetAll();
            _ci.LoadedObj = ad.GetMain();
            _ci.Size = ad.GetSize();
            _ci.Path = _path;
			_ci.StartTime = Time.time;
			_ci.LastActionTime = Time.time;
            cacheDic.Add(_path, _ci);
            CurrentCacheSize += _ci.Size;

            for (int i = 0; i < _list.Count; i++)
            {
                // Entries with no object, or cleared by RemoveLoadingAsset, add no reference; a
                // cleared entry's callback is null, so it is skipped too.
                if(_list[i].refGameObjHash != -1)
                {
                    _ci.GameObjRefList.Add(_list[i].RefGameObj);
                    // If the object's mapping was removed in the meantime, it is recreated for
                    // this path; an existing one keeps its path and only loses its pending load
                    // info.
                    if (!cacheRefObjDic.ContainsKey(_list[i].refGameObjHash))
                    {
                        cacheRefObjDic[_list[i].refGameObjHash] = new RefObjCacheInfo(_path, null);
                    }
                    cacheRefObjDic[_list[i].refGameObjHash].LoadInfo = null;
                }
                // Each callback is guarded, so an exception is logged and the remaining callbacks
                // still run.
                try
                {
                    if (_list[i].Call != null)
                    {
                        _list[i].Call(_ci, _list[i].Args);
                    }
                }
                catch (Exception ex)
                {
                    Log.error( "AssetsCachePool Complete Callback Error", _list[i].Call.Method, ex, _ci.Path);
                }
            }
            // The size check runs only after every waiting object has been registered as a
            // reference.
            CheckCacheSize();
        }
        else // 加载出错.
        {
            // On failure nothing is cached and every remaining callback receives null.
            for (int i = 0; i < _list.Count; i++)
            {
                try
                {
                    if(_list[i].Call != null)
                    {
                        _list[i].Call(null, _list[i].Args);
                    }
                }
                catch (Exception ex)
                {
                    Log.error( "AssetsCachePool Complete Callback Error", _list[i].Call.Method, ex, _path);
                }
            }
        }
    }
	
	/// <summary>
	/// 从缓存中移除
	/// </summary>
	/// <param name="refGameObj">Ref game object.</param>
	/// <param name="path">Path.</param>
	/// <param name="force">If set to <c>true</c> force.</param>
	public static void RemoveFromCache(GameObject refGameObj, string path, bool force = false)
    {
        int _hashCode = refGameObj.GetHashCode();
        CacheInfoData rtn = null;
        if (!cacheDic.TryGetValue(path, out rtn))
        {
            return;
        }
        // Detaches this object only; without force the entry stays while other objects still
        // reference it.
        rtn.GameObjRefList.Remove(refGameObj);
        cacheRefObjDic.Remove(_hashCode);
        if(rtn.GameObjRefList.Count > 0 && !force)
        {
            return;
        }
        // Force disposes outright; otherwise the result of CheckRefDispose decides whether the
        // entry is removed.
        bool _isDisposed = force;
        if (!_isDisposed)
        {
            _isDisposed = rtn.CheckRefDispose();
        }
        else
        {
            rtn.Dispose();
        }
        if(_isDisposed)
        {
            // Objects still listed also lose their mappings, so none of them points at a path that
            // is no longer cached.
            RemoveRefObj(rtn.GameObjRefList);
            cacheDic.Remove(path);
            cacheRefObjDic.Remove(_hashCode);
            CurrentCacheSize -= rtn.Size;
        }
    }
	
	/// <summary>
	/// 从缓存中移除
	/// </summary>
	/// <param name="path">Path.</param>
	/// <param name="force">If set to <c>true</c> force.</param>
	public static void RemoveFromCache(string path, bool force = false)
    {
        CacheInfoData rtn = null;
        if (!cacheDic.TryGetValue(path, out rtn))
        {
            return;
        }
        // Same steps as the overload above, but no object is detached first; Audio calls this with
        // force to drop a track.
        if (rtn.GameObjRefList.Count > 0 && !force)
        {
            return;
        }
        bool _isDisposed = force;
        if (!_isDisposed)
        {
            _isDisposed = rtn.CheckRefDispose();
        }
        else
        {
            rtn.Dispose();
        }
        if (_isDisposed)
        {
            RemoveRefObj(rtn.GameObjRefList);
            cacheDic.Remove(path);
            CurrentCacheSize -= rtn.Size;
        }
    }
	
    
	/// <summary>
	/// 从缓存中移除
	/// </summary>
	/// <param name="refGameObj">Reference game object.</param>
	/// <param name="force">If set to <c>true</c> force.</param>
	public static void RemoveFromCache(GameObject refGameObj, bool force = false)
    {
        int _hashCode = refGameObj.GetHashCode();
        // Resolves the path through the object's mapping; an object with no mapping is ignored.
        if(cacheRefObjDic.ContainsKey(_hashCode))
        {
            RemoveFromCache(refGameObj, cacheRefObjDic[_hashCode].Path, force);
        }
    }
	
	/// <summary>
	/// 清理.
	/// </summary>
	/// <param name="force">If set to <c>true</c> force clear.</param>
	public static void Release(bool force = false)
	{
		if(force)
		{
			// Forced release disposes every entry and drops all mappings without checking
			// references; sameLoadDic is left alone, so pending loads still complete and are
			// cached.
			cacheRefObjDic.Clear();
			foreach(var val in cacheDic.Values)
			{
				CurrentCacheSize -= val.Size;
				val.Dispose();
			}
			cacheDic.Clear();
			return;
		}
			
		// The values are copied so that cacheDic can be changed inside the loop; with three
		// entries and one passing CheckRefDispose, two remain.
		CacheInfoData[] _temp = new CacheInfoData[cacheDic.Count];
		cacheDic.Values.CopyTo(_temp, 0);
		for(int i = 0; i < _temp.Length; i++)
		{
			if(_temp[i].CheckRefDispose())
			{
				CurrentCacheSize -= _temp[i].Size;
				RemoveRefObj(_temp[i].GameObjRefList);
				cacheDic.Remove(_temp[i].Path);
			}
		}
    }
    
    private static void RemoveRefObj(List<GameObject> gameObj)
    {
        for(int i = 0; i < gameObj.Count; i++)
        {
            // ReferenceEquals skips only true nulls, so destroyed Unity objects, which compare
            // equal to null with ==, still have their mappings removed.
            if (!object.ReferenceEquals(gameObj[i], null))
            {
                cacheRefObjDic.Remove(gameObj[i].GetHashCode());
            }
        }
    }
	
    /// <summary>
    /// Bytes the cache may hold before CheckCacheSize releases what nothing references.
    /// </summary>
    public static float MaxCacheSize = 100 * 1024 * 1024;

    /// <summary>
    /// Check cache size.
    /// </summary>
    public static void CheckCacheSize()
    {
        // With the default of 104,857,600, a total of 110,000,000 after a load triggers one
        // non-forced Release; it runs once and can leave the total above the limit.
        if (CurrentCacheSize > MaxCacheSize)
        {
            Release();
        }
    }
    
    
    
}
