using UnityEngine;
using System;

/// <summary>
/// FUI的进度条
/// </summary>
[ExecuteInEditMode]
public class FUIProgress : GameEventUnity
{
	public enum CurShowModel
	{
		decimals       = 0,                  // 小数模式                    
		integer        = 1,                  // 整数模式
	}

	[SerializeField]
	private double minValue = 0;

	[SerializeField]
	private double value = 50;

	[SerializeField]
	private double maxValue = 100;

	/// <summary>
	/// 进度条前景图片的节点
	/// </summary>
	public GameObject UI_ForegroundBar;

	/// <summary>
	/// 进度条前景图片
	/// </summary>
	public UIWidget UI_Foreground;

	/// <summary>
	/// 进度条背景图片
	/// </summary>
	public UIWidget UI_Background;

	/// <summary>
	/// 进度条的文字显示（显示一个进度条占比数值）
	/// </summary>
	public FUILabel UI_Text;

	/// <summary>
	/// 显示文本模板（裸字符，支持替换：{V}{MaxV}{V/MaxV}{MinV}）
	/// </summary>
	public string TextTemplate = "{V}/{MaxV}";

	// 前景图是否翻转
	public bool IsFlip = false;

	// 缓动时间
	public double TweenTime = 0;
	
	// 计时器是否忽略timescal
	public bool TweenIgnoreTimeScale = true;

	// 动画类型
	public iTween.EaseType TweenType = iTween.EaseType.linear;

	public eFUIProgressDir Dir = eFUIProgressDir.HOR;
	
	// 当前值
	public double Value
	{
		get
		{
			return value;
		}
	}
	
	// 最小值
	public double MinValue
	{
		get
		{
			return minValue;
		}
	}
	
	// 最大值
	public double MaxValue
	{
		get
		{
			return maxValue;
		}
	}
	
	public CurShowModel curShowModel = CurShowModel.integer;
	
	protected override void Start()
	{
		base.Start();
		
		updateValue();
	}
	
	#if UNITY_EDITOR
	// Update is called once per frame
	void Update()
	{
		if (!Application.isPlaying)
		{
			updateValue();
		}
	}
	#endif
	
	void tweenUpdate(double v)
	{
		if(curShowModel == CurShowModel.integer)
		{
			value = (int)v;
		}
		else if(curShowModel == CurShowModel.decimals)
		{
			value = v.ToString("f2").ToDouble();
		}
		updateValue();
	}
	
	private double mCount = 0;      //倒数计数
	private double mCountToValue = 0;       //计数完成后，设置的值
	
	void tweenCountComplete()
	{
		mCount--;
		DispatchEvent(eFUIProgressEvent.TweenCountComplete);
		if(mCount <= 0)
		{
			value = 0;
			SetValue(mCountToValue);
		}
		else
		{
			iTween.ValueTo(gameObject, iTween.Hash("from",0, "to", maxValue, "time", TweenTime, "easetype", TweenType , "onupdate", "tweenUpdate", "f_oncomplete", new CallBack(tweenCountComplete),"ignoretimescale",true));
		}
	}

	void toValueComplete()
	{
		DispatchEvent(eFUIProgressEvent.ToValueComplete);
	}
	
	
	void updateValue()
	{
		if (UI_Foreground && UI_Foreground.gameObject.activeInHierarchy)
		{
			float percent = (float)(maxValue == minValue? 0f : (value - minValue) / (maxValue - minValue));		//防止除以0
			percent = Mathf.Lerp(0, 1, percent);

			//进度前景条节点坐标
			if (UI_ForegroundBar && UI_ForegroundBar.activeInHierarchy)
			{
				UI_ForegroundBar.transform.localPosition = new Vector3(percent * UI_Foreground.width, 0, 0);
			}
			
			//进度条前景拉伸显示
			if (Dir == eFUIProgressDir.HOR)
				UI_Foreground.drawRegion = IsFlip? new Vector4(1f - percent, 0, 1, 1) : new Vector4(0, 0, percent, 1);
			else
				UI_Foreground.drawRegion = IsFlip? new Vector4(0, 1f - percent, 1, 1) : new Vector4(0, 0, 1, percent);

			if (percent <= 0 && UI_Foreground.enabled)
			{
				UI_Foreground.enabled = false;
			}
			else if (percent > 0 && !UI_Foreground.enabled)
			{
				UI_Foreground.enabled = true;
			}
			
			//进度显示文本内容赋值（按模板）
			if (UI_Text && UI_Text.gameObject.activeInHierarchy)
			{
				string str = TextTemplate.Replace("{V}", value.ToString());
				str = str.Replace("{MaxV}", maxValue.ToString());
				str = str.Replace("{MinV}", minValue.ToString());
				
				double percentV = (percent.ToString("f4").ToDouble()) * 100;
				if (value <= minValue )
				{
					percentV = 0;
				}
				if (value > minValue && percentV <= 0) {
					percentV = 0.01;
				}
				str = str.Replace("{V/MaxV}", percentV.ToString());
				UI_Text.text = str;
			}
		}
	}

	public void SetValue(double value)
	{
		//缓动
		if (TweenTime > 0 && Application.isPlaying)
		{
			iTween tw = this.GetComponent<iTween>();
			if(tw != null)
			{
				GameObject.Destroy(tw);
			}

			iTween.ValueTo(gameObject, iTween.Hash("from", this.value, "to", value, "time", TweenTime, "easetype", TweenType,
				"onupdate", "tweenUpdate", "f_oncomplete", new CallBack(toValueComplete), "ignoretimescale", TweenIgnoreTimeScale));
		}
		else
		{
			this.value = value;
			updateValue();
		}
	}
	
	//倒数动画
	public void SetValue(double value, int count)
	{
		if (count <= 0)
		{
			SetValue(value);
		}
		else
		{
			mCountToValue = value;
			mCount = count;
			iTween tw = this.GetComponent<iTween>();
			if(tw != null)
			{
				GameObject.Destroy(tw);
			}
			iTween.ValueTo(gameObject, iTween.Hash("from", this.value, "to", maxValue, "time", TweenTime,
				"easetype", TweenType , "onupdate", "tweenUpdate", "f_oncomplete", new CallBack(tweenCountComplete), "ignoretimescale", TweenIgnoreTimeScale));
		}
	}
	
	public void SetMaxValue(double value)
	{
		maxValue = value;
	}
	
	public void SetMinValue(double value)
	{
		minValue = value;
	}
}
