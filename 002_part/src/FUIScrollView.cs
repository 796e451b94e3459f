/*
 * Keeps a fixed pool of item GameObjects in an NGUI scroll panel, so a long data list can scroll
 * while only perlineCount * lineCount items exist. reLoad waits one frame, then Initialize raises
 * InitItem events so listeners create each pooled item. initData lays the items out and sets two
 * scroll thresholds, preVector and nextVector. On each panel clip move, OnMove compares the
 * content position with those thresholds and calls dragFinish, which moves pooled items from one
 * end of the pool to the other, renames them and raises UpdateItem for their new data. A pooled
 * item's name is its 1-based data index, and startIndex and endIndex bound the range the pool
 * currently shows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 滚动区域
/// </summary>
public class FUIScrollView : GameEventUnity
{
    /// <summary>
    /// 是否允许动态加载，允许动态加载比较流畅，但是时间较长
    /// </summary>
    public bool IsAsyncLoad = true;

    /// <summary>
    ///  行数
    /// </summary>
    public int lineCount = 1; //根据竖直方向生成对应数量的Item

    //每行显示个数
    public int perlineCount = 1; //比如：如果横向显示2个的情况乘以2；4个乘以4

    //一次性拖动跳几行
    public int Move_Index = 1;

    /// <summary>
    /// node高度
    /// </summary>
    public int nodeHeight = 100; //item的高度

    /// <summary>
    /// node宽度
    /// </summary>
    public int nodeWidth = 100; //item的宽度

    /// <summary>
    /// Filled slot by slot during Initialize. The InitItem handler has to store the created item in
    /// slot i, because initData reads the transform of every slot right after initButton.
    /// </summary>
    [System.NonSerialized]
    public List<GameObject> nodeList; //用来存放Item的引用

    /// <summary>
    /// 1-based data index of the first pooled item. Pooled item names run from startIndex to
    /// endIndex inclusive.
    /// </summary>
    [System.NonSerialized]
    public int startIndex;

    [System.NonSerialized]
    public int endIndex;

    /// <summary>
    /// Total number of data items. OnMove and dragFinish stop recycling at this bound.
    /// </summary>
    int itemAllCount; //有多少个Item

    /// <summary>
    /// When true, lines are columns laid out along x, and perlineCount is the number of rows in
    /// each column.
    /// </summary>
    bool horizontal;

    /// <summary>
    /// 滑动到指定位置后的位置
    /// 用来控制初始化几个和是否显示下一个
    /// </summary>
    [System.NonSerialized]
    public Vector3 preVector;

    /// <summary>
    /// 滑动到指定位置然后的位置
    /// 用来控制初始化几个和是否显示下一个
    /// </summary>
    [System.NonSerialized]
    public Vector3 nextVector;

    UIPanel mPanel;

    Vector3 initPoint; //记录Content初始化位置

    /// <summary>
    /// Until this is set, OnMove ignores clip moves, so no recycling runs while the pool is still
    /// being built.
    /// </summary>
    bool mIsInitOver; //item是否初始化结束

    /// <summary>
    /// 数据长度
    /// </summary>
    public Vector3[] offestArr; //数据长度

    protected override void Awake()
    {
        base.Awake();

        mPanel = gameObject.GetComponent<UIPanel>();

        horizontal = gameObject.GetComponent<UIScrollView>().movement == UIScrollView.Movement.Horizontal;

        initPoint = transform.localPosition;

        // Assigning with = replaces any other onClipMove handler on this panel.
        mPanel.onClipMove = new UIPanel.OnClippingMoved(OnMove); //拖动回调函数
    }

    public void reLoad(int length)
    {
        reLoad(length, 0);
    }

    // 需要竖直方向的item数量
    public void reLoad(int length, int jumpIndex)
    {
        // An existing pool is only refreshed under its current names, so length and jumpIndex are
        // ignored in that case.
        if (nodeList != null && nodeList.Count > 0)
        {
            Refresh();
        }
        else
        {
            mIsInitOver = false;

            // Offsets start as zero vectors, so thresholds and positions use plain nodeWidth and
            // nodeHeight steps until entries are written.
            offestArr = new Vector3[length];

            StartCoroutine(delayLoad(length, jumpIndex));
        }
    }

    /// <summary>
    /// Changes the data count without rebuilding the pool. Offsets for indices still in range are
    /// copied and new ones start at zero; for example, growing from 10 to 15 keeps entries 0 to 9.
    /// </summary>
    public void ResetLength(int length)
    {
        Vector3[] data = offestArr;
        offestArr = new Vector3[length];
        for (int i = 0; i < data.Length && i < length; i++)
        {
            offestArr[i] = data[i];
        }
        itemAllCount = length;
    }

    public void Refresh()
    {
        int length = nodeList.Count;
        for (int i = 0; i < length; i++)
        {
			if(nodeList[i]==null)continue;
			// Node names are 1-based data indices; updateItem turns them into the 0-based index
			// itself.
			updateItem(nodeList[i],int.Parse(nodeList[i].name));
        }
    }

    IEnumerator delayLoad(int length, int jumpIndex)
    {
        yield return 1;
        StartCoroutine(Initialize(length, jumpIndex));
    }
    // 清除滚动区域所有内容项
    public void cleanAll()
    {
        // The callback is detached so that the position and clip resets made here do not run
        // OnMove on items about to be destroyed.
        mPanel.onClipMove = null;
        gameObject.GetComponent<UIScrollView>().ResetPosition();
        mPanel.clipOffset = Vector2.zero;
        transform.localPosition = initPoint;

        // Stops a pool build still running from reLoad, so it cannot add items after the clear.
        StopAllCoroutines();

        foreach (Transform item in transform)
        {
            GameObject.Destroy(item.gameObject);
        }
        if (nodeList != null)
        {
            nodeList.Clear();
        }
        mPanel.onClipMove = new UIPanel.OnClippingMoved(OnMove); //拖动回调函数
    }

    //获取需要竖直方向的item数量

    //jumpIndex为从哪条数据开始
    IEnumerator Initialize(int length, int jumpIndex)
    {
        // Pool size: perlineCount 2 and lineCount 6 give 12 items, or fewer when length is
        // smaller.
        int maxCount = perlineCount * lineCount;

        itemAllCount = length;

        if (nodeList == null)
        {
            nodeList = new List<GameObject>();
        }

        int count;
        if (length > maxCount)
        {
            count = maxCount;
        }
        else
        {
            count = length;
        }
        // A start item so near the end that the pool would pass the last item starts the pool at
        // the last count items instead.
        if (jumpIndex > length - count + 1)
        {
            jumpIndex = length - count + 1;
        }
        // The existing children are reused. Surplus children are destroyed from the front,
        // nodeList gets null slots when the new pool is larger, and the first count slots get
        // items 1 to count.
        if (transform.childCount > 0) //之前已经创建过一次
        {
            int dis = transform.childCount - count; //原来的个数比当前个数小

            if (dis > 0)
            {
                for (int i = 0; i < dis; i++)
                {
                    nodeList.Remove(transform.GetChild(0).gameObject);
                    // DestroyImmediate detaches the child at once, so the next GetChild(0) returns
                    // the following child.
                    DestroyImmediate(transform.GetChild(0).gameObject);
                }
            }
            else if (dis < 0)
            {
                for (int i = 0; i < Mathf.Abs(dis); i++)
                {
                    nodeList.Add(null);
                }
            }

            for (var i = 0; i < count; i++)
            {
                updateItem(nodeList[i], i + 1);
                if (i == count - 1)
                {
                    mIsInitOver = true;
					
                }
            }
        }
        else
        {
            nodeList.Clear();

			// A jumpIndex above zero is treated as a 1-based item number, and zero means the list
			// start. Both become a 0-based first data index: jumpIndex 5 gives data index 4 for
			// slot 0 and startIndex 5, while jumpIndex 0 gives data index 0 and startIndex 1.
			int jumpStartOffset = jumpIndex>0?1:0;
			
            for (var i = 0; i < count; i++)
            {
                nodeList.Add(null);

                initButton(i, i + jumpIndex-jumpStartOffset);

				startIndex = jumpStartOffset>0?jumpIndex:jumpIndex + 1;
                endIndex = startIndex + nodeList.Count - 1;
                // Runs after each new item, repositioning every item created so far and
                // recomputing the thresholds, so with IsAsyncLoad the items appear in place one
                // per frame.
                initData(jumpIndex-jumpStartOffset);

                if (IsAsyncLoad)
                {
                    yield return 0;
                }
            }


			
            mIsInitOver = true;


            // Fires only on a fresh build, not when existing children are reused.
            DispatchEvent(eFUIScrollViewEvent.InitItemComplete);
        }

        //启动时就拖动到原来记录的位置
        // Scrolls by the lines before data index jumpIndex, where preVector starts: jumpIndex 6
        // with perlineCount 2 and nodeHeight 100 moves the content up by 300.
        int jumpLine = jumpIndex / perlineCount;
        Vector3 vec = new Vector3();
        if (horizontal)
        {
            // Horizontal content moves left as it scrolls forward, hence the negative x.
            vec.x = -jumpLine * nodeWidth;
        }
        else
        {
            vec.y = jumpLine * nodeHeight;
        }
        gameObject.GetComponent<UIScrollView>().MoveRelative(vec);
    }
    /// <summary>
    /// 初始化数据
    /// </summary>
    void initData(int jumpOffset)
    {
        int i = 0; //行数
        int j = 0; //列数

        // Whole lines before startIndex, so the layout starts there. startIndex 5 with
        // perlineCount 2 gives 2 lines, which puts the first vertical item at y = -200 when
        // nodeHeight is 100.
        int preLinCount = (startIndex - 1) / perlineCount;

        int temIndex = 0;
        for (int cnt = 0; cnt < nodeList.Count; cnt++)
        {
            if (horizontal)
            {
                // Horizontally, i counts rows within a column and temIndex counts columns. After
                // perlineCount rows, a new column starts one nodeWidth further along.
                if (i > perlineCount - 1) //x轴线数加满
                {
                    i = 0;
                    temIndex++;
                }
                float x = (temIndex + preLinCount) * nodeWidth;

                float y = -i * nodeHeight;
                nodeList[cnt].transform.localPosition = new Vector3(x, y, nodeList[cnt].transform.localPosition.z);
            }
            else
            {
                if (i > perlineCount - 1) //x轴线数加满
                {
                    i = 0; //一行重新开始排列
                    j++;
                }

                float x = i * nodeWidth;

                float y = -(j + preLinCount) * nodeHeight; //到第几行了，乘以高度，为y轴坐标位置
                nodeList[cnt].transform.localPosition = new Vector3(x, y, nodeList[cnt].transform.localPosition.z);
            }

            // Refresh, dragFinish and updateVisibleItem find and index items by this name, so it
            // must be the item's 1-based data index.
            nodeList[cnt].name = (startIndex + cnt).ToString();

            i++;
        }

        //clipOffset确定了节点内的相对坐标系和外部的相对坐标系在xy两个方向上的相对偏移。finalClipRegion用来确定节点内坐标系相对于外部坐标系的区域范围。
        Vector4 clip = mPanel.finalClipRegion;

        int showLineCount;
        if (horizontal)
        {
            // Visible lines in the clip region, rounded up: a clip 450 high with nodeHeight 100
            // shows 5.
            showLineCount = Mathf.CeilToInt(clip.z / nodeWidth);
        }
        else
        {
            showLineCount = Mathf.CeilToInt(clip.w / nodeHeight); //需要显示几行Item
        }
        if (horizontal)
        {
            // Nothing comes before item 1, so preVector is put out of reach and backward recycling
            // cannot fire.
            if (startIndex == 1)
            {
                preVector = new Vector2(-int.MaxValue, int.MinValue); //初始化不需要加载上一个
            }
            else
            {
                preVector = new Vector2(startIndex / perlineCount * nodeWidth, int.MinValue); //由于下方可能没有添加完全，判断是否超过前一个位置，需要动态加载
            }
            int limit = lineCount - showLineCount + jumpOffset;

            nextVector = new Vector2(limit * nodeWidth + Mathf.Abs(initPoint.x), 0); //超出可见区域多少后开始加载下一个
        }
        else
        {
            if (startIndex == 1)
            {
                preVector = new Vector2(-int.MaxValue, -int.MaxValue); //初始化不需要加载上一个
            }
            else
            {
                preVector = new Vector2(-int.MaxValue, startIndex / perlineCount * nodeHeight); //由于下方可能没有添加完全，判断是否超过前一个位置，需要动态加载
            }
            // With lineCount 8, 5 visible lines and jumpOffset 0, the limit is 3. Forward
            // recycling then starts once the content has moved 3 lines plus the start offset
            // |initPoint.y|.
            int limit = lineCount - showLineCount + jumpOffset;

            nextVector = new Vector2(0, limit * nodeHeight + Mathf.Abs(initPoint.y)); //超出可见区域多少后开始加载下一个
        }
    }
    /// <summary>
    /// 拖动回调函数
    /// </summary>
    void OnMove(UIPanel panel)
    {
        if (!mIsInitOver)
        {
            return;
        }
        Vector3 contentLocalPos = panel.transform.localPosition;
        DispatchEvent(eFUIScrollViewEvent.OnMove);
        // Each callback handles at most one step of Move_Index lines and moves both thresholds by
        // that step, so the next callback compares against the new bounds.
        if (!horizontal)
        {
            if (contentLocalPos.y < preVector.y) //向上超过了一定高度，必须加载前面的
            {
                if (startIndex <= 1)
                {
                    return;
                }

                Vector3 add = new Vector3();
                for (int i = 0; i < perlineCount * Move_Index; i++)
                {
                    // startIndex - i - 2 is the 0-based index of item startIndex - i - 1, one of
                    // the items about to come in before the pool.
                    int index = startIndex - i - 2;

                    if (index >= 0 && index < offestArr.Length)
                    {
                        add.y += offestArr[index].y;
                    }
                }
                // The old backward threshold becomes the forward one. The new backward threshold
                // sits Move_Index lines plus the summed offsets further back.
                nextVector = preVector; //后一个检测位置
                preVector = new Vector2(preVector.x - nodeWidth, preVector.y - Move_Index * nodeHeight - add.y); //前一个检测位置

               
                dragFinish(1);
            }
            else if (contentLocalPos.y > nextVector.y) //向下超过一定高度，必须加载后面的
            {
                if (endIndex >= itemAllCount)
                {
                    return;
                }

                Vector3 add = new Vector3();

                for (int i = 0; i < perlineCount * Move_Index; i++)
                {
                    // endIndex + i is the 0-based index of item endIndex + i + 1, one of the items
                    // about to come in after the pool.
                    int index = endIndex + i;

                    if (index >= 0 && index < offestArr.Length)
                    {
                        add.y += offestArr[index].y;
                    }
                }
                preVector = nextVector;
                nextVector = new Vector2(nextVector.x + nodeWidth, nextVector.y + Move_Index * nodeHeight + add.y);

                dragFinish(2);
            }
        }
        else
        {
            // x is negated so the horizontal comparisons grow as the list moves forward, matching
            // the vertical ones.
            if (-contentLocalPos.x < preVector.x) //向上超过了一定高度，必须加载前面的
            {
                if (startIndex <= 1)
                {
                    return;
                }

                Vector3 add = new Vector3();
                for (int i = 0; i < perlineCount * Move_Index; i++)
                {
                    if (startIndex - i - 2 >= 0)
                    {
                        add.x += offestArr[startIndex - i - 2].x;
                    }
                }

                nextVector = preVector;
                preVector = new Vector2(preVector.x - Move_Index * nodeWidth - add.x, preVector.y - nodeHeight); //前一个检测位置

                dragFinish(1);
            }
            else if (-contentLocalPos.x > nextVector.x) //向下超过一定高度，必须加载后面的
            {
                if (endIndex >= itemAllCount)
                {
                    return;
                }

                Vector3 add = new Vector3();

                for (int i = 0; i < perlineCount * Move_Index; i++)
                {
                    if (endIndex + i < offestArr.Length)
                    {
                        add.x += offestArr[endIndex + i].x;
                    }
                }

                preVector = nextVector;
                nextVector = new Vector2(nextVector.x + Move_Index * nodeWidth + add.x, nextVector.y + nodeHeight);
                dragFinish(2);
            }
        }
    }
    //status 1向上   2 向下
    void dragFinish(int status)
    {
        // Status 1 moves the pool's last items to just before startIndex, and status 2 moves its
        // first items to just after endIndex.
        int count = perlineCount * Move_Index;
        //一次性拖动几个
        if (status == 1)
        {
            //已经到了最后一行，不足一排不显示
            if (endIndex == itemAllCount && !horizontal && perlineCount > 1)
            {
                // Trims for a partial last line. With perlineCount 3, lineCount 4 and itemAllCount
                // 17, curIndex goes 12, 15, 18, so count drops by 1 to 2, the number of items in
                // that line.
                int curIndex = perlineCount * lineCount;

                while (curIndex < itemAllCount)
                {
                    curIndex += perlineCount;
                }

                count -= (curIndex - itemAllCount);
            }
            for (int i = 0; i < count; i++)
            {
                // On reaching item 1, the move stops after i items and the range shifts by only
                // those i.
                if (startIndex - i - 1 < 1)
                {
                    endIndex -= i;
                    startIndex -= i;
                    return;
                }

                string name = (endIndex - i).ToString();
                Transform tf = transform.Find(name);
                Vector3 oldPos = tf.localPosition;
                Vector3 data = offestArr[startIndex - i - 2];
                if (!horizontal)
                {
                    // The item jumps up by the full pool height plus its offset. With perlineCount
                    // 2, lineCount 4, startIndex 7 and endIndex 14, item 14 becomes item 6, in the
                    // same column one line above item 7.
                    tf.localPosition = new Vector3(oldPos.x, oldPos.y + lineCount * nodeHeight + data.y);
                }
                else
                {
                    tf.localPosition = new Vector3(oldPos.x - lineCount * nodeWidth + data.x, oldPos.y);
                }
                tf.name = (startIndex - i - 1).ToString();
                updateItem(tf.gameObject, startIndex - i - 1);
                
            }

            //去掉后面那行，加上前面那行
            startIndex = startIndex - count;
            endIndex -= count;

        }
        else if (status == 2)
        {
            for (int i = 0; i < count; i++)
            {
                // Past the last item, the move stops after i items and the range shifts by only
                // those i.
                if (endIndex + i + 1 > itemAllCount)
                {
                    endIndex += i;
                    startIndex += i;
                    return;
                }

                string name = (startIndex + i).ToString();
                Transform tf = transform.Find(name);
                Vector3 oldPos = tf.localPosition;
             
                Vector3 data = offestArr[endIndex + i];
                if (!horizontal)
                {
                    // The front item drops by the full pool height plus the offset of the item it
                    // becomes, landing one line after the pool in the same column.
                    tf.localPosition = new Vector3(oldPos.x, oldPos.y - lineCount * nodeHeight + data.y);
                }
                else
                {
                    tf.localPosition = new Vector3(oldPos.x + lineCount * nodeWidth + data.x, oldPos.y);
                }
                tf.name = (endIndex + i + 1).ToString();
                updateItem(tf.gameObject, endIndex + i + 1);
            }

            startIndex = startIndex + count;
            endIndex += count;
        }
    }
    /// <summary>
    /// Re-raises UpdateItem for every child of this transform, reading each child's data index from
    /// its name, whereas Refresh walks nodeList.
    /// </summary>
    public void updateVisibleItem()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            updateItem(transform.GetChild(i).gameObject, transform.GetChild(i).name.ToInt());
        }
    }

    /// <summary>
    /// 更新item
    /// </summary>
    public virtual void updateItem(GameObject item, int index)
    {
        // Listeners get the 0-based data index, one less than the item's name.
        DispatchEvent(eFUIScrollViewEvent.UpdateItem, index - 1, item);
    }

    /// <summary>
    /// 初始化item
    /// </summary>
    public virtual void initButton(int i, int dataIndex)
    {
        // i is the pool slot and dataIndex is the 0-based data index.
        DispatchEvent(eFUIScrollViewEvent.InitItem, i, dataIndex);
    }
}
