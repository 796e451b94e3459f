/*
 * Loads an atlas by relative path through the asset cache when the sprite starts with none,
 * assigns it to the sprite, and dispatches LoadComplete. SetDefaultValue fills the path and sprite
 * before Awake runs; Clear resets both.
 */
using UnityEngine;

public class AutoDefaultAtlasSprite : GameEventUnity,IAutoHandler 
{
    public enum eEventName
    {
        LoadComplete
    }
    [HideInInspector]
    public string DefaultPath;
    [HideInInspector]
    public UISprite UISprite;
    protected override void Awake()
    {
        base.Awake();
        if (UISprite == null || UISprite.atlas == null)
        {
            if (DefaultPath.IsNullOrEmpty())
                return;
            AssetsCachePool.Load(gameObject, Paths.getAtlasPath(DefaultPath), (cacheInfo, args) =>
            {
                try
                {
                    // Runs in the load callback, so the atlas appears only after the asynchronous
                    // load completes.
                    UISprite.atlas = ((GameObject)cacheInfo.LoadedObj).GetComponent<UIAtlas>();  
                    if (UISprite.IsLoadCompleteMakePixelPerfect)
                    {
                        UISprite.MakePixelPerfect();
                    }
                    if (DefaultPath.Contains("BattleViewAtlas"))
                    {
                        // Atlases whose path contains "BattleViewAtlas" get the largest possible
                        // cache time.
                        cacheInfo.CacheTime = float.MaxValue;
                    }
                    DispatchEvent(eEventName.LoadComplete);
                }
                catch (System.Exception e)
                {
                    // Any failure here skips the LoadComplete dispatch.
                    Log.error("Load Atlas Error : ",DefaultPath,"\n",e);
                }
            });
        }
        
    }
    public string SetDefaultValue(string path)
    {
        DefaultPath = path.Replace("Assets/Resources/Atlas/", string.Empty);
        // "Assets/Resources/Atlas/UI/Main.prefab" becomes "UI/Main". A path with no '.' makes
        // LastIndexOf return -1, so Substring throws.
        DefaultPath = DefaultPath.Substring(0,DefaultPath.LastIndexOf('.'));

        if (UISprite == null) UISprite = GetComponent<UISprite>();
        return DefaultPath;
    }

    public void Clear()
    {
        DefaultPath = null;
        UISprite = null;
    }
}
