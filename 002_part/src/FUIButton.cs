/*
 * Extends UIButton with per-button hooks for click, press, hover, select and drag, plus a static
 * isDisabledBtn flag shared by every FUIButton. OnClick runs one click callback, picked by
 * priority, and plays a click sound. While that callback runs, and until one frame later, the flag
 * makes OnPress on all buttons return early. The flag is also cleared on errors and on enable,
 * disable, destroy and dispose. The two state setters swap the button colours to black and back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FUIButton : UIButton
{

	/// <summary>
	/// Shared by all instances: set in OnClick before a click callback runs, cleared one frame
	/// later by btnEnabled; while true, OnPress on any FUIButton does nothing.
	/// </summary>
	public static bool isDisabledBtn = false;

	//调试按钮列表
	public static List<string> DebugBtnClickList;

	public object Data;

	FUILabel mLabel;
	/// <summary>
	/// 按钮的Label标签
	/// </summary>
	public FUILabel UI_Label
	{
		get
		{
			// The first direct child holding an FUILabel is cached; if no child has one, mLabel
			// stays null and the search repeats on every access.
			if (null == mLabel)
			{
				for (int i = 0; i < transform.childCount; i++)
				{
					mLabel = transform.GetChild(i).GetComponent<FUILabel>();
					if (null != mLabel)
						break;
				}
			}
			return mLabel;
		}
	}

	public CallBack<GameObject> OnClickCallback;

	public CallBack OnClickCallbackSimple;
	
	/// <summary>
	/// 判断可以打开UI使用  OnClickCheckFunOpenCallback
	/// </summary>
	public CallBack<GameObject> OnClickCheckFunOpenCallback;
	
	/// <summary>
	/// 不检测disabled状态。可以继续点击
	/// </summary>
	public CallBack<GameObject> OnClickCallbackEnabledBtn;

	public CallBack<GameObject> OnDragStartCallback;

	public CallBack<GameObject> OnDragOverCallback;


	public CallBack<GameObject, bool> onPressCallBack;
	public CallBack<GameObject, bool> onHoverCallBack;
	public CallBack<GameObject, bool> onSelectCallBack;


	public CallBack<GameObject> OnClickSengGuideCall;
	//GMUI秒开使用
	public CallBack<GameObject> OnClickGMFunOpenCall;

	//按钮的点击声音效果
	private FUISound mSound;

	//临时保存装态
	UIButtonColor.State mTempState;


	public Color saveNormalColor;
	private Color saveHovorColor;
	private Color savePressColor;
	/// <summary>
	/// Normal restores colours only if a Disabled call has saved them.
	/// </summary>
	private bool isSave = false;

	protected override void OnInit()
	{
		base.OnInit();

		//声音组件
		if (!gameObject.GetComponent<FUISound>())
		{
			mSound = gameObject.AddComponent<FUISound>();
		}
		else
		{
			mSound = gameObject.GetComponent<FUISound>();
		}
	}

	protected virtual void OnDestroy()
	{
		// A destroyed button's pending btnEnabled coroutine never runs, so the shared flag is
		// cleared here instead.
		FUIButton.isDisabledBtn = false;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		FUIButton.isDisabledBtn = false;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		FUIButton.isDisabledBtn = false;
	}

	/// <summary>
	/// 设置按钮状态
	/// </summary>
	/// <param name="buttonState"></param>
	/// <param name="isDisableClick"></param>
	public void SetBttonDisableState(UIButtonColor.State buttonState, bool isDisableClick)
	{
		// Expects a BoxCollider on the object. States other than Disabled and Normal change
		// nothing but are still stored in mTempState.
		BoxCollider boxCollider = GetComponent<BoxCollider>();

		switch (buttonState)
		{
			case UIButtonColor.State.Disabled:
				if (mTempState != UIButtonColor.State.Disabled)
				{
					isSave = true;
					savePressColor = pressed;
					saveHovorColor = hover;
					saveNormalColor = defaultColor;
				}

				pressed = Color.black;
				hover = Color.black;
				defaultColor = Color.black;

				SetState(buttonState, true);
				// With isDisableClick true the collider is off and the button no longer gets
				// clicks.
				boxCollider.enabled = !isDisableClick;
				break;
			case UIButtonColor.State.Normal:
				if (isSave)
				{
					pressed = savePressColor;
					hover = saveHovorColor;
					defaultColor = saveNormalColor;
				}
				SetState(buttonState, true);
				boxCollider.enabled = !isDisableClick;
				break;
		}

		mTempState = buttonState;
	}


	/// <summary>
	/// 设置按钮状态
	/// </summary>
	/// <param name="buttonState"></param>
	/// <param name="isDisableClick"></param>
	public void SetButtonState(UIButtonColor.State buttonState, bool isDisableClick)
	{
		BoxCollider boxCollider = GetComponent<BoxCollider>();

		switch (buttonState)
		{
			case UIButtonColor.State.Disabled:
				if (mTempState != UIButtonColor.State.Disabled)
				{
					isSave = true;
					savePressColor = pressed;
					saveHovorColor = hover;
					saveNormalColor = defaultColor;
				}

				pressed = Color.black;
				hover = Color.black;
				defaultColor = Color.black;

				// 灰白显示
				UIWidget buttonWidgt = GetComponent<UIWidget>();
				if (buttonWidgt != null) buttonWidgt.color = defaultColor;

				boxCollider.enabled = !isDisableClick;
				break;
			case UIButtonColor.State.Normal:
				if (isSave)
				{
					pressed = savePressColor;
					hover = saveHovorColor;
					defaultColor = saveNormalColor;
				}

				// 被buttonColor还原显示
				UIWidget buttonWidgt2 = GetComponent<UIWidget>();
				if (buttonWidgt2 != null) buttonWidgt2.color = defaultColor;
				boxCollider.enabled = !isDisableClick;
				break;
		}

		mTempState = buttonState;
	}

	protected virtual void OnDragStart()
	{
		if (OnDragStartCallback != null)
			OnDragStartCallback(gameObject);
	}

	protected virtual void OnDragOver(GameObject go)
	{
		if (OnDragOverCallback != null)
			OnDragOverCallback(go);
	}

	protected override void OnClick()
	{
		base.OnClick();
		if (Log.LogEnableType != Log.eLogEnableType.Disabled)
		{
			OnClickDebug();
		}

		// Only the first non-null callback runs, in this order: GM, check-open, simple,
		// GameObject, enabled-button; OnClickSengGuideCall runs only before the last three.
		if (OnClickGMFunOpenCall != null)
		{
			OnClickGMFunOpenCall(gameObject);
		}
		else if (OnClickCheckFunOpenCallback != null)
		{
			OnClickCheckFunOpenCallback(gameObject);
		}
		else if (OnClickCallbackSimple != null)
		{
			// Set before the callbacks so presses during the callback and the following frame are
			// ignored.
			FUIButton.isDisabledBtn = true;
			try
			{
				if (OnClickSengGuideCall != null)
				{
					OnClickSengGuideCall(gameObject);
				}

				OnClickCallbackSimple();
			}
			catch (Exception ex)
			{
				// The exception is logged and not rethrown, so the click sound below still plays.
				Log.error(ex);
				FUIButton.isDisabledBtn = false;
			}



			// The callback may have destroyed or hidden the button, and a coroutine cannot start
			// on an inactive object, so the flag is cleared directly here.
			if (this && gameObject.activeInHierarchy)
			{
				StartCoroutine(btnEnabled());
			}
			else
			{
				FUIButton.isDisabledBtn = false;
			}
		}
		else if (OnClickCallback != null)
		{
			FUIButton.isDisabledBtn = true;
			try
			{
				if (OnClickSengGuideCall != null)
				{
					OnClickSengGuideCall(gameObject);
				}

				OnClickCallback(gameObject);
			}
			catch (Exception ex)
			{
				Log.error(ex);
				FUIButton.isDisabledBtn = false;
			}

			if (this && gameObject.activeInHierarchy)
			{
				StartCoroutine(btnEnabled());
			}
			else
			{
				FUIButton.isDisabledBtn = false;
			}
		}
		else if (OnClickCallbackEnabledBtn != null)
		{
			if (OnClickSengGuideCall != null)
			{
				OnClickSengGuideCall(gameObject);
			}

			OnClickCallbackEnabledBtn(gameObject);
		}

		if (mSound != null)
		{
			// An empty BtnClickSound falls back to the default button sound.
			Audio.PlaySound(mSound.BtnClickSound.IsNullOrEmpty() ? "EffectUI/common_button_down" : mSound.BtnClickSound, 0, null);
		}
	}

	protected virtual void OnClickDebug()
	{
		if (!this || gameObject == null) return;

		if (DebugBtnClickList == null)
		{
			DebugBtnClickList = new List<string>();
		}
		string clickInfors = "";
		// The array holds the button first, then its parents, including inactive ones; walking it
		// backwards gives the path from root to button, e.g. "Root/Panel/Btn/", whose trailing
		// slash is cut below.
		Transform[] clickTransList = gameObject.transform.GetComponentsInParent<Transform>(true);
		for (int i = clickTransList.Length - 1; i >= 0; i--)
		{
			clickInfors = clickInfors + clickTransList[i].gameObject.name + "/";
		}

		if (clickTransList.Length > 0)
		{
			clickInfors = clickInfors.Substring(0, clickInfors.Length - 1);
		}

		string _Infors = "[" + FUtils.UnifyNow.ToString("hh:mm：ss：ffff") + "] : " + clickInfors;
		DebugBtnClickList.Add(_Infors);

		if (DebugBtnClickList.Count > 50)
		{
			DebugBtnClickList.RemoveAt(0);
		}
	}

	protected override void OnPress(bool isPressed)
	{
		// Returning early also skips the base press visuals.
		if (FUIButton.isDisabledBtn)
		{
			return;
		}

		base.OnPress(isPressed);

		if (null != onPressCallBack)
		{
			onPressCallBack(gameObject, isPressed);
		}
	}

	protected override void OnHover(bool isOver)
	{
		base.OnHover(isOver);
		if (null != onHoverCallBack)
		{
			onHoverCallBack(gameObject, isOver);
		}
	}

	protected override void OnSelect(bool isSelected)
	{
		base.OnSelect(isSelected);
		if (null != onSelectCallBack)
		{
			onSelectCallBack(gameObject, isSelected);
		}
	}



	private IEnumerator btnEnabled()
	{
		// Waits one frame before clearing the flag.
		yield return 1;
		FUIButton.isDisabledBtn = false;
	}

	public void SetBtnText(string labelText)
	{
		if (UI_Label == null) return;

		UI_Label.setText(labelText);
	}

	public void dispose()
	{
		FUIButton.isDisabledBtn = false;
		GameObject.Destroy(gameObject);
	}
}
