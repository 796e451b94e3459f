/*
 * Loads a texture by name through AssetsCachePool into an NGUI UITexture, can resize it to its
 * pixel size, and calls a per-load callback when the load completes. SetGray switches the tint to
 * black and back to the color captured in Awake.
 */
using UnityEngine;

public class FUITexture : UITexture
{
    public bool Set_LoadedAutoPixel;
    public static bool checkMemory = false;
    public CallBack LoadCompleteCallback;
    private Color mOriginalColor;

    protected override void Awake()
    {
        base.Awake();

        // SetGray(false) restores this color, so a tint set after Awake is lost on the next
        // ungray.
        mOriginalColor = color;
    }

    public void load(string name, CallBack loadCompleteCallback = null, bool setMainTextureNull = true)
    {
        if (checkMemory)
        {
            // With checkMemory on, loading onto a texture that already shows one while no callback
            // is set logs this object's hierarchy path.
            if (LoadCompleteCallback == null && mainTexture != null)
            {
                Debug.LogError("FUITexture Error : " + GetTransfParentListStr(transform));
            }
        }

        // Each load replaces the callback, so only the latest load's callback runs.
        LoadCompleteCallback = loadCompleteCallback;
        if (setMainTextureNull)
        {
            mainTexture = null;
        }

        if (name.IsNullOrEmpty())
        {
            return;
        }

        AssetsCachePool.Load(gameObject, Paths.getTexPath(name), onLoadComplete);
    }

    void onLoadComplete(CacheInfoData cacheInfo, params object[] args)
    {
       

        if (cacheInfo == null)
        {
            return;
        }

        mainTexture = (Texture) cacheInfo.LoadedObj;

        if (Set_LoadedAutoPixel)
        {
            MakePixelPerfect();
        }

        // this != null uses Unity's destroyed-object check, so the callback is skipped once the
        // component is destroyed.
        if (this != null && LoadCompleteCallback != null)
        {
            LoadCompleteCallback();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    /// <summary>
    /// 设置灰色
    /// </summary>
    public void SetGray(bool v)
    {
        if (v)
        {
            color = Color.black;
        }
        else
        {
            color = mOriginalColor;
        }

    }
    public bool GetGray()
    {
       // Treats opaque black, the tint set by SetGray(true), as gray.
       return color.a > 0.999f && color.r <= 0 && color.g <= 0 && color.b <= 0;
    }

    private string GetTransfParentListStr(Transform transf)
    {
        string result = string.Empty;
        // GetComponentsInParent lists this transform first and then its ancestors, so walking
        // backwards builds a root-to-self path like "A/B/C" once the trailing slash is cut.
        Transform[] temps = transf.GetComponentsInParent<Transform>(true);
        for (int i = temps.Length - 1; i >= 0; i--)
        {
            result += temps[i].gameObject.name + "/";
        }

        if (temps.Length > 0)
        {
            result = result.Substring(0, result.Length - 1);
        }

        return result;
    }
}
