/*
 * Main works through the game's parts one after another, each block under a comment naming the
 * check numbers it covers. All UI pieces hang under one UI Root transform, and timed steps wait
 * with Frames, so every wait is a count of 0.125 steps: Frames(8) is 1.0 and Frames(9) is 1.125.
 * Later blocks print Time.frameCount and read AssetsCachePool, which are static, so the frames and
 * loads of earlier blocks carry over into them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FFramework;
using UnityEngine;
using XLua;

/// <summary>
/// The host's part: builds a small scene out of the game's components, sets their fields as a
/// loaded scene would (before Awake, on an inactive object), sends input as NGUI does and runs
/// the frames. Each line printed is what the game's classes did.
/// </summary>
public static class Program
{
    /// <summary>
    /// GameEventUnity keys its listener lists by System.Enum, so this private enum serves as well
    /// as any other.
    /// </summary>
    enum eDemoEvent
    {
        Ping,
    }

    /// <summary>
    /// Each call is one frame with 0.125 passed to StandIn.Frame, so a wait of t needs t / 0.125
    /// frames: 1.0 is Frames(8).
    /// </summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            StandIn.Frame(0.125f);
    }

    /// <summary>
    /// Deactivating before SetParent keeps the new object inactive while its components and fields
    /// are set; SetParent with false keeps the local position, rotation and scale, not the world
    /// ones.
    /// </summary>
    static GameObject Inactive(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        return go;
    }

    public static void Main()
    {
        // 1, 2: FBytes
        var bytes = new FBytes();
        // The reads in the print below mirror these writes in order: an int, a string, then a
        // jagged int array with rows {1,2} and {3}.
        bytes.Write(42);
        bytes.Write("hello");
        bytes.Write(new int[][] { new[] { 1, 2 }, new[] { 3 } });
        var read = new FBytes(bytes.GetRealSizeBytes());
        Console.WriteLine("FBytes: " + bytes.Length + " bytes read back as " + read.ReadInt() + ", " + read.ReadStr() + ", "
            + string.Join(" | ", read.ReadIntArr2().Select(a => string.Join(",", a))));
        var tail = new FBytes();
        tail.Write(7);
        bytes.Contact(tail);
        // Length - 4 steps back over the 4-byte tail that Contact added, so the ReadInt in the
        // print reads the 7 written into tail.
        bytes.Pos = bytes.Length - 4;
        Console.WriteLine("FBytes: appended a 4-byte FBytes, length now " + bytes.Length + ", last int " + bytes.ReadInt());

        // 3: events
        var events = new GameObject("Events").AddComponent<GameEventUnity>();
        // DispatchEvent hands its params array to each listener and runs them at once, so args[0]
        // is the 7 dispatched next and the line prints before Main goes on.
        events.AddEvent(eDemoEvent.Ping, args => Console.WriteLine("Events: listener got " + eDemoEvent.Ping + " with " + args[0]));
        events.DispatchEvent(eDemoEvent.Ping, 7);

        // 4, 11, 12, 13: a texture, an atlas sprite and a UI effect loading through the cache
        Transform root = new GameObject("UI Root").transform;
        // UpdateQueue, when called, gives every renderer under the root this queue instead of the
        // default 3000, inactive ones included; Main never calls it itself.
        root.gameObject.AddComponent<InspectorSetRenderQueue>().RenderQueue = 3100;
        var icon = Inactive("Icon", root).AddComponent<FUITexture>();
        icon.Set_LoadedAutoPixel = true;
        icon.gameObject.SetActive(true);
        icon.load("logo", () => Console.WriteLine("Texture: " + icon.mainTexture.name + " shown at " + icon.width + "x" + icon.height));

        GameObject spriteGo = Inactive("Sprite", root);
        var sprite = spriteGo.AddComponent<UISprite>();
        // The sprite is handed over through the UISprite field and DefaultPath is set while Sprite
        // is still inactive.
        var atlasSprite = spriteGo.AddComponent<AutoDefaultAtlasSprite>();
        atlasSprite.UISprite = sprite;
        atlasSprite.DefaultPath = "UI/Common";
        atlasSprite.AddEvent(AutoDefaultAtlasSprite.eEventName.LoadComplete, args => Console.WriteLine("Atlas sprite: atlas " + sprite.atlas.name + " set on " + sprite.name));
        spriteGo.SetActive(true);

        var effect = Inactive("Effect", root).AddComponent<InspectorPlayUIEffect>();
        effect.EffectName = "glow";
        // The listener prints the effect's localPosition, to compare with PosOffset (0, 10, 0);
        // DestoryTime 1 is checked after Frames(2) and Frames(8), ten frames or 1.25 in all.
        effect.PosOffset = new Vector3(0, 10, 0);
        effect.DestoryTime = 1;
        effect.AddEvent(InspectorPlayUIEffect.eEventName.InspectorLoadComplete, args =>
        {
            // Takes child 0 of Effect, which Inactive created with no children, as the loaded
            // effect.
            Transform e = effect.transform.GetChild(0);
            Console.WriteLine("UI effect: " + e.name + " at " + e.localPosition + ", render queue " + e.GetComponent<Renderer>().material.renderQueue);
        });
        effect.gameObject.SetActive(true);
        Frames(2);
        Console.WriteLine("Cache: " + string.Join(", ", AssetsCachePool.cacheDic.Keys) + "; " + AssetsCachePool.CurrentCacheSize + " bytes");
        Frames(8);
        // Goes through UnityEngine.Object's ==, which in Unity reports a destroyed object as null
        // although the reference remains.
        Console.WriteLine("UI effect: destroyed itself after " + effect.DestoryTime + " s: " + (effect == null));

        // 5, 6: music and a sound
        Audio.PlayMusic("theme", 0);
        // 41 frames make 5.125 before the first music state is printed; the switch below then gets
        // 10 frames, 1.25.
        Frames(41);
        Console.WriteLine("Music: " + Audio.musicAudio.clip.name + " playing " + Audio.musicAudio.isPlaying + ", faded in to " + Audio.musicAudio.volume);
        Audio.PlayMusic("battle", 0);
        Frames(10);
        // The key carries its folder, matching Paths.getAudioPath, which adds none to the name it
        // gets.
        Console.WriteLine("Music: switched to " + Audio.musicAudio.clip.name + "; theme still cached: " + (AssetsCachePool.GetFromCache("Music/theme") != null));
        Audio.PlaySound("coin", new Vector3(1, 2, 0), 0);
        Frames(1);
        // The coin's object is taken to be SoundRoot's last child, index childCount - 1.
        Transform coin = Audio.SoundRoot.GetChild(Audio.SoundRoot.childCount - 1);
        Console.WriteLine("Sound: " + coin.name + " at " + coin.position + " for " + coin.GetComponent<AudioSource>().clip.length + " s");
        Frames(2);
        Console.WriteLine("Sound: one-shot removed after its length: " + (coin == null));

        // 7: a button with a label
        GameObject buttonGo = Inactive("Button", root);
        buttonGo.AddComponent<UISprite>();
        buttonGo.AddComponent<BoxCollider>();
        var button = buttonGo.AddComponent<FUIButton>();
        // This sets only Label's own flag; it is not active in the hierarchy until Button is
        // activated.
        Inactive("Label", buttonGo.transform).AddComponent<FUILabel>().gameObject.SetActive(true);
        button.OnClickCallbackSimple = () => Console.WriteLine("Button: clicked");
        button.onPressCallBack = (go, down) => Console.WriteLine("Button: press " + down + " in frame " + Time.frameCount);
        buttonGo.SetActive(true);
        button.SetBtnText("Buy");
        // OnClick and the first OnPress share a frame, and the print between the presses shows
        // FUIButton.isDisabledBtn as it stands after the click; the second OnPress comes one frame
        // later, after Frames(1).
        buttonGo.SendMessage("OnClick");
        buttonGo.SendMessage("OnPress", true);
        Console.WriteLine("Button: " + button.UI_Label.text + " pressed in the click's frame " + Time.frameCount + ", ignored: " + FUIButton.isDisabledBtn);
        Frames(1);
        buttonGo.SendMessage("OnPress", true);

        // 8: a label with a language tag
        var label = Inactive("Title", root).AddComponent<FUILabel>();
        // Lang.get returns any key missing from Resources/Lang as itself, so a lookup of common_ok
        // or common_cancel gives at worst the key.
        label.language = "common_ok";
        label.gameObject.SetActive(true);
        // UILabel's text setter runs ProcessText only when the value changes.
        label.text = "[lang=common_ok] / [lang=common_cancel]";
        Console.WriteLine("Label: " + label.text);

        // 9: a progress bar
        GameObject barGo = Inactive("Progress", root);
        var bar = barGo.AddComponent<FUIProgress>();
        bar.UI_Foreground = Inactive("Fore", barGo.transform).AddComponent<UISprite>();
        bar.UI_Text = Inactive("Text", barGo.transform).AddComponent<FUILabel>();
        bar.UI_Foreground.gameObject.SetActive(true);
        bar.UI_Text.gameObject.SetActive(true);
        bar.AddEvent(eFUIProgressEvent.ToValueComplete, args => Console.WriteLine("Progress: tweened to " + bar.UI_Text.text + ", draw region " + bar.UI_Foreground.drawRegion));
        barGo.SetActive(true);
        bar.SetValue(40);
        Console.WriteLine("Progress: set at once to " + bar.UI_Text.text + ", draw region " + bar.UI_Foreground.drawRegion);
        // TweenTime is set between the two SetValue calls, so 40 is set without it and 80 with it;
        // Frames(9) runs 1.125, one frame past TweenTime 1.
        bar.TweenTime = 1;
        bar.SetValue(80);
        Frames(9);

        // 10: a scroll view of 30 items
        GameObject scrollGo = Inactive("Scroll", root);
        // The clip area is centred on 0, 0 and is 300 by 300, as x, y, z, w of baseClipRegion.
        scrollGo.AddComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 300, 300);
        var drag = scrollGo.AddComponent<UIScrollView>();
        drag.movement = UIScrollView.Movement.Vertical;
        var scroll = scrollGo.AddComponent<FUIScrollView>();
        scroll.lineCount = 5;
        // The handler creates each view and stores it in nodeList at the index passed as args[0].
        scroll.AddEvent(eFUIScrollViewEvent.InitItem, args =>
        {
            var item = new GameObject("item");
            item.transform.SetParent(scrollGo.transform, false);
            scroll.nodeList[(int)args[0]] = item;
        });
        var updated = new List<int>();
        scroll.AddEvent(eFUIScrollViewEvent.UpdateItem, args => updated.Add((int)args[0]));
        scroll.AddEvent(eFUIScrollViewEvent.InitItemComplete, args => Console.WriteLine("Scroll view: " + scroll.nodeList.Count + " pooled views for items " + scroll.startIndex + " to " + scroll.endIndex));
        scrollGo.SetActive(true);
        scroll.reLoad(30);
        Frames(6);
        // Each MoveRelative(0, 50) lifts the transform 50 and lowers the panel's clipOffset 50,
        // firing onClipMove each time: six steps take clipOffset from (0, 0) to (0, -300), one
        // clip height.
        for (int i = 0; i < 6; i++)
            drag.MoveRelative(new Vector3(0, 50));
        Console.WriteLine("Scroll view: dragged 300 down, views now show items " + scroll.startIndex + " to " + scroll.endIndex + ", updated " + string.Join(",", updated));
        updated.Clear();
        // Six steps of -50 bring clipOffset back to (0, 0), where ResetPosition would also leave
        // it.
        for (int i = 0; i < 6; i++)
            drag.MoveRelative(new Vector3(0, -50));
        Console.WriteLine("Scroll view: dragged back, items " + scroll.startIndex + " to " + scroll.endIndex + ", updated " + string.Join(",", updated));

        // 14: what XLua's generator reads
        PropertyInfo callLua = typeof(HotFixCfg).GetProperties().First(p => p.GetCustomAttribute<CSharpCallLuaAttribute>() != null);
        Console.WriteLine("XLua: " + ((List<Type>)callLua.GetValue(null)).Count + " delegate types handed over as [CSharpCallLua]");
    }
}
