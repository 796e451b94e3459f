/*
 * Builds a progress bar and a recycling scroll view from bare objects, wires their event listeners
 * into lists, and checks layout and events frame by frame. At 0.125 s a frame, a tween time of 1
 * spans eight frames. The scroll view keeps a pool of lineCount views built by the InitItem
 * listener. As the panel is dragged, it re-points pooled views at other data indices and reports
 * each one through UpdateItem.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ProgressTests
{
    readonly FUIProgress bar;
    readonly UISprite fore;
    readonly FUILabel label;
    readonly List<string> events = new List<string>();

    public ProgressTests()
    {
        var go = new GameObject("Progress");
        go.SetActive(false);
        bar = go.AddComponent<FUIProgress>();
        fore = new GameObject("Fore").AddComponent<UISprite>();
        fore.width = 200;
        label = new GameObject("Text").AddComponent<FUILabel>();
        bar.UI_Foreground = fore;
        bar.UI_ForegroundBar = new GameObject("Thumb");
        bar.UI_Text = label;
        bar.AddEvent(eFUIProgressEvent.ToValueComplete, a => events.Add("value " + bar.Value));
        bar.AddEvent(eFUIProgressEvent.TweenCountComplete, a => events.Add("count"));
        // The bar is activated only after the sprite, thumb, label and listeners are set; one
        // frame later it shows its starting value of 50 out of 100.
        go.SetActive(true);
        Host.Frames();
    }

    [Fact]
    public void ShowsAValueAtOnceThenTweensToTheNext()
    {
        Assert.Equal("50/100", label.text);
        bar.SetValue(25);
        // With no tween time the value shows at once: a 0.25 fill across, and the thumb at 0.25 ×
        // 200 = 50 on the 200-wide sprite.
        Assert.Equal(new Vector4(0, 0, 0.25f, 1), fore.drawRegion);
        Assert.Equal(50, bar.UI_ForegroundBar.transform.localPosition.x);

        bar.TweenTime = 1;
        bar.SetValue(75);
        Host.Frames(4);
        // Four frames are half of the one-second tween, so the value is halfway from 25 to 75.
        Assert.Equal(50, bar.Value);
        Host.Frames(4);
        Assert.Equal("75/100", label.text);
        // Only the tweened change raised ToValueComplete; the immediate SetValue(25) did not.
        Assert.Equal(new[] { "value 75" }, events);
    }

    [Fact]
    public void DirectionFlipTemplateAndLimitsShapeTheBar()
    {
        bar.Dir = eFUIProgressDir.VER;
        bar.IsFlip = true;
        bar.TextTemplate = "{V}:{MinV}:{MaxV}:{V/MaxV}%";
        bar.SetMaxValue(200);
        bar.SetValue(50);
        // A flipped vertical fill runs down from the top: 50 of 200 is a quarter, so the region
        // starts at 1 − 0.25 = 0.75.
        Assert.Equal(new Vector4(0, 0.75f, 1, 1), fore.drawRegion);
        Assert.Equal("50:0:200:25%", label.text);

        bar.SetValue(0);
        Assert.False(fore.enabled);
        Assert.Equal("0:0:200:0%", label.text);
        bar.SetMinValue(-100);
        bar.SetValue(30);
        Assert.True(fore.enabled);
        Assert.StartsWith("30:-100:200:", label.text);
        // The fill counts from the minimum.
        bar.SetMinValue(100);
        bar.SetValue(150);
        // (150 − 100) / (200 − 100) = 0.5 for the fill, and the {V/MaxV} percentage also comes out
        // as 50 rather than 150 / 200.
        Assert.Equal(new Vector4(0, 0.5f, 1, 1), fore.drawRegion);
        Assert.Equal("150:100:200:50%", label.text);
    }

    [Fact]
    public void CountdownRunsFullBarsThenSettlesOnTheValue()
    {
        bar.TweenTime = 0.5;
        bar.curShowModel = FUIProgress.CurShowModel.decimals;
        bar.SetValue(30.5, 2);
        Host.Frames(2);
        // Two frames are half of the 0.5 s tween, and the first full bar has gone halfway from 50
        // to the maximum 100.
        Assert.Equal(75, bar.Value);
        Host.Frames(14);
        // The second argument, 2, is the number of full bars run first; each raises
        // TweenCountComplete before the bar settles on its value.
        Assert.Equal(new[] { "count", "count", "value 30.5" }, events);
        Assert.Equal(30.5, bar.Value);
    }
}

public class ScrollViewTests
{
    readonly GameObject go;
    readonly UIScrollView drag;
    readonly FUIScrollView view;
    readonly List<int> updated = new List<int>();
    readonly List<string> events = new List<string>();

    public ScrollViewTests()
    {
        go = new GameObject("Scroll");
        go.SetActive(false);
        go.AddComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 300, 300);
        drag = go.AddComponent<UIScrollView>();
        drag.movement = UIScrollView.Movement.Vertical;
        view = go.AddComponent<FUIScrollView>();
        view.lineCount = 5;
        view.AddEvent(eFUIScrollViewEvent.InitItem, a =>
        {
            var item = new GameObject("item");
            item.transform.SetParent(go.transform, false);
            // a[0] is the nodeList slot the new view fills, and a[1] is the data index it shows
            // first.
            view.nodeList[(int)a[0]] = item;
            events.Add("init " + a[1]);
        });
        view.AddEvent(eFUIScrollViewEvent.InitItemComplete, a => events.Add("complete"));
        view.AddEvent(eFUIScrollViewEvent.UpdateItem, a => updated.Add((int)a[0]));
    }

    string[] Names()
    {
        var names = new List<string>();
        foreach (Transform t in go.transform)
            names.Add(t.name + "@" + (t.localPosition.x + t.localPosition.y));
        return names.ToArray();
    }

    void Drag(float step, int times)
    {
        for (int i = 0; i < times; i++)
            drag.MoveRelative(drag.movement == UIScrollView.Movement.Vertical ? new Vector3(0, step) : new Vector3(-step, 0));
    }

    [Fact]
    public void PoolsViewsOneAFrameAndRecyclesThemWhileDragged()
    {
        go.SetActive(true);
        view.reLoad(30);
        // Asynchronous loading builds one view a frame, so five frames give five views and the
        // sixth raises InitItemComplete.
        Host.Frames(5);
        Assert.Equal(new[] { "init 0", "init 1", "init 2", "init 3", "init 4" }, events);
        Host.Frames();
        Assert.Equal("complete", events[5]);
        Assert.Equal(new[] { "1@0", "2@-100", "3@-200", "4@-300", "5@-400" }, Names());

        Drag(50, 5);
        // Dragging 250 units carries the first view past the top, so it is re-pointed to index 5
        // and placed at −500, below the rest, while staying first in child order.
        Assert.Equal(new[] { 5 }, updated);
        Assert.Equal(new[] { "6@-500", "2@-100", "3@-200", "4@-300", "5@-400" }, Names());
        Drag(-50, 5);
        Assert.Equal(new[] { 5, 0 }, updated);
        Assert.Equal("1@0", Names()[0]);
    }

    [Fact]
    public void RecyclingStopsAtTheLastAndTheFirstItem()
    {
        view.IsAsyncLoad = false;
        go.SetActive(true);
        view.reLoad(12);
        Host.Frames();
        Drag(50, 40);
        // The pool stops at the last item: seven recycles cover indices 5 to 11, and endIndex
        // holds the 1-based number of the last shown item, 12.
        Assert.Equal(new[] { 5, 6, 7, 8, 9, 10, 11 }, updated);
        Assert.Equal(12, view.endIndex);
        updated.Clear();
        Drag(-50, 40);
        Assert.Equal(new[] { 6, 5, 4, 3, 2, 1, 0 }, updated);
        Assert.Equal(1, view.startIndex);

        // Growing the data by one lets the next drag reach index 12; offestArr is sized to the
        // data count.
        view.ResetLength(13);
        updated.Clear();
        Drag(50, 40);
        Assert.Equal(12, updated[updated.Count - 1]);
        view.ResetLength(12);
        Assert.Equal(12, view.offestArr.Length);
    }

    [Fact]
    public void HorizontalViewsRecycleSideways()
    {
        drag.movement = UIScrollView.Movement.Horizontal;
        view.IsAsyncLoad = false;
        go.SetActive(true);
        view.reLoad(30);
        Host.Frames();
        Assert.Equal(new[] { "1@0", "2@100", "3@200", "4@300", "5@400" }, Names());
        Drag(50, 5);
        Assert.Equal("6@500", Names()[0]);
        Drag(-50, 5);
        Assert.Equal(new[] { 5, 0 }, updated);
        Assert.Equal("1@0", Names()[0]);
    }

    [Fact]
    public void SidewaysBackToTheFirstItemWithSeveralViewsAStep()
    {
        drag.movement = UIScrollView.Movement.Horizontal;
        view.IsAsyncLoad = false;
        view.Move_Index = 3;
        go.SetActive(true);
        view.reLoad(30, 2);
        Host.Frames();
        Drag(-50, 1);
        // The one step back re-points a view to index 0, which sits at 0 while staying last in
        // child order.
        Assert.Equal(new[] { 0 }, updated);
        Assert.Equal(1, view.startIndex);
        Assert.Equal(new[] { "2@100", "3@200", "4@300", "5@400", "1@0" }, Names());
    }

    [Fact]
    public void AJumpKeepsThePoolInsideTheDataAndScrollsByLines()
    {
        view.IsAsyncLoad = false;
        go.SetActive(true);
        view.reLoad(12, 10);
        Host.Frames();
        // A jump to 10 with only 12 items keeps the five views inside the data, showing indices 7
        // to 11.
        Assert.Equal(new[] { "init 7", "init 8", "init 9", "init 10", "init 11", "complete" }, events);
        Assert.Equal(12, view.endIndex);

        view.cleanAll();
        view.perlineCount = 2;
        view.lineCount = 3;
        view.reLoad(30, 6);
        Host.Frames();
        // With two items per line the jump scrolls by whole lines; the panel's y ends at 300 and
        // startIndex at 6.
        Assert.Equal(300, go.transform.localPosition.y);
        Assert.Equal(6, view.startIndex);
    }

    [Fact]
    public void JumpRefreshAndCleanAllThenReload()
    {
        view.IsAsyncLoad = false;
        go.transform.localPosition = new Vector3(50, 0, 0);
        go.SetActive(true);
        view.reLoad(30, 10);
        Host.Frames();
        Assert.Equal(new[] { "init 9", "init 10", "init 11", "init 12", "init 13", "complete" }, events);
        Assert.Equal(10, view.startIndex);
        // The jump puts the first view at index 9, y −900, and startIndex is 10, one more than
        // that index.
        Assert.Equal("10@-900", Names()[0]);

        view.Refresh();
        // Refresh and updateVisibleItem each send UpdateItem for all five visible indices.
        Assert.Equal(new[] { 9, 10, 11, 12, 13 }, updated);
        updated.Clear();
        view.updateVisibleItem();
        Assert.Equal(new[] { 9, 10, 11, 12, 13 }, updated);

        view.cleanAll();
        // cleanAll brings the panel back to where it stood before the jump, including its x of 50.
        Assert.Equal(new Vector3(50, 0, 0), go.transform.localPosition);
        events.Clear();
        view.reLoad(3);
        Host.Frames();
        Assert.Equal(new[] { "init 0", "init 1", "init 2", "complete" }, events);
        Assert.Equal(new[] { "1@0", "2@-100", "3@-200" }, Names());
    }
}
