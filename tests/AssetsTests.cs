/*
 * Exercises the static AssetsCachePool, and the widgets that load through it, against asset files
 * under Assets/Resources. Each test class's constructor empties the pool first, because the pool's
 * state is static and xUnit builds a new class instance for every test. Loads finish only once the
 * test steps frames with Host.Frames, so assertions before that call see the pending state and
 * those after it see the cache.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class AssetsCachePoolTests
{
    const string Icon = "Texture/icon";
    const string Hit = "Sound/hit";

    public AssetsCachePoolTests()
    {
        AssetsCachePool.Release(true);
        // 100 * 1024 * 1024 is 104,857,600 bytes, far above the test files, so no test evicts by
        // size unless it lowers this itself.
        AssetsCachePool.MaxCacheSize = 100 * 1024 * 1024;
    }

    [Fact]
    public void LoadsOncePerPathForEveryObjectAndAnswersHitsAtOnce()
    {
        var a = new GameObject("a");
        var b = new GameObject("b");
        CacheInfoData gotA = null, gotB = null, gotC = null;
        AssetsCachePool.Load(a, Icon, (ci, args) => gotA = ci);
        AssetsCachePool.Load(b, Icon, (ci, args) => gotB = ci);
        var waiting = AssetsCachePool.GetLoadingAsset(Icon);
        // Both waiters share one LoadInfo: a second request for a path already loading joins that
        // load instead of starting another.
        Assert.Same(waiting[0].LoadInfo, waiting[1].LoadInfo);
        // Nothing has been called back yet, because the load completes on a later frame.
        Assert.Null(gotA);

        Host.Frames();
        Assert.Same(gotA, gotB);
        Assert.Equal(new[] { a, b }, gotA.GameObjRefList);
        Assert.Equal(8, ((Texture)gotA.LoadedObj).width);
        // Size matches the byte length of the file on disk, and with one entry it is the whole
        // cache size.
        Assert.Equal(new FileInfo("Assets/Resources/Texture/icon.png").Length, gotA.Size);
        Assert.Equal(gotA.Size, AssetsCachePool.CurrentCacheSize);

        AssetsCachePool.Load(new GameObject("c"), Icon, (ci, args) => gotC = ci, 1);
        // A path already cached answers at once, with no frame stepped, and hands back the same
        // entry.
        Assert.Same(gotA, gotC);
        Assert.Same(gotA, AssetsCachePool.GetFromCache(b));
    }

    [Fact]
    public void AMissingFileCallsBackNullAndCachesNothing()
    {
        bool called = false;
        AssetsCachePool.Load(new GameObject(), "Texture/none", (ci, args) => called = ci == null);
        Host.Frames();
        Assert.True(called);
        // A failed load neither enters the cache nor stays in the loading table.
        Assert.Null(AssetsCachePool.GetFromCache("Texture/none"));
        Assert.Null(AssetsCachePool.GetLoadingAsset("Texture/none"));
    }

    [Fact]
    public void AnObjectLoadingANewPathGivesUpItsOldOne()
    {
        var a = new GameObject();
        int iconCalls = 0;
        AssetsCachePool.Load(a, Icon, (ci, args) => iconCalls++);
        // Still loading: only the pending callback is dropped.
        AssetsCachePool.Load(a, Hit, null);
        Host.Frames();
        Assert.Equal(0, iconCalls);
        Assert.Empty(AssetsCachePool.GetFromCache(Icon).GameObjRefList);

        // Loaded: its reference goes, and with it the entry nothing else holds.
        AssetsCachePool.Load(a, Icon, null);
        Assert.Null(AssetsCachePool.GetFromCache(Hit));
        Assert.Equal(Icon, AssetsCachePool.GetFromCache(a).Path);
    }

    [Fact]
    public void ARequestAfterTheWaitersWereDroppedJoinsTheRunningLoad()
    {
        var a = new GameObject();
        var b = new GameObject();
        bool calledA = false, calledB = false;
        AssetsCachePool.Load(a, Icon, (ci, args) => calledA = true);
        // This drops the waiters for Icon but not the load already running, so b's later request
        // joins it and only b is called.
        AssetsCachePool.RemoveLoadingAsset(Icon);
        AssetsCachePool.Load(b, Icon, (ci, args) => calledB = true);
        Host.Frames();
        Assert.False(calledA);
        Assert.True(calledB);
        Assert.Equal(new[] { b }, AssetsCachePool.GetFromCache(Icon).GameObjRefList);
    }

    [Fact]
    public void RemovalByObjectPathOrForceFreesOnlyWhatItMay()
    {
        var a = new GameObject();
        var b = new GameObject();
        AssetsCachePool.Load(a, Icon, null);
        AssetsCachePool.Load(b, Icon, null);
        Host.Frames();
        float size = AssetsCachePool.CurrentCacheSize;

        AssetsCachePool.RemoveFromCache(a);
        // Without force, removal by path keeps an entry that another object (b) still holds.
        AssetsCachePool.RemoveFromCache(Icon);
        Assert.NotNull(AssetsCachePool.GetFromCache(Icon));
        Assert.Null(AssetsCachePool.GetFromCache(a));

        // With force the entry goes even though b holds it, and the cache size falls to 0.
        AssetsCachePool.RemoveFromCache(Icon, true);
        Assert.Null(AssetsCachePool.GetFromCache(Icon));
        Assert.Null(AssetsCachePool.GetFromCache(b));
        Assert.Equal(0, AssetsCachePool.CurrentCacheSize);

        AssetsCachePool.Load(a, Icon, null);
        Host.Frames();
        AssetsCachePool.RemoveFromCache(a, Icon, true);
        Assert.Null(AssetsCachePool.GetFromCache(Icon));
        Assert.Equal(0, AssetsCachePool.CurrentCacheSize);
        Assert.True(size > 0);
    }

    [Fact]
    public void ReleaseFreesWhatNothingHoldsOnceItsCacheTimeHasPassed()
    {
        var a = new GameObject();
        var b = new GameObject();
        AssetsCachePool.Load(a, Icon, (ci, args) => ci.CacheTime = 1f);
        AssetsCachePool.Load(b, Hit, null);
        Host.Frames();
        // Destroying a leaves the Icon entry with no holder; it must still wait out the CacheTime
        // of 1 second set in a's callback.
        Object.DestroyImmediate(a);

        AssetsCachePool.Release();
        // Released too soon: the cache time has not passed yet.
        Assert.NotNull(AssetsCachePool.GetFromCache(Icon));
        Host.Frames(8);
        AssetsCachePool.Release();
        Assert.Null(AssetsCachePool.GetFromCache(Icon));
        // The map is keyed by the object's hash code, which for engine objects is their unique id,
        // so the destroyed holder's key must be gone too.
        Assert.False(AssetsCachePool.cacheRefObjDic.ContainsKey(a.GetHashCode()));
        // Hit stays because b is alive and holds it; only Release(true) frees it.
        Assert.NotNull(AssetsCachePool.GetFromCache(Hit));

        AssetsCachePool.Release(true);
        Assert.Null(AssetsCachePool.GetFromCache(Hit));
        Assert.Equal(0, AssetsCachePool.CurrentCacheSize);
    }

    [Fact]
    public void PastTheMaximumSizeALoadReleasesWhatNothingHolds()
    {
        var a = new GameObject();
        AssetsCachePool.Load(a, Icon, null);
        Host.Frames();
        Object.DestroyImmediate(a);
        // One byte is below any asset, so the next load is over the limit and must free the unheld
        // Icon while keeping Hit, which is still held.
        AssetsCachePool.MaxCacheSize = 1;

        AssetsCachePool.Load(new GameObject(), Hit, null);
        Host.Frames();
        Assert.Null(AssetsCachePool.GetFromCache(Icon));
        Assert.NotNull(AssetsCachePool.GetFromCache(Hit));
        Assert.Equal(AssetsCachePool.GetFromCache(Hit).Size, AssetsCachePool.CurrentCacheSize);
    }
}

public class LoadedWidgetTests
{
    public LoadedWidgetTests()
    {
        AssetsCachePool.Release(true);
    }

    [Fact]
    public void TextureShowsTheLoadedTextureAtItsSize()
    {
        var root = new GameObject("Root");
        var go = new GameObject("Icon");
        // Parenting under Root gives the path "Root/Icon" that the memory check writes in its log.
        go.transform.SetParent(root.transform, false);
        var tex = go.AddComponent<FUITexture>();
        // With this set the widget takes the texture's own size, 8 by 4 for icon.png.
        tex.Set_LoadedAutoPixel = true;
        bool called = false;
        tex.load("icon", () => called = true);
        Assert.Null(tex.mainTexture);

        Host.Frames();
        Assert.True(called);
        Assert.Equal("icon", tex.mainTexture.name);
        Assert.Equal(new[] { 8, 4 }, new[] { tex.width, tex.height });

        tex.SetGray(true);
        Assert.True(tex.GetGray());
        tex.SetGray(false);
        Assert.Equal(Color.white, tex.color);

        // An empty name clears the shown texture at once.
        tex.load("");
        Assert.Null(tex.mainTexture);
    }

    [Fact]
    public void MemoryCheckLogsLoadingOverAShownTexture()
    {
        var root = new GameObject("Root");
        var go = new GameObject("Icon");
        go.transform.SetParent(root.transform, false);
        var tex = go.AddComponent<FUITexture>();
        tex.load("icon");
        Host.Frames();
        var log = new StringWriter();
        var stderr = System.Console.Error;
        // The error is expected on standard error, so the test captures it there; finally restores
        // both the stream and the static flag so later tests are unaffected.
        System.Console.SetError(log);
        FUITexture.checkMemory = true;
        try
        {
            // Loading over a texture that is already shown, while checkMemory is on, is what gets
            // reported.
            tex.load("icon");
        }
        finally
        {
            FUITexture.checkMemory = false;
            System.Console.SetError(stderr);
        }
        Assert.Contains("FUITexture Error : Root/Icon", log.ToString());
    }

    [Fact]
    public void AtlasSpriteLoadsItsDefaultAtlasOnAwake()
    {
        var go = new GameObject("sprite");
        // Kept inactive so that AddComponent does not activate the behaviours; their activation
        // work waits until SetActive(true), after the path and handler are set.
        go.SetActive(false);
        var sprite = go.AddComponent<UISprite>();
        var auto = go.AddComponent<AutoDefaultAtlasSprite>();
        // The "Assets/Resources/Atlas/" prefix and the ".prefab" extension are stripped, leaving
        // "UI/Common".
        Assert.Equal("UI/Common", auto.SetDefaultValue("Assets/Resources/Atlas/UI/Common.prefab"));
        Assert.Same(sprite, auto.UISprite);
        bool loaded = false;
        auto.AddEvent(AutoDefaultAtlasSprite.eEventName.LoadComplete, args => loaded = true);

        go.SetActive(true);
        Assert.Null(sprite.atlas);
        Host.Frames();
        Assert.True(loaded);
        Assert.NotNull(sprite.atlas);

        auto.Clear();
        Assert.Null(auto.DefaultPath);
        Assert.Null(auto.UISprite);
    }

    [Fact]
    public void UIEffectInstantiatesUnderItselfThenDestroysItself()
    {
        var root = new GameObject("root");
        // The render queue set on an ancestor, 3100, is expected on the effect's material.
        root.AddComponent<InspectorSetRenderQueue>().RenderQueue = 3100;
        var go = new GameObject("fx");
        go.SetActive(false);
        go.transform.SetParent(root.transform, false);
        var fx = go.AddComponent<InspectorPlayUIEffect>();
        fx.EffectName = "spark";
        fx.PosOffset = new Vector3(0, 5, 0);
        fx.DestoryTime = 1;
        fx.IsRemoveUIPanelClip = true;
        object loaded = null;
        fx.AddEvent(InspectorPlayUIEffect.eEventName.InspectorLoadComplete, args => loaded = args[0]);
        go.SetActive(true);

        Host.Frames(2);
        Assert.Same(fx, loaded);
        Transform effect = go.transform.GetChild(0);
        // The clone is named with "(Clone)" appended and is made the first child of fx.
        Assert.Equal("spark(Clone)", effect.name);
        Assert.Equal(new Vector3(0, 5, 0), effect.localPosition);
        Assert.Equal(3100, effect.GetComponent<Renderer>().material.renderQueue);
        // IsRemoveUIPanelClip strips that component from the instantiated effect.
        Assert.Null(effect.GetComponent<UIPanelRendererClip>());

        Host.Frames(7);
        // Assert.True with the engine's == is used rather than Assert.NotNull, because only the
        // overloaded operator counts a destroyed object as null.
        Assert.True(go != null);
        Host.Frames();
        Assert.True(go == null);
    }

    [Fact]
    public void ADestroyedEffectDropsItsPendingCallback()
    {
        var go = new GameObject("fx");
        var fx = go.AddComponent<InspectorPlayUIEffect>();
        fx.EffectName = "spark";
        Host.Frames();
        // The request is keyed by the effect name under "UIEffect/", and its callback is still
        // pending.
        Assert.NotNull(AssetsCachePool.sameLoadDic["UIEffect/spark"][0].Call);

        Object.DestroyImmediate(go);
        // Destroying the effect clears its pending callback while the load keeps its place in the
        // table.
        Assert.Null(AssetsCachePool.sameLoadDic["UIEffect/spark"][0].Call);
        // The load then completes with nothing left to call on the destroyed object.
        Host.Frames();
    }
}
