/*
 * Loads a named UI effect at Start and, when the cache pool calls back, instantiates it as a child
 * shifted by PosOffset. It can strip the UIPanelRendererClip component, asks a parent
 * InspectorSetRenderQueue to refresh, then dispatches InspectorLoadComplete. OnDestroy blanks this
 * object's callback in the pool's pending list so a late load skips it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InspectorPlayUIEffect : GameEventUnity
{
    public string EffectName;
    public float DestoryTime;
    public Vector3 PosOffset;
    public bool IsRemoveUIPanelClip;

    public enum eEventName
    {
        InspectorLoadComplete
    }
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        AssetsCachePool.Load(gameObject, Paths.getUIEffect(EffectName), onLoadComplete  );
    }

    void onLoadComplete(CacheInfoData info, object[] args)
    {
        //容错
        if (null == this || null == gameObject || null == info)
            return;

        //删除自身
        if (DestoryTime > 0)
        {
            // The timed destroy is scheduled before the LoadedObj check, so a positive DestoryTime
            // removes this object even when the load failed.
            GameObject.Destroy(gameObject, DestoryTime);
        }

        if (info.LoadedObj == null)
        {
            return;
        }

        //实例化
        GameObject e = (GameObject)GameObject.Instantiate(info.LoadedObj);
        // Passing false keeps the prefab's local transform, so PosOffset adds to it.
        e.transform.SetParent(gameObject.transform, false);
        e.transform.localPosition += PosOffset;

        //常驻需要去除UIPanelRendererClip
        if (IsRemoveUIPanelClip)
        {
            Component clip = e.GetComponent(Runtime.GetType("UIPanelRendererClip", false));
            if (clip)
            {
                GameObject.Destroy(clip);
            }
        }


        //容错
        InspectorSetRenderQueue ctl = transform.GetComponentInParent<InspectorSetRenderQueue>();
        if(ctl != null)
        {
            ctl.UpdateQueue();
        } 

        DispatchEvent(eEventName.InspectorLoadComplete,this);
    }

    protected void OnDestroy()
    {
        if (AssetsCachePool.sameLoadDic.ContainsKey(Paths.getUIEffect(EffectName)))
        {
            List<SameLoadInfo> list = AssetsCachePool.sameLoadDic[Paths.getUIEffect(EffectName)];
            for (int i = 0; i < list.Count; i++)
            {
                // Only this instance's callback is blanked, so other waiters on the same path
                // still run.
                if (list[i].Call == onLoadComplete)
                {
                    SameLoadInfo info = list[i];
                    info.Call = null;
                    list[i] = info;
                }
            }
        }
    }
   

  
}
