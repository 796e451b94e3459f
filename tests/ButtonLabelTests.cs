/*
 * Builds a button under a Root object and sends it messages such as OnClick, OnPress and OnHover
 * through SendMessage. It checks which callbacks run, the colours the sprite takes and the static
 * click log. FUIButton's static isDisabledBtn and DebugBtnClickList are shared across tests. The
 * label tests check how language keys, [lang=] tags and format arguments become an FUILabel's
 * text.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ButtonTests
{
    readonly List<string> calls = new List<string>();
    readonly GameObject go;
    readonly FUIButton btn;
    readonly UISprite sprite;

    /// <summary>
    /// The button stays inactive until its sprite, collider and label child are attached. The
    /// sprite starts red, and that red is the normal colour the disable tests expect back.
    /// </summary>
    public ButtonTests()
    {
        var root = new GameObject("Root");
        go = new GameObject("Button");
        go.SetActive(false);
        go.transform.SetParent(root.transform, false);
        sprite = go.AddComponent<UISprite>();
        sprite.color = new Color(1, 0, 0, 1);
        go.AddComponent<BoxCollider>();
        btn = go.AddComponent<FUIButton>();
        new GameObject("Label").transform.SetParent(go.transform, false);
        go.transform.GetChild(0).gameObject.AddComponent<FUILabel>();
        go.SetActive(true);
    }

    [Fact]
    public void ClickRunsTheCallbackBlocksPressesForAFrameAndPlaysTheClickSound()
    {
        AssetsCachePool.Release(true);
        btn.OnClickSengGuideCall = g => calls.Add("guide");
        btn.OnClickCallbackSimple = () => calls.Add("simple");
        btn.onPressCallBack = (g, down) => calls.Add("press " + down);

        go.SendMessage("OnClick");
        // The press sent right after a click is swallowed, so calls holds only the click
        // callbacks.
        go.SendMessage("OnPress", true);
        Assert.Equal(new[] { "guide", "simple" }, calls);

        Host.Frames();
        // A frame later presses get through again: the sprite takes the pressed colour and the
        // click sound's one-shot object exists under SoundRoot.
        go.SendMessage("OnPress", true);
        Assert.Equal("press True", calls[2]);
        Assert.Equal(btn.pressed, sprite.color);
        Assert.NotNull(Audio.SoundRoot.Find("One shot audio_EffectUI/common_button_down"));

        btn.SetBtnText("Go");
        Assert.Equal("Go", btn.UI_Label.text);
        Assert.EndsWith("Root/Button", FUIButton.DebugBtnClickList[FUIButton.DebugBtnClickList.Count - 1]);
    }

    [Fact]
    public void OnlyTheFirstSetCallbackOfTheChainRuns()
    {
        btn.OnClickSengGuideCall = g => calls.Add("guide");
        btn.OnClickGMFunOpenCall = g => calls.Add("gm");
        btn.OnClickCheckFunOpenCallback = g => calls.Add("check");
        btn.OnClickCallbackSimple = () => calls.Add("simple");
        btn.OnClickCallback = g => calls.Add("go");
        btn.OnClickCallbackEnabledBtn = g => calls.Add("enabled");
        // All five clicks fall in one frame, so this traces only which callbacks fire. Clicks 1
        // and 2 run only gm and then check, and each blocks the rest. Clicks 3 to 5 run guide plus
        // the first one set of simple, go and enabled.
        for (int i = 0; i < 5; i++)
        {
            go.SendMessage("OnClick");
            if (i == 0) btn.OnClickGMFunOpenCall = null;
            if (i == 1) btn.OnClickCheckFunOpenCallback = null;
            if (i == 2) btn.OnClickCallbackSimple = null;
            if (i == 3) btn.OnClickCallback = null;
        }
        Assert.Equal(new[] { "gm", "check", "guide", "simple", "guide", "go", "guide", "enabled" }, calls);
        // The enabled-button callback does not block presses.
        Host.Frames();
        // After a frame only guide and the enabled callback are set, and this click leaves
        // isDisabledBtn false.
        go.SendMessage("OnClick");
        Assert.False(FUIButton.isDisabledBtn);
    }

    [Fact]
    public void HoverSelectAndDragCallbacksGetTheirObjects()
    {
        btn.onHoverCallBack = (g, over) => calls.Add("hover " + over);
        btn.onSelectCallBack = (g, selected) => calls.Add("select " + selected);
        btn.OnDragStartCallback = g => calls.Add("drag " + g.name);
        btn.OnDragOverCallback = g => calls.Add("over " + g.name);
        go.SendMessage("OnHover", true);
        Assert.Equal(btn.hover, sprite.color);
        go.SendMessage("OnSelect", false);
        // Each callback gets the button's own object, except drag-over, which gets the object
        // being dragged over.
        go.SendMessage("OnDragStart");
        go.SendMessage("OnDragOver", new GameObject("Other"));
        Assert.Equal(new[] { "hover True", "select False", "drag Button", "over Other" }, calls);
    }

    [Fact]
    public void DisablingSavesTheColoursOnceAndNormalRestoresThem()
    {
        var collider = go.GetComponent<BoxCollider>();
        var black = new Color(0, 0, 0, 1);
        btn.hover = new Color(0, 1, 0, 1);
        btn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
        // The second disable must not overwrite the saved colours with the disabled black, or
        // Normal below could not bring back red and green.
        btn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
        Assert.Equal(black, sprite.color);
        Assert.False(collider.enabled);
        btn.SetBttonDisableState(UIButtonColor.State.Normal, false);
        Assert.Equal(new Color(1, 0, 0, 1), sprite.color);
        Assert.Equal(new Color(0, 1, 0, 1), btn.hover);
        Assert.True(collider.enabled);

        btn.SetButtonState(UIButtonColor.State.Disabled, true);
        btn.SetButtonState(UIButtonColor.State.Disabled, true);
        Assert.Equal(black, sprite.color);
        btn.SetButtonState(UIButtonColor.State.Normal, false);
        Assert.Equal(new Color(1, 0, 0, 1), sprite.color);
        Assert.True(collider.enabled);
    }

    [Fact]
    public void DebugListKeepsTheLastFiftyClicksAndDisposeDestroysTheButton()
    {
        for (int i = 0; i < 51; i++)
            go.SendMessage("OnClick");
        // Fifty-one clicks leave fifty entries, because the log is capped at fifty.
        Assert.Equal(50, FUIButton.DebugBtnClickList.Count);

        FUIButton.isDisabledBtn = true;
        // dispose clears the static click block and destroys the button, which reads as null only
        // after the next frame.
        btn.dispose();
        Assert.False(FUIButton.isDisabledBtn);
        Host.Frames();
        Assert.True(go == null);
    }
}

public class LabelTests
{
    static FUILabel NewLabel(string language = null)
    {
        var go = new GameObject("Label");
        go.SetActive(false);
        var label = go.AddComponent<FUILabel>();
        label.language = language;
        go.SetActive(true);
        return label;
    }

    [Fact]
    public void LanguageKeysAndTagsResolveThroughTheLanguageTable()
    {
        FUILabel label = NewLabel("common_ok");
        Assert.Equal("OK", label.text);

        // The literal backslash-n in the string becomes a real newline, and each [lang=key] tag is
        // replaced from the language table.
        label.text = "[lang=common_ok] or [lang=common_cancel]\\nnext";
        Assert.Equal("OK or Cancel\nnext", label.text);
        label.setText("[lang=common_cancel]!");
        Assert.Equal("Cancel!", label.text);
        // Format arguments fill {0} and {1}, and the tag is resolved in the same call.
        label.setText("{0} [lang=common_ok] {1}", "3", "x");
        Assert.Equal("3 OK x", label.text);
    }

    [Fact]
    public void AnUnknownKeyShowsItselfAndBBCodeCanBeCleared()
    {
        FUILabel label = NewLabel("no_such_key");
        // A key with no entry shows the key itself, inside a tag too; BBCode such as [b] stays
        // until ClearBBCode strips it.
        Assert.Equal("no_such_key", label.text);
        label.text = "[b]bold[/b] [lang=missing]";
        Assert.Equal("[b]bold[/b] missing", label.text);
        label.ClearBBCode();
        Assert.Equal("bold missing", label.text);

        // CopyText copies the text of the label held in LabelText to the system clipboard; here
        // the label points at itself.
        label.LabelText = label;
        label.gameObject.SendMessage("CopyText");
        Assert.Equal("bold missing", GUIUtility.systemCopyBuffer);
    }
}
